using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.ConcreteController.CameraController;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.BattleDamageForGM;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DisplayCharactor;
using selneRo.Project.Assets.Scripts.FrameSyncSystem.LogicStateMachine;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.GameLogic.BattleLogicSystem;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.EntitySystemLogic;
using selneRo.Project.Assets.Scripts.GameLogic.GameProcedure;
using selneRo.Project.Assets.Scripts.GameLogic.Process;
using selneRo.Project.Assets.Scripts.GameLogic.StateMachine;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.LevelScript.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.RuningState;
using selneRo.Project.Assets.Scripts.LevelScript.Script.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.Script.LevelScript.Command.Command;
using selneRo.Project.Assets.Scripts.LevelScript.Script.LevelScript.EventDefine;
using selneRo.Project.Assets.Scripts.LevelScript.Script.LevelScript.EvnetProvider;
using selneRo.Project.Assets.Scripts.LevelScript.Script.LevelScript.LevelMapTable;
using selneRo.Project.Assets.Scripts.Network;
using selneRo.Project.Assets.Scripts.Text;
using selneRo.Project.Assets.Scripts.UIScript;
using selneRo.Project.Assets.Scripts.UIScript.ProcedureUI;
using selneRo.Project.Assets.Scripts.UIScript.ProcedureUI.MainUI;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.UILogic.SettingUILogic;
using selneRo.Project.Assets.Scripts.UILogic.UITip;
using selneRo.Project.Assets.Scripts.UILogic.UITip.TipUILogic.BattleAlert;
using selneRo.Project.Assets.Scripts.UIScript.ProcedureUI.BattleResultUI;
using selneRo.Project.Assets.Scripts.Utils;
using selneRo.Project.Assets.Scripts.Utility;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using evvaRa.Charactor.ConcreteCharactor.StaticCharactor;
using evvaRa.GameDefine;
using evvaRa.Skill;
using galvaTra.Charactor;
using xGameImpl;
using cybeZo;
using selneRo.Project.UIScript;
using static evvaRa.Charactor.CharactorDataDefine;



public class BattleActiveHero : NGUIBasePanel
{
    private UISlider heroCDSlider;                              // 血量CD
    private UISprite MpSprite;                                  // 魔法
    private UISprite HpSprite;                                  // 血量
    private UITexture heroIcon;                                 // 头像
    private List<UITexture> texSkillIconList = new List<UITexture>();
    private UILabel CDNumLabel;                                 // CD数值
    private UILabel moneyLabel;                                 // 战斗中金钱
    private GameObject eqiupItem;                               // 英雄装备信息显示
    // 英雄技能
    private ShowSkillLevel_UI skillLevel_UI1;
    private ShowSkillLevel_UI skillLevel_UI2;
    private ShowSkillLevel_UI skillLevel_UI3;
    private SliderControl CDSlider1;
    private SliderControl CDSlider2;
    private SliderControl CDSlider3;
    private List<HeroSkillModel> mCurSkillModel = new List<HeroSkillModel>();

