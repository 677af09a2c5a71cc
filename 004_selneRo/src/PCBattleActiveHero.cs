/*
 * Shows the live battle status of one hero on a panel: HP bar, mana or rage bar, experience bar, a
 * passive skill icon, three active skill icons with level and cooldown displays, a fill for the
 * flash-index skill's cooldown, and a flash cooldown slider. Awake copies widget references from a
 * companion data component. InitInfo binds the panel to a hero, fills every widget once, builds
 * the per-skill state and subscribes to the hero's data, level, alive and cooldown notifications.
 * The callbacks then keep the widgets in sync. Because m_actor is the key for every subscription,
 * RemoveListener must run before it is replaced, and Hide and OnDestroy unsubscribe through it.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using evvaRa.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
/// <summary>
/// Panel component that mirrors one hero's combat values. It is rebound through InitInfo each time
/// a different hero is shown.
/// </summary>
public class PCBattleActiveHero : NGUIBasePanel
{
    private UISprite MpSprite;
    private UILabel MpNumLabel;
    private UISprite HpSprite;
    private UILabel HpNumLabel;
    private UISprite ExpSprite;
    private GameObject eqiupItem;

    //Skill

    private selneRo.Project.UIScript.ShowSkillLevel_UI skillLevel_UI1;
    private selneRo.Project.UIScript.ShowSkillLevel_UI skillLevel_UI2;
    private selneRo.Project.UIScript.ShowSkillLevel_UI skillLevel_UI3;
    private selneRo.Project.Assets.Scripts.Utility.SliderControl CDSlider1;
    private selneRo.Project.Assets.Scripts.Utility.SliderControl CDSlider2;
    private selneRo.Project.Assets.Scripts.Utility.SliderControl CDSlider3;
    private UISlider flashCDSlider;
    private UISprite converyCDSlider;
    private DynamicCharactor m_actor;
    private bool isInit = false;
    /// <summary>
    /// Slot 0 holds the passive skill icon and slots 1 to 3 hold active skills 0 to 2. Every
    /// skill-indexed access therefore uses the skill index plus one.
    /// </summary>
    private List<UITexture> texSkillIconList = new List<UITexture>();
    private int skillIndex;
    private DynamicCharactor mRelatedHero = null;
    /// <summary>
    /// Level models of active skills 0 to 2, rebuilt by InitCommpent. The level-change and cooldown
    /// handlers index it directly, so it must hold three entries before they fire.
    /// </summary>
    private List<selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel> mCurSkillModel = new List<selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel>();
    /// <summary>
    /// Cooldown subscriptions for the three active skills. They are disposed in RemoveListener so
    /// that old callbacks stop once the panel is unbound.
    /// </summary>
    private List<SkillCDListener> mCachedSkillCDListener = new List<SkillCDListener>();
    /// <summary>
    /// Cooldown subscription for the skill at the FLASH index, which drives converyCDSlider. It is
    /// created in transSkill only when that sprite exists.
    /// </summary>
    private SkillCDListener mTransSkillCDListener = null;
    private selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel mtransSkillModel = null;
    /// <summary>
    /// Per-role data looked up by RoleID in InitInfo. SkillLevel reads each skill's id from it, so
    /// it must be loaded before InitCommpent runs.
    /// </summary>
    private evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData actorData;
    /// <summary>
    /// When false, Update counts the flash cooldown down each frame. It is true when idle, so the
    /// slider is left alone until SetCoolDown starts a countdown.
    /// </summary>
    private bool hasPlay = true;
    /// <summary>
    /// Remaining and total flash cooldown in seconds. Update divides the first by the second to get
    /// the slider fraction.
    /// </summary>
    private float cdtime;
    private float cdMaxTime;
    private bool bShowMyHeroRelive = true;
    void Awake()
    {

        // Every widget reference comes from this sibling component. If it is missing, all widgets
        // stay null and texSkillIconList stays an empty list.
        XDataPCBattleActiveHero tempComponent = GetComponent<XDataPCBattleActiveHero>();
        if (tempComponent != null)
        {
            MpSprite = tempComponent.MpSprite;
            MpNumLabel = tempComponent.MpNumLabel;
            HpSprite = tempComponent.HpSprite;
            HpNumLabel = tempComponent.HpNumLabel;
            ExpSprite = tempComponent.ExpSprite;
            eqiupItem = tempComponent.eqiupItem;
            texSkillIconList = tempComponent.texSkillIconList;
            //Skill
            flashCDSlider = tempComponent.flashCDSlider;
            converyCDSlider = tempComponent.converyCDSlider;
            // Each skill-level display and each cooldown slider reuses the component already on
            // the referenced object, or adds one if there is none. This gives the later code a
            // usable component whenever the reference is set.
            if (tempComponent.skillLevel_UI1 != null)
            {
                skillLevel_UI1 = tempComponent.skillLevel_UI1.gameObject.GetComponent<selneRo.Project.UIScript.ShowSkillLevel_UI>();
                if (skillLevel_UI1 == null)
                    skillLevel_UI1 = tempComponent.skillLevel_UI1.gameObject.AddComponent<selneRo.Project.UIScript.ShowSkillLevel_UI>();
            }
            if (tempComponent.skillLevel_UI2 != null)
            {
                skillLevel_UI2 = tempComponent.skillLevel_UI2.gameObject.GetComponent<selneRo.Project.UIScript.ShowSkillLevel_UI>();
                if (skillLevel_UI2 == null)
                    skillLevel_UI2 = tempComponent.skillLevel_UI2.gameObject.AddComponent<selneRo.Project.UIScript.ShowSkillLevel_UI>();
            }
            if (tempComponent.skillLevel_UI3 != null)
            {
                skillLevel_UI3 = tempComponent.skillLevel_UI3.gameObject.GetComponent<selneRo.Project.UIScript.ShowSkillLevel_UI>();
                if (skillLevel_UI3 == null)
                    skillLevel_UI3 = tempComponent.skillLevel_UI3.gameObject.AddComponent<selneRo.Project.UIScript.ShowSkillLevel_UI>();
            }
            if (tempComponent.CDSlider1 != null)
            {
                CDSlider1 = tempComponent.CDSlider1.gameObject.GetComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
                if (CDSlider1 == null)
                    CDSlider1 = tempComponent.CDSlider1.gameObject.AddComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
            }
            if (tempComponent.CDSlider2 != null)
            {
                CDSlider2 = tempComponent.CDSlider2.gameObject.GetComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
                if (CDSlider2 == null)
                    CDSlider2 = tempComponent.CDSlider2.gameObject.AddComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
            }
            if (tempComponent.CDSlider3 != null)
            {
                CDSlider3 = tempComponent.CDSlider3.gameObject.GetComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
                if (CDSlider3 == null)
                    CDSlider3 = tempComponent.CDSlider3.gameObject.AddComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
            }

        }
    }
    public override bool Hide()
    {
        // Unsubscribes before hiding so the hidden panel receives no further callbacks, and clears
        // the shared detail-panel flag on PCBattleHeroPanel.
        RemoveListener();
        PCBattleHeroPanel.bShowDetailPanel = false;

        return base.Hide();
    }

    /// <summary>
    /// Binds the panel to a hero. It must run after Awake, because it fills the widgets Awake
    /// collected. Calling it again for another hero first detaches every listener from the previous
    /// one.
    /// </summary>
    public void InitInfo(selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor actor, PlayerTag tag)
    {
        Show();

        // RemoveListener needs the old m_actor to find what to unsubscribe, so it must run before
        // the field is cleared.
        if (m_actor != null) RemoveListener();

        m_actor = null;


        // The player tag is set before UpdateInfo so that the equipment display refreshes for the
        // right player.
        if (eqiupItem != null)
        {
            eqiupItem.GetComponent<selneRo.Project.UIScript.ObEquipmentDisplay>().playerTag = tag;
        }

        if (eqiupItem != null)
        {
            eqiupItem.GetComponent<selneRo.Project.UIScript.ObEquipmentDisplay>().UpdateInfo();
        }

        if (actor != null)
            m_actor = actor;
        // actor must be non-null from here on, because m_actor was just reset and is read without
        // a check.
        int roleID = m_actor.staticData.RoleID;
        Transform heroData = transform.FindChild("HeroData");
        if (heroData != null)
        {
            Transform transformInformation = heroData.FindChild("information");
            if (transformInformation != null)
            {
                BattleAttackInfo BattleAttackInfo = transformInformation.GetComponent<BattleAttackInfo>();
                BattleAttackInfo.InitInfo(m_actor);
            }
            HeroData herodatainfo = heroData.GetComponent<HeroData>();
            if (herodatainfo!=null)
            {
                herodatainfo.InitInfo(m_actor);
            }
            
        }
        actorData = TSingleton<selneRo.Project.Assets.Scripts.DataManager.CharactorData.DynamicCharactorDataMgr>.GetInstance().GetData(m_actor.staticData.RoleID);
          // Icons load through callbacks. Each callback checks its slot still holds a texture
          // widget before assigning to it.
          HeroShowDataManager.Instance.GetHeroPassiveSkillIcon(roleID,
         tex =>
         {
             if (texSkillIconList[0])
             {
                 texSkillIconList[0].mainTexture = tex;
             }
         }
         );

        for (var i = 1; i < texSkillIconList.Count;i++)
         {
             // The loop variable is copied into a local so that each callback captures its own
             // slot. Without the copy, callbacks that run after the loop would all see the final
             // value of i.
             var skillIndex = i;
             // Icon slot i shows active skill i minus one. For example, slot 1 loads skill 0 and
             // slot 3 loads skill 2.
             HeroShowDataManager.Instance.GetHeroSkillIcon(roleID, skillIndex - 1,
             tex =>
             {
                 if (texSkillIconList[skillIndex])
                 {
                     texSkillIconList[skillIndex].mainTexture = tex;
                 }
             }
             );
         }
        // From here on, the panel tracks the character the manager holds for this owner id. The HP
        // bars, skill models and all listeners are attached to that character.
        m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(m_actor.OwnerID);
        InitHP();
        InitCommpent();
        AddListener();
    }

    /// <summary>
    /// Rebuilds the skill state in a fixed order: skill models, static level data, live level and
    /// icon gray state, the FLASH-index listener, and then fresh level and cooldown subscriptions.
    /// </summary>
    void InitCommpent()
    {
        mCurSkillModel.Clear();
        mCachedSkillCDListener.Clear();
        mTransSkillCDListener = null;
        mtransSkillModel = null;
        for (int i = 0; i < 3; i++)
        {
            mCurSkillModel.Add(m_actor.GetSkillModelByIndex(i));
            // SkillLevel first sets the basic and maximum level from static data. skillShow then
            // overwrites the shown level with the live value from the model.
            SkillLevel(i);
            skillShow(i);
        }
        // The skill at the FLASH index is tracked separately. Its cooldown feeds converyCDSlider
        // rather than one of the three numbered sliders.
        mtransSkillModel = m_actor.GetSkillModelByIndex((int)HeroSkillType.FLASH);
        if(CDSlider1 != null)
        {
            CDSlider1.Format = "{0}";
            CDSlider1.ShowFloatInTheEnd = false;
        }
        if(CDSlider2 != null)
        {
            CDSlider2.Format = "{0}";
            CDSlider2.ShowFloatInTheEnd = false;
        }
        if(CDSlider3 != null)
        {
            CDSlider3.Format = "{0}";
            CDSlider3.ShowFloatInTheEnd = false;
        }

  
        transSkill();
        

        
        // Removing each handler before adding it keeps a handler from being registered twice on
        // the same level model when the panel is rebound.
        if (mCurSkillModel.Count > 0 && mCurSkillModel[0]!=null)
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
        for (int i = 0; i < mCachedSkillCDListener.Count; i++)
        {
            if (mCachedSkillCDListener[i]!=null)
            {
                mCachedSkillCDListener[i].Dispose();
            }
        }
        // The three models are used without null checks here. GetSkillModelByIndex must therefore
        // return a model for each of indices 0 to 2.
        mCurSkillModel[0].level.AddListener(OnNoitfyLevelChanged1);
        mCurSkillModel[1].level.AddListener(OnNoitfyLevelChanged2);
        mCurSkillModel[2].level.AddListener(OnNoitfyLevelChanged3);
        mCachedSkillCDListener.Add(new SkillCDListener(m_actor, mCurSkillModel[0], OnSkillCDTimeChange1));
        mCachedSkillCDListener.Add(new SkillCDListener(m_actor, mCurSkillModel[1], OnSkillCDTimeChange2));
        mCachedSkillCDListener.Add(new SkillCDListener(m_actor, mCurSkillModel[2], OnSkillCDTimeChange3));
    }

    /// <summary>
    /// Fills the HP and resource bars once from current values. If any value cannot be read, it
    /// returns early and leaves the remaining widgets as they were.
    /// </summary>
    void InitHP()
    {
        if (m_actor == null)
            return;

        if (HpSprite != null)
        {
            int curHp;
            if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_HP, out curHp))
                return;

            int MaxHp;
            if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MAX_HP, out MaxHp))
                return;
            // A maximum of zero or less is treated as 1 to avoid dividing by zero. For example,
            // 450 HP of 1200 gives a fill of 0.375 and the label "450/1200".
            if (MaxHp <= 0)
                MaxHp = 1;
            if (HpNumLabel) HpNumLabel.text = string.Format("{0}/{1}", curHp, MaxHp);
            HpSprite.fillAmount = 1f * curHp / MaxHp;
        }

        if (MpSprite != null)
        {
            // Rage and mana share MpSprite and MpNumLabel and differ only in tint and the data
            // keys they read. A hero with no resource shows an empty bar and an empty label.
            if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ECONSUMTYPE_RAGE)
            {
                MpSprite.color = new Color(0.99607843f, 2.1215687f, 0.15686275f);
                int curRage;
                if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_RAGE, out curRage))
                    return;

                int maxRage;
                if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MAX_RAGE, out maxRage))
                    return;
                if (maxRage <= 0)
                    maxRage = 1;
                MpSprite.fillAmount = 1f * curRage / maxRage;
                if (MpNumLabel) MpNumLabel.text = string.Format("{0}/{1}", curRage, maxRage);

            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ECONSUMTYPE_MP)
            {
                MpSprite.color = new Color(0f, 0.24313726f, 0.99607843f);
                int curMp;
                if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MP, out curMp))
                    return;

                int maxMp;
                if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MAX_MP, out maxMp))
                    return;
                if (maxMp <= 0)
                    maxMp = 1;
                MpSprite.fillAmount = 1f * curMp / maxMp;
                if (MpNumLabel) MpNumLabel.text = string.Format("{0}/{1}", curMp, maxMp);
            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ECONSUMTYPE_NONE)
            {
                MpSprite.fillAmount = 0;
                if (MpNumLabel) MpNumLabel.text = string.Empty;

            }
        }
    }

    /// <summary>
    /// The subscriptions made here must match those removed in RemoveListener. Both choose rage or
    /// mana keys from the same ConsumeType, so it must not change while the panel is bound.
    /// </summary>
    void AddListener()
    {
        if (m_actor != null)
        {
            m_actor.DynamicData.AddDataChangeListener((int)EActorDataDValueType.EADT_HP, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)EActorDataDValueType.EADT_MAX_HP, updateBlood);

            if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ECONSUMTYPE_RAGE)
            {
                m_actor.DynamicData.AddDataChangeListener((int)EActorDataDValueType.EADT_RAGE, updateXP);
                m_actor.DynamicData.AddDataChangeListener((int)EActorDataDValueType.EADT_MAX_RAGE, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ECONSUMTYPE_MP)
            {
                m_actor.DynamicData.AddDataChangeListener((int)EActorDataDValueType.EADT_MP, updateMagic);
                m_actor.DynamicData.AddDataChangeListener((int)EActorDataDValueType.EADT_MAX_MP, updateMagic);
            }
            m_actor.DynamicData.AddDataChangeListener((int)EActorDataDValueType.EADT_EXP, updateHeroExp);
            m_actor.Alive.AddListener(_OnMyHeroAliveState);
            // The flash event is a level-wide event, not tied to one hero. SetCoolDown filters it
            // by instance id.
            TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().AddEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.EVENT_UISCRIPT_HERO_FLASH, SetCoolDown);
        }
    }

    /// <summary>
    /// Undoes AddListener and InitCommpent: data, alive, flash event, level and cooldown
    /// subscriptions. It then clears m_actor. Nothing is removed when m_actor or its DynamicData is
    /// null.
    /// </summary>
    void RemoveListener()
    {
        if (m_actor != null && m_actor.DynamicData != null)
        {
            m_actor.DynamicData.RemoveDataChangeListener((int)EActorDataDValueType.EADT_HP, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)EActorDataDValueType.EADT_MAX_HP, updateBlood);

            if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ECONSUMTYPE_RAGE)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorDataDValueType.EADT_RAGE, updateXP);
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorDataDValueType.EADT_MAX_RAGE, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ECONSUMTYPE_MP)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorDataDValueType.EADT_MP, updateMagic);
                m_actor.DynamicData.RemoveDataChangeListener((int)EActorDataDValueType.EADT_MAX_MP, updateMagic);
            }
            m_actor.DynamicData.RemoveDataChangeListener((int)EActorDataDValueType.EADT_EXP, updateHeroExp);
            m_actor.Alive.RemoveListener(_OnMyHeroAliveState);

            TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().RemoveEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.EVENT_UISCRIPT_HERO_FLASH, SetCoolDown);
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
            for (int i = 0; i < mCachedSkillCDListener.Count; i++)
            {
                if (mCachedSkillCDListener[i] != null)
                {
                    mCachedSkillCDListener[i].Dispose();
                }
            }
            if (mTransSkillCDListener != null)
            {
                mTransSkillCDListener.Dispose();
            }
        }
        m_actor = null;
    }

    /// <summary>
    /// Both arguments are ignored. HP and max HP are re-read together, so a change to either one
    /// redraws the bar consistently.
    /// </summary>
    void updateBlood(int cur, int last)
    {
        if (m_actor == null || m_actor.DynamicData == null)
            return;

        int curHp;
        if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_HP, out curHp))
            return;

        int MaxHp;
        if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MAX_HP, out MaxHp))
            return;
        if (MaxHp <= 0)
            MaxHp = 1;
        if (HpNumLabel) HpNumLabel.text = string.Format("{0}/{1}", curHp, MaxHp);
        if (HpSprite)
        {
            HpSprite.fillAmount = 1f * curHp / MaxHp;
        }
          
    }

    /// <summary>
    /// Called for both mana and max-mana changes. It recomputes the fill from the two stored
    /// values, with the maximum treated as at least 1.
    /// </summary>
    void updateMagic(int cur, int last)
    {
        if (MpSprite == null)
            return;

        int curMp;
        if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MP, out curMp))
            return;

        int MaxMp;
        if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MAX_MP, out MaxMp))
            return;
        if (MaxMp <= 0)
            MaxMp = 1;
        MpSprite.fillAmount = 1f * curMp / MaxMp;
        if (MpNumLabel) MpNumLabel.text = string.Format("{0}/{1}", curMp, MaxMp);
    }

    /// <summary>
    /// Rage version of updateMagic, subscribed only for rage-consuming heroes. It writes to the
    /// same MpSprite and MpNumLabel.
    /// </summary>
    void updateXP(int cur, int last)
    {
        if (MpSprite == null)
            return;

        int curRage;
        if (!m_actor.DynamicData.GetValue(((int)EActorDataDValueType.EADT_RAGE), out curRage))
            return;

        int MaxRage;
        if (!m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_MAX_RAGE, out MaxRage))
            return;
        if (MaxRage <= 0)
            MaxRage = 1;
        MpSprite.fillAmount = 1f * curRage / MaxRage;
        if (MpNumLabel) MpNumLabel.text = string.Format("{0}/{1}", curRage, MaxRage);
    }
    /// <summary>
    /// Shows progress within the current level. Each level's EXP value is used as that level's
    /// threshold, with the previous level's value as the base.
    /// </summary>
    void updateHeroExp(int curValue, int lastValue)
    {
        if (ExpSprite == null)
            return;
        int level = 0;
        if (m_actor != null && m_actor.staticData != null && !m_actor.DynamicData.GetValue((int)EActorDataDValueType.EADT_LEVEL, out level))
        {
            Debug.LogError("Can not get hero level. ");
            return;
        }
        DynamicCharactorCombatData combatData = null;
        // The level table is looked up by the hero's weapon first. If that fails, it falls back to
        // the weapon id derived from the hero's RoleID.
        if(!TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, level, out combatData))
        {
            if (m_actor.staticData != null && !TSingleton<ActorLevelDataManager>.GetInstance().GetData(WeaponHelper.GetHeroLevelWeaponID(m_actor.staticData.RoleID), level, out combatData))
            {
                return;
            }
        }
        // At level 1 the base is 0. For example, at level 3 with 350 EXP, a level-2 value of 300
        // and a level-3 value of 500, the fill is (350-300)/(500-300) = 0.25.
        int prevExp = 0;
        if(level > 1)
        {
            DynamicCharactorCombatData prevCombatData = null;
            if(TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, level - 1, out prevCombatData)
                || (m_actor.staticData != null && TSingleton<ActorLevelDataManager>.GetInstance().GetData(WeaponHelper.GetHeroLevelWeaponID(m_actor.staticData.RoleID), level - 1, out prevCombatData)))
            {
                prevExp = prevCombatData.EXP;
            }
        }
        // A level value of zero or less leaves the bar unchanged.
        if(combatData.EXP > 0)
            ExpSprite.fillAmount = 1.0f * (curValue - prevExp) / (combatData.EXP - prevExp);
    }
    /// <summary>
    /// On death, the HP and resource bars and labels are blanked. On revival nothing is redrawn
    /// here; the next HP or resource change callback refills them.
    /// </summary>
    void _OnMyHeroAliveState(bool bCur, bool bLast)
    {
        bShowMyHeroRelive = bCur;

        if (!bCur)
        {
            if (HpNumLabel) HpNumLabel.text = string.Empty;
            if (MpNumLabel) MpNumLabel.text = string.Empty;
            if (HpSprite != null)
                HpSprite.fillAmount = 0;
            if (MpSprite != null)
                MpSprite.fillAmount = 0;
        }
    }
    /// <summary>
    /// Sets a skill's display to its basic and maximum level from static skill data. A skill id of
    /// -1 or less means no skill in that slot, and the display is left untouched.
    /// </summary>
    void SkillLevel(int id)
    {

        int skillId = actorData.GetExtraDataByIndex(id);

        if (skillId <= -1) return;
        evvaRa.Skill.SkillModel skillModel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillId);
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
    /// Unsubscribes before the base teardown so that no callback reaches a destroyed panel.
    /// </summary>
    protected void OnDestroy()
    {
        RemoveListener();
        m_actor = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Level handler for skill 0, which uses icon slot 1. Level 0 grays the icon and leaves the
    /// shown level unchanged.
    /// </summary>
    void OnNoitfyLevelChanged1(int cur, int last)
    {
        if (cur > 0)
        {
            texSkillIconList[1].Gray = false;
            if (skillLevel_UI1 != null)
            {
                skillLevel_UI1.SkillLevel = cur;
            }
        }
        else
        {
            texSkillIconList[1].Gray = true;
        }
    }

    /// <summary>
    /// Same as the skill-0 handler, for skill 1 and icon slot 2.
    /// </summary>
    void OnNoitfyLevelChanged2(int cur, int last)
    {
        if (cur > 0)
        {
            texSkillIconList[2].Gray = false;
            if (skillLevel_UI2 != null)
            {
                skillLevel_UI2.SkillLevel = cur;
            }
        }
        else
        {
            texSkillIconList[2].Gray = true;
        }
    }


    /// <summary>
    /// Same as the skill-0 handler, for skill 2 and icon slot 3.
    /// </summary>
    void OnNoitfyLevelChanged3(int cur, int last)
    {
        if (cur > 0)
        {
            texSkillIconList[3].Gray = false;
            if (skillLevel_UI3 != null)
            {
                skillLevel_UI3.SkillLevel = cur;
            }
        }
        else
        {
            texSkillIconList[3].Gray = true;
        }
    }

    /// <summary>
    /// Hides all three cooldown sliders on every call, so each starts hidden until a cooldown
    /// callback shows it. It then grays the icon of an unlearned skill and shows the live level.
    /// </summary>
    private void skillShow(int id)
    {
        if (CDSlider1 != null) CDSlider1.gameObject.SetActive(false);
        if (CDSlider2 != null) CDSlider2.gameObject.SetActive(false);
        if (CDSlider3 != null) CDSlider3.gameObject.SetActive(false);
        // A level below 1 means the skill is not learned yet, so its icon is grayed.
        if (mCurSkillModel[id].level.Value < 1)
        {
            if (texSkillIconList[id+1]) texSkillIconList[id+1].Gray = true;
        }
        else
        {
            if (texSkillIconList[id+1]) texSkillIconList[id+1].Gray = false;
        }
        // The level displays are used without null checks here, unlike in SkillLevel, so all three
        // must exist.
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
    /// Cooldown handler for skill 0. An unlearned skill is ignored. A running cooldown on a
    /// non-cancelable skill shows the slider and grays the icon. A finished cooldown hides the
    /// slider and restores the icon.
    /// </summary>
    protected virtual void OnSkillCDTimeChange1(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel[0] == null || mCurSkillModel[0].level.Value < 1)
        {
            return;
        }
        if (curCDTime > 0f && !mCurSkillModel[0].IsCanCancel.Value)
        {
            // The show-and-gray step runs only on the change from hidden to visible. Later ticks
            // only update the values.
            if (!CDSlider1.gameObject.activeSelf)
            {
                CDSlider1.gameObject.SetActive(true);
                if (texSkillIconList[1] != null)
                {
                    texSkillIconList[1].Gray = true;
                }
            }
            // Power and MaxPower are written only when they differ. For example, a tick of (3.5,
            // 8) after (4, 8) updates Power only.
            if (curCDTime != CDSlider1.Power)
            {
                CDSlider1.Power = curCDTime;
            }
            if (totalCDTime != CDSlider1.MaxPower)
            {
                CDSlider1.MaxPower = totalCDTime;
            }
        }
        else if (curCDTime <= 0f)
        {
            // While a cooldown is running on a cancelable skill, neither branch runs and the
            // widgets keep their state.
            if (CDSlider1.gameObject.activeSelf || mCurSkillModel[0].IsCanCancel.Value)
            {
                CDSlider1.gameObject.SetActive(false);
                if (texSkillIconList[1] != null)
                {
                    texSkillIconList[1].Gray = false;
                }
            }
        }
    }

    /// <summary>
    /// Same logic as OnSkillCDTimeChange1, for skill 1, CDSlider2 and icon slot 2.
    /// </summary>
    protected virtual void OnSkillCDTimeChange2(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel == null || mCurSkillModel[1].level.Value < 1)
        {
            return;
        }
        if (curCDTime > 0f && !mCurSkillModel[1].IsCanCancel.Value)
        {
            if (!CDSlider2.gameObject.activeSelf)
            {
                CDSlider2.gameObject.SetActive(true);
                if (texSkillIconList[2] != null)
                {
                    texSkillIconList[2].Gray = true;
                }
            }
            if (curCDTime != CDSlider2.Power)
            {
                CDSlider2.Power = curCDTime;
            }
            if (totalCDTime != CDSlider2.MaxPower)
            {
                CDSlider2.MaxPower = totalCDTime;
            }
        }
        else if (curCDTime <= 0f)
        {
            if (CDSlider2.gameObject.activeSelf || mCurSkillModel[1].IsCanCancel.Value)
            {
                CDSlider2.gameObject.SetActive(false);
                if (texSkillIconList[2] != null)
                {
                    texSkillIconList[2].Gray = false;
                }
            }
        }
    }

    /// <summary>
    /// Same logic as OnSkillCDTimeChange1, for skill 2, CDSlider3 and icon slot 3.
    /// </summary>
    protected virtual void OnSkillCDTimeChange3(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel == null || mCurSkillModel[2].level.Value < 1)
        {
            return;
        }
        if (curCDTime > 0f && !mCurSkillModel[2].IsCanCancel.Value)
        {
            if (!CDSlider3.gameObject.activeSelf)
            {
                CDSlider3.gameObject.SetActive(true);
                if (texSkillIconList[3] != null)
                {
                    texSkillIconList[3].Gray = true;
                }
            }
            if (curCDTime != CDSlider3.Power)
            {
                CDSlider3.Power = curCDTime;
            }
            if (totalCDTime != CDSlider3.MaxPower)
            {
                CDSlider3.MaxPower = totalCDTime;
            }
        }
        else if (curCDTime <= 0f)
        {
            if (CDSlider3.gameObject.activeSelf || mCurSkillModel[2].IsCanCancel.Value)
            {
                CDSlider3.gameObject.SetActive(false);
                if (texSkillIconList[3] != null)
                {
                    texSkillIconList[3].Gray = false;
                }
            }
        }
    }
    /// <summary>
    /// Starts the fill hidden and subscribes to the FLASH-index skill's cooldown. Without the
    /// sprite, no subscription is made.
    /// </summary>
    private void transSkill()
    {
        if (converyCDSlider != null)
        {
            converyCDSlider.gameObject.SetActive(false);
            mTransSkillCDListener = new SkillCDListener(m_actor, mtransSkillModel, OnTransSkillCDTimeChange);
        }
    } 

    
    /// <summary>
    /// Every tick makes the fill visible and sets it to the remaining fraction. For example, 30 of
    /// 120 seconds gives 0.25.
    /// </summary>
    protected virtual void OnTransSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        if (converyCDSlider != null)
        {
                converyCDSlider.gameObject.SetActive(true);
        }
        converyCDSlider.fillAmount = curCDTime / totalCDTime;
           
           
    }
    /// <summary>
    /// Starts the flash countdown only for this panel's hero, matched by instance id. The total
    /// comes from the 5v5 or default setting, depending on the map mode.
    /// </summary>
    void SetCoolDown(object sender = null, System.EventArgs param = null)
    {
        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.FlashRevArgs args = param as selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.FlashRevArgs;
        if (args != null && m_actor != null && args.intanceid == m_actor.InstanceID)
        {
            hasPlay = false;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.COMBAT_5V5)
            {
                cdMaxTime = TSingleton<LevelInfoManager>.GetInstance().Flash5V5CD;
            }
            else
            {
                cdMaxTime = TSingleton<LevelInfoManager>.GetInstance().FlashCD;
            }
            // A null sender means a fresh flash, so the countdown starts full. Otherwise the
            // sender is cast to FlashCD and its remaining time is used, so the slider resumes
            // partway.
            if (sender == null)
            {
                cdtime = cdMaxTime;
            }
            else
            {
                FlashCD mFlashCD = (FlashCD) sender;
                cdtime = mFlashCD.CDTime;
                hasPlay = false;
            }
        }
    }
    /// <summary>
    /// Runs each frame while a countdown is active. For example, with a total of 10 seconds, 2.5
    /// seconds after a fresh start the slider shows 7.5 / 10 = 0.75.
    /// </summary>
    void Update()
    {
        if (hasPlay == false)
        {
            cdtime = cdtime - Time.deltaTime;
            if (flashCDSlider != null)
            {
                flashCDSlider.value = cdtime / cdMaxTime;
            }
            // Reaching zero stops the countdown, and the slider keeps the last value written.
            if (cdtime <= 0)
            {
                hasPlay = true;
            }
        }
    }


  

}