    private List<SkillCDListener> mCachedSkillCDListener = new List<SkillCDListener>();
    private GameObject hurtFlash;
    private DynamicCharactor m_actor = null;
    bool isInit = false;
    private int myMaxTime = 0;                          //最大复活时间
    private int myTime = 0;
    private bool bShowMyHeroReliveCD;
    private int skillIndex;
    private DynamicCharactor mRelatedHero;
    void Awake()
    {
        XDataBattleActiveHero data =base.GetComponent<XDataBattleActiveHero>();
        if(data != null)
        {
            heroCDSlider = data.heroCDSlider;
            MpSprite = data.MpSprite;
            HpSprite = data.HpSprite;
            heroIcon = data.heroIcon;
            CDNumLabel = data.CDNumLabel;
            eqiupItem = data.eqiupItem;
            texSkillIconList = data.texSkillIconList;
            moneyLabel = data.moneyLabel;
            hurtFlash = data.hurtFlash;
            if (data.skillLevel_UI1 != null)
            {
                skillLevel_UI1 = data.skillLevel_UI1.gameObject.GetComponent<ShowSkillLevel_UI>();
                if (skillLevel_UI1 == null)
                    skillLevel_UI1 = data.skillLevel_UI1.gameObject.AddComponent<ShowSkillLevel_UI>();
            }
            if (data.skillLevel_UI2 != null)
            {
                skillLevel_UI2 = data.skillLevel_UI2.gameObject.GetComponent<ShowSkillLevel_UI>();
                if (skillLevel_UI2 == null)
                    skillLevel_UI2 = data.skillLevel_UI2.gameObject.AddComponent<ShowSkillLevel_UI>();
            }
            if (data.skillLevel_UI3 != null)
            {
                skillLevel_UI3 = data.skillLevel_UI3.gameObject.GetComponent<ShowSkillLevel_UI>();
                if (skillLevel_UI3 == null)
                    skillLevel_UI3 = data.skillLevel_UI3.gameObject.AddComponent<ShowSkillLevel_UI>();
            }
            if (data.CDSlider1 != null)
            {
                CDSlider1 = data.CDSlider1.gameObject.GetComponent<SliderControl>();
                if (CDSlider1 == null)
                    CDSlider1 = data.CDSlider1.gameObject.AddComponent<SliderControl>();
            }
            if (data.CDSlider2 != null)
            {
                CDSlider2 = data.CDSlider2.gameObject.GetComponent<SliderControl>();
                if (CDSlider2 == null)
                    CDSlider2 = data.CDSlider2.gameObject.AddComponent<SliderControl>();
            }
            if (data.CDSlider3 != null)
            {
                CDSlider3 = data.CDSlider3.gameObject.GetComponent<SliderControl>();
                if (CDSlider3 == null)
                    CDSlider3 = data.CDSlider3.gameObject.AddComponent<SliderControl>();
            }
        }
    }

    // 初始化英雄信息 actor：英雄  tag：英雄身份
    public void InitInfo(DynamicCharactor actor,  PlayerTag tag)
    {
        // Listeners are detached from the previous hero before m_actor is cleared, because
        // RemoveListener only runs while m_actor is still set.
        if (m_actor != null)
        {
            RemoveListener();
        }
        m_actor = null;

        // The equipment display gets its player tag before UpdateInfo, so the refresh reads the
        // new hero's identity.
        if (eqiupItem != null)
        {
            eqiupItem.GetComponent<HeroEquipmentDisplay>().playerTag = tag;
        }

        if (eqiupItem != null)
        {
            eqiupItem.GetComponent<HeroEquipmentDisplay>().UpdateInfo();
        }
        DynamicCharactorData heroData = null;
        if (actor != null)
        {
            // The hero's data is looked up by RoleID. actorData keeps it for SkillLevel, which
            // reads skill IDs by slot.
            heroData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(actor.staticData.RoleID);
            actorData = heroData;
        }
        

        HeroPictureManager.Instance.GetHeroHeadTexture2(actorData.RoleID, (tex) =>
        {
            if (heroIcon != null)
            {
                heroIcon.mainTexture = tex;
            }
        });
        if (actor != null)
        {
            m_actor = actor;
        }
        // From here on m_actor is assumed non-null, so the first call needs a hero.
        int heroId = m_actor.staticData.RoleID;
        HeroShowDataManager.Instance.GetHeroPassiveSkillIcon(heroId, (tex) =>
        {
            // Icon slot 0 holds the passive skill. Active skills start at slot 1.
            if (texSkillIconList[0])
            {
                texSkillIconList[0].mainTexture = tex;
            }
        });

        // Slot i shows active skill i - 1. With four slots, slots 1, 2 and 3 show skills 0, 1 and
        // 2, matching the three level and CD widgets.
        for (int i = 1; i < texSkillIconList.Count; i++)
        {
            // The loop value is copied into a local so each async callback captures its own slot
            // and not the final loop value.
            int skillIndex = i;
            HeroShowDataManager.Instance.GetHeroSkillIcon(heroId, skillIndex - 1, (tex) =>
            {
                if (texSkillIconList[skillIndex])
                {
                    texSkillIconList[skillIndex].mainTexture = tex;
                }
            });
        }
        // The hero is resolved again through its owner ID. Every listener below attaches to that
        // instance, not to the one passed in.
        m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(m_actor.OwnerID);
        // The gold listener is added here, outside AddListener. RemoveListener detaches it along
        // with the rest.
        m_actor.DynamicData.AddDataChangeListener((int)EProjectDataID.ePDID_Gold, OnBattleGoldChanged);
        InitCommpent();
        AddListener();
    }


    /// <summary>
    /// Builds the three skill models and their level and CD bindings. It must run after m_actor is
    /// resolved, since every model comes from it.
    /// </summary>
    private void InitCommpent()
    {
        // Both lists are emptied first so a second InitInfo does not add a fourth or later slot;
        // the skill handlers always use indices 0 to 2.
        mCurSkillModel.Clear();
        mCachedSkillCDListener.Clear();
        if (hurtFlash != null)
        {
            hurtAnimation = hurtFlash.GetComponent<Animation>();
        }


        // Exactly three active skills are read. Each one's level widget is set up, then its icon
        // gray state and slider visibility.
        for (int i = 0; i < 3; i++)
        {
            mCurSkillModel.Add(m_actor.GetSkillModelByIndex(i));
            SkillLevel(i);
            skillShow(i);
        }

        InitHP();
        if (CDSlider1 != null)
        {
            CDSlider1.Format = "{0}";
            CDSlider1.ShowFloatInTheEnd = false;
        }
        if (CDSlider2 != null)
        {
            CDSlider2.Format = "{0}";
            CDSlider2.ShowFloatInTheEnd = false;
        }
        if (CDSlider3 != null)
        {
            CDSlider3.Format = "{0}";
            CDSlider3.ShowFloatInTheEnd = false;
        }

        // 接触之前绑定的值
        if (mCurSkillModel.Count > 0 && mCurSkillModel[0] != null)
        {
            mCurSkillModel[0].level.RemoveListener(OnNoitfyLevelChanged1);
        }
        if (mCurSkillModel.Count > 1 && mCurSkillModel[1] != null)
        {
            mCurSkillModel[1].level.RemoveListener(OnNoitfyLevelChanged2);
        }
        if (mCurSkillModel.Count > 2 && mCurSkillModel[2] != null)
        {
            mCurSkillModel[2].level.RemoveListener(OnNoitfyLevelChanged3);
        }
        foreach (var item in mCachedSkillCDListener)
        {
            if (item != null)
                item.Dispose();
        }

        // 绑定新值
        mCurSkillModel[0].level.AddListener(OnNoitfyLevelChanged1);
        mCurSkillModel[1].level.AddListener(OnNoitfyLevelChanged2);
        mCurSkillModel[2].level.AddListener(OnNoitfyLevelChanged3);

        // Each CD listener calls the handler for its own slot. RemoveListener disposes these
        // cached objects.
        mCachedSkillCDListener.Add(new SkillCDListener(m_actor, mCurSkillModel[0], OnSkillCDTimeChange1));
        mCachedSkillCDListener.Add(new SkillCDListener(m_actor, mCurSkillModel[1], OnSkillCDTimeChange2));
        mCachedSkillCDListener.Add(new SkillCDListener(m_actor, mCurSkillModel[2], OnSkillCDTimeChange3));
    }

    /// <summary>
    /// Sets the bars once from current values. Later changes arrive through the listeners added in
    /// AddListener.
    /// </summary>
    private void InitHP()
    {
        if (m_actor == null)
            return;
        int cur_hp;
        int max_hp;
        int value;

        int max_mp;
        int cur_mp;

        if (HpSprite != null)
        {
            // If a value can't be read, the method stops, so the bars keep whatever they showed
            // before.
            if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_CUR_HP, out cur_hp))
                return;
            if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_MAX_HP, out max_hp))
                return;
            // A non-positive max is treated as 1 to avoid dividing by zero. For example, 300 of
            // 1200 HP gives a fill of 0.25.
            if (max_hp <= 0) max_hp = 1;
            HpSprite.fillAmount = 1.0f * cur_hp / max_hp;
        }

        if (MpSprite != null)
        {
            // The resource bar is shared. Its color and source attributes depend on the hero's
            // consume type.
            if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACTOR_CONSUMT_ENERGY)
            {
                MpSprite.color = new Color(254f/255, 541f/255, 40f/255);
                if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_CUR_ENERGY, out cur_mp))
                    return;
                if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_MAX_ENERGY, out max_mp))
                    return;
                if (max_mp <= 0) max_mp = 1;
                MpSprite.fillAmount = 1.0f * cur_mp / max_mp;
                Debug.Log("MpSprite.fillAmount="+ MpSprite.fillAmount);
                Debug.Log("heroMP=" + cur_mp);
            }
            else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACTOR_CONSUMT_MAGIC)
            {
                MpSprite.color = new Color(0f , 62f/255, 254f/255);
                if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_CUR_MAGIC, out value))
                    return;
                if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_MAX_MAGIC, out max_mp))
                    return;
                if (max_mp <= 0) max_mp = 1;
                MpSprite.fillAmount = 1.0f * value / max_mp;
            }
            else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACTOR_CONSUMT_SHORTAGE)
            {
                // A hero of this consume type shows an empty resource bar.
                MpSprite.fillAmount = 0;
            }
   
        }
    }

    /// <summary>
    /// The attributes subscribed here must match the ones RemoveListener unsubscribes, type for
    /// type, or callbacks outlive the panel.
    /// </summary>
    private void AddListener()
    {
        if (m_actor != null)
        {
            m_actor.DynamicData.AddDataChangeListener((int)EActorData.ATT_CUR_HP, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)EActorData.ATT_MAX_HP, updateBlood);
            if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACTOR_CONSUMT_ENERGY)
            {
                m_actor.DynamicData.AddDataChangeListener((int)EActorData.ATT_CUR_ENERGY, updateXP);
                m_actor.DynamicData.AddDataChangeListener((int)EActorData.ATT_MAX_ENERGY, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACTOR_CONSUMT_MAGIC)
            {
                m_actor.DynamicData.AddDataChangeListener((int)EActorData.ATT_CUR_MAGIC, updateMagic);
                m_actor.DynamicData.AddDataChangeListener((int)EActorData.ATT_MAX_MAGIC, updateMagic);
            }
            // Relive countdown and alive state drive the revive overlay. See _ShowMyReliveCD and
            // _OnMyHeroAliveState.
            m_actor.ReliveCD.AddListener(_ShowMyReliveCD);
            m_actor.Alive.AddListener(_OnMyHeroAliveState);
        }


    }

    private void RemoveListener()
    {
        // This is skipped when no hero is bound, so calling it twice or before InitInfo is
        // harmless.
        if (m_actor != null && m_actor.DynamicData != null)
        {
            m_actor.DynamicData.RemoveDataChangeListener((int)EActorData.ATT_CUR_HP, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)EActorData.ATT_MAX_HP, updateBlood);
            if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACTOR_CONSUMT_ENERGY)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorData.ATT_CUR_ENERGY, updateXP);
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorData.ATT_MAX_ENERGY, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.ACTOR_CONSUMT_MAGIC)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorData.ATT_CUR_MAGIC, updateMagic);
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorData.ATT_MAX_MAGIC, updateMagic);
            }
            m_actor.ReliveCD.RemoveListener(_ShowMyReliveCD);
            m_actor.Alive.RemoveListener(_OnMyHeroAliveState);

            if (mCurSkillModel.Count > 0 && mCurSkillModel[0] != null)
            {
                mCurSkillModel[0].level.RemoveListener(OnNoitfyLevelChanged1);
            }
            if (mCurSkillModel.Count > 1 && mCurSkillModel[1] != null)
            {
                mCurSkillModel[1].level.RemoveListener(OnNoitfyLevelChanged2);
            }
            if (mCurSkillModel.Count > 2 && mCurSkillModel[2] != null)
            {
                mCurSkillModel[2].level.RemoveListener(OnNoitfyLevelChanged3);
            }
            foreach (var item in mCachedSkillCDListener)
            {
                if (item != null)
                    item.Dispose();
            }
            m_actor.DynamicData.RemoveDataChangeListener((int)EProjectDataID.ePDID_Gold, OnBattleGoldChanged);
        }
    }

    private DynamicCharactorData actorData;

    void SkillLevel(int id)
    {
        // A negative skill ID means the slot has no skill, and its level widget is left as it was.
        int skillID = actorData.GetExtraDataByIndex(id);
        if (skillID < 0)
            return;
        SkillModel skillModel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillID);
        switch (id)
        {
            case 0:
                if (skillLevel_UI1 != null)
                {
                    skillLevel_UI1.SkillLevel = skillModel.BasicLevel;
                    skillLevel_UI1.InitMaxLevel(skillModel.MaxLevel);
                }
                break;
            case 1:
                if (skillLevel_UI2 != null)
                {
                    skillLevel_UI2.SkillLevel = skillModel.BasicLevel;
                    skillLevel_UI2.InitMaxLevel(skillModel.MaxLevel);
                }
                break;
            case 2:
                if (skillLevel_UI3 != null)
                {
                    skillLevel_UI3.SkillLevel = skillModel.BasicLevel;
                    skillLevel_UI3.InitMaxLevel(skillModel.MaxLevel);
                }
                break;
        }
    }

    /// <summary>
    /// Listeners go first so no data callback reaches this panel after it is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        //清除英雄状态监听
        RemoveListener();
        m_actor = null;
        base.OnDestroy();
    }


    /// <summary>
    /// Level 0 means the skill is not learned yet, so its icon is grayed. The level label only
    /// updates for learned levels.
    /// </summary>
    void OnNoitfyLevelChanged1(int cur, int last)
    {
        if (cur > 0)
        {
            texSkillIconList[1].Gray = false;
            if (skillLevel_UI1 != null)
                skillLevel_UI1.SkillLevel = cur;
        }
        else
            texSkillIconList[1].Gray = true;
    }

    void OnNoitfyLevelChanged2(int cur, int last)
    {
        if (cur > 0)
        {
            texSkillIconList[2].Gray = false;
            if (skillLevel_UI2 != null)
                skillLevel_UI2.SkillLevel = cur;
        }
        else
            texSkillIconList[2].Gray = true;
    }

    void OnNoitfyLevelChanged3(int cur, int last)
    {
        if (cur > 0)
        {
            texSkillIconList[3].Gray = false;
            if (skillLevel_UI3 != null)
                skillLevel_UI3.SkillLevel = cur;
        }
        else
            texSkillIconList[3].Gray = true;
    }

    /// <summary>
    /// All three CD sliders are hidden on every call, not just the one for this id. The CD
    /// listeners show them again once a cooldown runs.
    /// </summary>
    void skillShow(int id)
    {

        if (CDSlider1 != null)
            CDSlider1.gameObject.SetActive(false);
        if (CDSlider2 != null)
            CDSlider2.gameObject.SetActive(false);
        if (CDSlider3 != null)
            CDSlider3.gameObject.SetActive(false);

        // Icons are offset by one from skill ids because slot 0 is the passive.
        if (mCurSkillModel[id].level.Value < 1)
        {
            if (texSkillIconList[id + 1])
            {
                texSkillIconList[id + 1].Gray = true;
            }
        }
        else if (texSkillIconList[id + 1])
        {
            texSkillIconList[id + 1].Gray = false;
        }

        switch (id)
        {
            case 0:
                skillLevel_UI1.SkillLevel = mCurSkillModel[id].level.Value;
                break;
            case 1:
                skillLevel_UI2.SkillLevel = mCurSkillModel[id].level.Value;
                break;
            case 2:
                skillLevel_UI3.SkillLevel = mCurSkillModel[id].level.Value;
                break;
        }
    }

    /// <summary>
    /// While cooldown is positive and the skill can't be canceled, the slider shows and the icon is
    /// gray. When cooldown is zero or less, both are cleared.
    /// </summary>
    protected virtual void OnSkillCDTimeChange1(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel[0] == null)
        {
            return;
        }

        //有CD时间显示技能CD，没有时就隐藏技能cd
        if (curCDTime > 0 && !mCurSkillModel[0].IsCanCancel.Value)
        {
            if (!CDSlider1.gameObject.activeSelf)
            {
                CDSlider1.gameObject.SetActive(true);
                if (texSkillIconList[1] != null)
                    texSkillIconList[1].Gray = true;
            }
            // Power and MaxPower are set only when the value differs, to skip redundant widget
            // updates on every tick.
            if (curCDTime != CDSlider1.Power)
                CDSlider1.Power = curCDTime;
            if (totalCDTime != CDSlider1.MaxPower)
                CDSlider1.MaxPower = totalCDTime;
        }
        else if (curCDTime <= 0)
        {
            // A cancelable skill clears its overlay at zero cooldown even if the slider is already
            // inactive.
            if ((CDSlider1.gameObject.activeSelf || mCurSkillModel[0].IsCanCancel.Value))
            {
                CDSlider1.gameObject.SetActive(false);
                if (texSkillIconList[1] != null)
                    texSkillIconList[1].Gray = false;
            }
        }
    }

    /// <summary>
    /// Same rules as slot 0, applied to skill 1 and icon slot 2.
    /// </summary>
    protected virtual void OnSkillCDTimeChange2(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel == null)
        {
            return;
        }

        if (curCDTime > 0 && !mCurSkillModel[1].IsCanCancel.Value)
        {
            if (!CDSlider2.gameObject.activeSelf)
            {
                CDSlider2.gameObject.SetActive(true);
                if (texSkillIconList[2] != null)
                    texSkillIconList[2].Gray = true;
            }
            if (curCDTime != CDSlider2.Power)
                CDSlider2.Power = curCDTime;
            if (totalCDTime != CDSlider2.MaxPower)
                CDSlider2.MaxPower = totalCDTime;
        }
        else if (curCDTime <= 0)
        {
            if ((CDSlider2.gameObject.activeSelf || mCurSkillModel[1].IsCanCancel.Value))
            {
                CDSlider2.gameObject.SetActive(false);
                if (texSkillIconList[2] != null)
                    texSkillIconList[2].Gray = false;
            }
        }
    }

    /// <summary>
    /// Same rules as slot 0, applied to skill 2 and icon slot 3.
    /// </summary>
    protected virtual void OnSkillCDTimeChange3(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel == null)
        {
            return;
        }

        if (curCDTime > 0 && !mCurSkillModel[2].IsCanCancel.Value)
        {
            if (!CDSlider3.gameObject.activeSelf)
            {
                CDSlider3.gameObject.SetActive(true);
                if (texSkillIconList[3] != null)
                    texSkillIconList[3].Gray = true;
            }
            if (curCDTime != CDSlider3.Power)
                CDSlider3.Power = curCDTime;
            if (totalCDTime != CDSlider3.MaxPower)
                CDSlider3.MaxPower = totalCDTime;
        }
        else if (curCDTime <= 0)
        {
            if ((CDSlider3.gameObject.activeSelf || mCurSkillModel[2].IsCanCancel.Value))
            {
                CDSlider3.gameObject.SetActive(false);
                if (texSkillIconList[3] != null)
                    texSkillIconList[3].Gray = false;
            }
        }
    }

    private void OnBattleGoldChanged(int cur, int last)
    {
        // The running total is looked up through the combat record for this hero's team and role.
        CombatCharInfo combat = TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(m_actor.TeamID, m_actor.staticData.RoleID);
        PlayerStatics playerStatic = TSingleton<LevelInfoManager>.GetInstance().GetPlayerStatics(combat.charId);
        // The total is shown in thousands with one decimal. For example, 12345 gold shows as
        // "12.3".
        float goldK = playerStatic.TotalGold.Value / 1000f;


        if (moneyLabel != null)
        {
            // The NGUI color tag tints the current gold value, and [-] ends the tint before the
            // total.
            moneyLabel.text = string.Format("[fff34f]{0}[-] ({1}K)", cur.ToString(), goldK.ToString("0.0"));
        }
    }

    /// <summary>
    /// The cur and last arguments are ignored. Both attributes are read again, because either the
    /// current or max HP change can trigger this.
    /// </summary>
    private void updateBlood(int cur, int last)
    {
        if (m_actor == null|| m_actor.DynamicData == null)
        {
            return;
        }
        int value;
        int max;
        if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_CUR_HP, out value))
            return;
        if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_MAX_HP, out max))
            return;
        if (max <= 0) max = 1;
        HpSprite.fillAmount = 1.0f * value / max;
        // The warning flashes only between 0 and 15% health. For example, 100 of 1000 HP (0.1)
        // flashes, while 0 hides the flash, since a dead hero shows the revive overlay instead.
        if (HpSprite.fillAmount < 0.15f && HpSprite.fillAmount > 0)
        {
            ShowHrutFlash();
        }
        else
        {
            HideHrutFlash();
        }
    }

    private void updateMagic(int cur, int last)
    {
        if (MpSprite == null)
        {
            return;
        }
        int value;
        int max;
        if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_CUR_MAGIC, out value))
            return;
        if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_MAX_MAGIC, out max))
            return;
        if (max <= 0) max = 1;

        MpSprite.fillAmount = 1.0f * value / max;
    }

    /// <summary>
    /// This is the energy counterpart of updateMagic. Both write the shared resource bar.
    /// </summary>
    private void updateXP(int cur, int last)
    {
        if (MpSprite == null)
        {
            return;
        }
        int curValue;
        int maxValue;
        if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_CUR_ENERGY, out curValue))
            return;
        if (!m_actor.DynamicData.GetValue((int)EActorData.ATT_MAX_ENERGY, out maxValue))
            return;
        if (maxValue <= 0) maxValue = 1;

        MpSprite.fillAmount = 1.0f * curValue / maxValue;
    }

    private Animation hurtAnimation;

    /// <summary>
    /// The clip restarts from time 0 only when it is not already playing, so repeated low-HP
    /// updates don't restart the flash each hit.
    /// </summary>
    private void ShowHrutFlash()
    {
        if (hurtFlash.activeSelf == false)
            hurtFlash.SetActive(true);
        if (hurtAnimation != null && hurtAnimation.IsPlaying("BattleheroHurtAnim") == false)
        {
            hurtAnimation.animation["BattleheroHurtAnim"].time = 0;
            hurtAnimation.animation["BattleheroHurtAnim"].speed = 1.0f;
            hurtAnimation.Play("BattleheroHurtAnim");
        }
    }

    /// <summary>
    /// The flash is stopped along with its object, so it starts fresh next time it shows.
    /// </summary>
    private void HideHrutFlash()
    {
        if (hurtFlash.activeSelf == true)
            hurtFlash.SetActive(false);
        if (hurtAnimation != null)
            hurtAnimation.Stop();
    }

    /// <summary>
    /// 显示复活时间
    /// </summary>
    private void _ShowMyReliveCD(int iCur, int iLast)
    {
        // The countdown shows only while the hero is dead. bShowMyHeroReliveCD is set from the
        // alive state.
        if (iCur >= 0)
        {
            if (bShowMyHeroReliveCD)
            {
                if (CDNumLabel != null)
                {
                    CDNumLabel.text = iCur.ToString();
                }
                if (heroCDSlider!=null)
                {
                    // The revive overlay stays full while the number counts down, and the low-HP
                    // flash is suppressed during it.
                    heroCDSlider.value = 1;
                }
                HideHrutFlash();
            }

        }
    }

    /// <summary>
    /// 英雄存活状态变化
    /// </summary>
    private void _OnMyHeroAliveState(bool bCur, bool bLast)
    {
        // Alive state decides whether relive CD ticks are shown.
        bShowMyHeroReliveCD = !bCur;
        if (bCur)
        {
            if (CDNumLabel != null)
            {
                CDNumLabel.text = string.Empty;
                if (heroCDSlider != null)
                {
                    heroCDSlider.value = 0;
                }
            }
        }

        // A dead hero's bars are forced to empty whatever the last attribute values were.
        if (!bCur)
        {
            if (HpSprite)      // 血量
            {
                HpSprite.fillAmount = 0;
            }
            if (MpSprite)      // 魔法
            {
                MpSprite.fillAmount = 0;
            }
        }
    }



    /// <summary>
    /// Lowers the revive overlay smoothly. value is the seconds over which a full bar drains, and
    /// _f is capped at the fraction (myTime + 1) / myMaxTime. For example, with myMaxTime 10 and
    /// myTime 4 the cap is 0.5.
    /// </summary>
    private IEnumerator _ShowMyReliveCDUI(float value, int index)
    {
        float _f = 1f;
        while (myTime >= 0)
        {
            var _checkValue = ((myTime + 1))*1f / myMaxTime;
            // If _f is above the cap it snaps down to the cap. Otherwise it drains by the frame's
            // share of value.
            if (_f > _checkValue)
            {
                _f = _checkValue;
            }
            else
            {
                _f -= Time.deltaTime / value;
            }

            yield return new WaitForSeconds(Time.deltaTime);
            if (heroCDSlider != null)
            {
                heroCDSlider.value = _f;
                // The loop ends once the slider reads exactly 0, as well as when myTime goes
                // negative.
                if (heroCDSlider.value == 0)
                {
                    yield break;
                }
            }
            if (myTime > 0 && _f == 0)
            {
                _f = myTime;
            }
        }
    }

    /// <summary>
    /// The whole panel deactivates while the free camera is on, and nothing in this class turns it
    /// back on.
    /// </summary>
    void Update()
    {
        if (ObserverController.instance != null && ObserverController.instance.FreeCamera)
        {
            this.gameObject.SetActive(false);
        }
    }
}
