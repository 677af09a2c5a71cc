/*
 * Runs one hero entry in the PC battle hero panel. InitDataInfo matches a combat record to a live
 * DynamicCharactor by player tag, hero id and team, sets the name and team colour, then starts the
 * InitCommpent coroutine. That coroutine fetches the skill models, sets up the ultimate-skill and
 * return-skill cooldown displays and subscribes to HP, level, alive, flash and death events. The
 * subscribed callbacks drive the low-HP flash, level label, cooldown fills and dragon buff
 * particles, while Update counts down the flash cooldown that SetCoolDown starts. ActiveItem opens
 * the large portrait, and OnDestroy unsubscribes everything.
 */
using UnityEngine;
using System;
using System.Collections;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using System.Collections.Generic;
using selneRo.Project.UIScript;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.GameLogic.GameHallLogic.SelectHero;

/// <summary>
/// pc端游戏中英雄界面控制
/// </summary>
public class PCBattleHeroItem : MonoBehaviour
{
    public GameObject chooseLight;
    /// <summary>
    /// Index used in InitCommpent to pick mCurSkillModel; skillShow fetches the icon with the
    /// ultimate-skill constant directly, so changing this index alone does not change the icon.
    /// </summary>
    private int mSkillIndex = (int) SkillType.eSkill_UltimateSkill;

    //UI控件
    private UILabel playerName;                 //玩家名称
    private UISprite playerColorSprite;         //玩家队伍颜色

    private UISlider flashCDSlider;             //闪现CD
    private UISprite converyCDSlider;          //传送CD
    private UITexture skillSprite;              //技能 
    private selneRo.Project.Assets.Scripts.Utility.SliderControl skillCDSlider;         //技能cd
    private UILabel EXPNum;                     //英雄当前等级
    private GameObject hurtFlash;               //英雄血量低
    public GameObject detailPanel;              //详细信息面板
    private ParticleSystem bigLongBuf;          //大龙Buf特效
    private ParticleSystem smallLongBuf;        //小龙buf特效

    /// <summary>
    /// True means no flash countdown is running; SetCoolDown sets it false and Update sets it back
    /// to true once cdtime reaches zero.
    /// </summary>
    private bool hasPlay = true;                //闪现CD是否走完
    /// <summary>
    /// Update writes the remaining flash time into CDTime every frame, and AddItem passes this same
    /// object as the sender of ChangeShowEvent.
    /// </summary>
    private FlashCD mFlashCDParam = new FlashCD();          //闪现CD参数
    //可能的参数
    public DynamicCharactor m_actor;                                           //绑定的角色
    private HeroSkillModel mCurSkillModel;                                                   //技能model
    private HeroSkillModel mtransSkillModel;                                                 //回城技能model

    private SkillCDListener mCachedSkillCDListener;                     //技能监听 
    private SkillCDListener mTransSkillCDListener;
    public selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.PlayerTag tag; 

    //技能cd
    private float cdtime;
    /// <summary>
    /// Full flash cooldown captured when the countdown starts; Update divides by it to get the
    /// slider fraction.
    /// </summary>
    private float cdMaxTime;
    private GameObject prefabRoot;              //PC端游戏中英雄大头像的父物体

    //英雄血量低控件, 3秒内重复播放
    private Animation hurtAnimation;

    //是否高亮显示
    private selneRo.Project.UIScript.CommonHighLight mHighlight;

    //我方英雄是否显示复活倒计时
    private bool bShowMyHeroReliveCD;

    //龙ID
    private int dalongId = 0;
    /// <summary>
    /// Both ids are reassigned on every BossDead call according to the player-number mode.
    /// </summary>
    private int xiaolongId = 0;
    void Awake()
    {
        // Widget references come from the XDataPCBattleHeroItem component on the same object;
        // without it those fields stay null.
        XDataPCBattleHeroItem xdata = this.GetComponent<XDataPCBattleHeroItem>();
        if (xdata != null)
        {
            playerName = xdata.playerName;
            playerColorSprite = xdata.playerColorSprite;

            flashCDSlider = xdata.flashCDSlider;
            converyCDSlider = xdata.converyCDSlider;
            skillSprite = xdata.skillSprite;
            if (xdata.skillCDSlider != null)
            {
                // Reuses an existing SliderControl on the cooldown object, or adds one, so
                // skillCDSlider is non-null whenever xdata.skillCDSlider is set.
                skillCDSlider = xdata.skillCDSlider.gameObject.GetComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
                if (skillCDSlider == null)
                {
                    skillCDSlider = xdata.skillCDSlider.gameObject.AddComponent<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
                }
            }
            EXPNum = xdata.EXPNum;
            hurtFlash = xdata.hurtFlash;
            detailPanel = xdata.DetailsPanel;
        }

        // The selection light and the detail panel start hidden; ShowDetailPanel toggles the panel
        // later.
        if (chooseLight)
            chooseLight.SetActive(false);
        if (detailPanel)
            detailPanel.SetActive(false);
        
        // The two buff particle systems are looked up by fixed child paths; BossDead plays them.
        bigLongBuf = transform.Find("UI_long_buffe/shandian").GetComponent<ParticleSystem>();
        smallLongBuf = transform.Find("UI_lang_buffe/shandian").GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// 显示其他玩家信息
    /// </summary>
    public void InitDataInfo(selneRo.Project.Assets.Scripts.DataManager.Combat.CombatCharInfo charInfo, int iteam)
    {
        if(charInfo.combatHero != null)
        {
            // The hero config lookup is used only as an existence check before the UI is bound.
            evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData HeroData = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.CharactorData.DynamicCharactorDataMgr>.GetInstance().GetData(charInfo.combatHero.hero_id);

            //通过标志符获取当前玩家，然后遍历玩家身上的英雄，找到一样的。
            for (int i = 0; i < (int)PlayerTag.PlayerTagMax; i++)
            {
                // Walks every tag below PlayerTagMax and keeps the first hero whose role id and
                // team both match; the tag is later handed to ObEquipmentDisplay and
                // PCBattleActiveHero. If nothing matches, m_actor keeps its previous value (null
                // on a fresh item) and no setup runs.
                PlayerTag tagToCheck = (PlayerTag)i;
                int instanceID = cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetPlayerInstanceIDByTag(tagToCheck);

                DynamicCharactor hero = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
                if (hero != null && charInfo.combatHero.hero_id == hero.staticData.RoleID && iteam == hero.TeamID)
                {
                    m_actor = hero;
                    tag = tagToCheck;
                    break;
                }
            }

            if (HeroData != null && m_actor != null)
            {
                // The coroutine is started by name and finishes at the end of the frame, so the
                // name and colour below are set before the skill widgets and listeners exist.
                StartCoroutine("InitCommpent");
                //绑定英雄名字
                if (playerName)
                {
                    playerName.text = charInfo.charName;
                }
                //绑定队伍颜色
                if (m_actor.TeamID == (int)TeamType.eEnemy)
                {
                    // Only the enemy and friend team ids recolour the sprite; any other team id
                    // leaves its colour unchanged.
                    playerColorSprite.color = new Color(16f / 255f, 42f / 255f, 82f / 255f);
                }
                if (m_actor.TeamID == (int)TeamType.eFriend)
                {
                    playerColorSprite.color = new Color(82f / 255f, 16f / 255f, 16f / 255f);
                }
            }
        }
    }
    //初始化巅封组件
    private IEnumerator InitCommpent()
    {
        // Waits until the end of the current frame before looking up components and the panel
        // root.
        yield return new WaitForEndOfFrame();
        mHighlight = GetComponent<selneRo.Project.UIScript.CommonHighLight>();
        if (hurtFlash != null)
        {
            hurtAnimation = hurtFlash.GetComponent<Animation>();
        }

        // Absolute scene path to the large-portrait parent; AddItem parents the portrait under it,
        // so ActiveItem depends on this having run.
        prefabRoot = GameObject.Find("UI Root (2D)/Camera/Anchor/BattleViewRoot(Clone)/PcBatttleHeroPanel");
        if (m_actor != null)
        {
            //hero信息
            Transform heroDataTrans = transform.FindChild("HeroData");
            if (heroDataTrans != null)
            {
                HeroData heroDataInfo = heroDataTrans.GetComponent<HeroData>();
                heroDataInfo.InitInfo(m_actor);
            }
            // Both models must be resolved before skillShow and transSkill, which use them.
            mCurSkillModel = m_actor.GetSkillModelByIndex(mSkillIndex);
            mtransSkillModel = m_actor.GetSkillModelByIndex((int)SkillType.eSkill_EscapeSkill);
        }
        if (skillCDSlider != null)
        {
            // Hidden until OnSkillCDTimeChange reports a positive cooldown.
            skillCDSlider.gameObject.SetActive(false);
        }

        // Order matters: the skill models above must exist before these calls, and AddListener
        // subscribes to actor data last.
        skillShow();//技能显示部分 需要在管理模块中先读配置表的技能图标相关信息
        transSkill();
        AddListener();
    }
    /// <summary>
    /// 展开详细面板
    /// </summary>
    public void ShowDetailPanel()
    {
        // Toggles the panel: when inactive it is activated, filled from m_actor and the equipment
        // display, and the In clip is played; when active the Out clip is started and the panel is
        // deactivated.
        Animation tmpAnimation = null;
        bool isExpand = true;
        if (detailPanel == null)
        {
            return;
        }
        if (!detailPanel.activeSelf)
        {
            isExpand = true;
        }
        else
        {
            isExpand = false;
            tmpAnimation = detailPanel.GetComponent<Animation>();
        }

        if (isExpand)
        {
            detailPanel.SetActive(true);

            tmpAnimation = detailPanel.GetComponent<Animation>();

            PcDetailPanel detail = detailPanel.GetComponent<PcDetailPanel>();
            if (detail != null)
            {
                detail.InitInfo(m_actor);
            }

            ObEquipmentDisplay builder = detailPanel.GetComponent<ObEquipmentDisplay>();
            // The tag found in InitDataInfo tells the equipment display which player to show.
            builder.playerTag = tag;
            builder.UpdateInfo();

            // The clip is restarted from time 0 at normal speed only when it is not already
            // playing, so repeated clicks do not stutter it.
            if (tmpAnimation != null && !tmpAnimation.IsPlaying("PcBattleHeroDetailsIn"))
            {
                tmpAnimation["PcBattleHeroDetailsIn"].time = 0;
                tmpAnimation["PcBattleHeroDetailsIn"].speed = 1;
                tmpAnimation.Play("PcBattleHeroDetailsIn");
            }
        }
        else
        {
            if (tmpAnimation!= null)
            {
                if (!tmpAnimation.IsPlaying("PcBattleHeroDetailsOut"))
                {
                    tmpAnimation["PcBattleHeroDetailsOut"].time = 0;
                    tmpAnimation["PcBattleHeroDetailsOut"].speed = 1;
                    tmpAnimation.Play("PcBattleHeroDetailsOut");
                }

                // Closing happens only when the panel has an Animation component; without one the
                // panel stays active.
                detailPanel.SetActive(false);
            }
        }
    }
    #region UI Events
    //技能显示部分相关
    private void skillShow()
    {
        // The icon arrives through a callback, possibly later; the texture is applied only if
        // skillSprite still exists at that point.
        HeroShowDataManager.Instance.GetHeroSkillIcon(m_actor.staticData.RoleID, (int)SkillType.eSkill_UltimateSkill, (tex) =>
            {
                if (skillSprite)
                    skillSprite.mainTexture = tex;
            });

        // OnNoitfyLevelChanged removes this listener itself once the skill level rises above zero.
        mCurSkillModel.level.AddListener(OnNoitfyLevelChanged);

        // Level 0 means the skill is not learned yet, so the icon is grayed and the cooldown
        // widget hidden.
        if (mCurSkillModel.level.Value < 1)
        {
            skillSprite.Gray = true;
            if (skillCDSlider != null)
            {
                skillCDSlider.gameObject.SetActive(false);
            }
        }

        // Reports cooldown changes for the ultimate skill to OnSkillCDTimeChange; RemoveListener
        // disposes it.
        mCachedSkillCDListener = new SkillCDListener(m_actor, mCurSkillModel, OnSkillCDTimeChange);
    }

    //回城技能
    private void transSkill()
    {
        // The return-skill listener is created only when its fill sprite exists; the sprite stays
        // hidden until the first cooldown callback.
        if (converyCDSlider != null)
        {
            converyCDSlider.gameObject.SetActive(false);
            mTransSkillCDListener = new SkillCDListener(m_actor, mtransSkillModel, OnTransSkillCDTimeChange);
        }
    }
    protected void OnDestroy()
    {
        // Must run before m_actor is cleared, because RemoveListener does nothing when m_actor is
        // null.
        RemoveListener();
        m_actor = null;
    }
    /// <summary>
    /// 增加监听
    /// </summary>
    private void AddListener()
    {
        if (m_actor != null)
        {
            // Both HP properties feed one handler that rereads both values itself, so its
            // arguments are not used.
            m_actor.DynamicData.AddDataChangeListener((int)DynamicPropertyType.eDynamicProperty_CurHPPercent, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)DynamicPropertyType.eDynamicProperty_MaxHPPercent, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)DynamicPropertyType.eDynamicProperty_Level, updateHeroLevel);
            // ChangeShowEvent and DeadEvent are level-wide, so every item receives every event and
            // filters by instance id or team inside its handler.
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ChangeShowEvent, SetCoolDown);
            //增加龙buf监听
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DeadEvent, BossDead);

            // Tracks death and revival so the low-HP flash is suppressed while the hero is dead.
            m_actor.Alive.AddListener(_OnMyHeroAliveState);
        }
    }

    void BossDead(object sender, EventArgs e)
    {
        // Runs for every death in the level; the dragon ids are chosen per player-number mode
        // before comparing against the dead actor's role id.
        var dead = e as DeadEventArgs;
        DynamicCharactor deadActor = DynamicCharactorMgr.GetInstance().FindCharactor(dead.iDeadActorID);
        if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_5V5)
        {
            dalongId = 47012;
            xiaolongId = 47013;
        }
        else
        {
            dalongId = 45002;
            xiaolongId = 45004;
        }
        // A buff plays only when the killing team equals this hero's team and the hero is alive at
        // that moment.
        if (deadActor.staticData.RoleID == dalongId)
        {//大龙死
            //策划要求只有显示龙的队伍中英雄需要显示
            if (dead.iAttackerTeam == m_actor.TeamID)
            {
                if (m_actor.Alive.Value)
                {
                    bigLongBuf.Play();
                }
            }
        }
        else if (deadActor.staticData.RoleID == xiaolongId)
        {//小龙死
            if (dead.iAttackerTeam == m_actor.TeamID)
            {
                if (m_actor.Alive.Value)
                {
                    smallLongBuf.Play();
                }
            }
        }
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    private void RemoveListener()
    {
        // Every unsubscribe, including disposal of both skill cooldown listeners, depends on the
        // actor and its DynamicData still existing.
        if (m_actor != null && m_actor.DynamicData != null)
        {
            m_actor.DynamicData.RemoveDataChangeListener((int)DynamicPropertyType.eDynamicProperty_CurHPPercent, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)DynamicPropertyType.eDynamicProperty_MaxHPPercent, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)DynamicPropertyType.eDynamicProperty_Level, updateHeroLevel);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ChangeShowEvent, SetCoolDown);
            if(mCachedSkillCDListener != null)
            {
                mCachedSkillCDListener.Dispose();
            }
            if (mTransSkillCDListener != null)
                mTransSkillCDListener.Dispose();
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.DeadEvent, BossDead);

            m_actor.Alive.RemoveListener(_OnMyHeroAliveState);
        }
    }

    #region 血量值监听
    /// <summary>
    /// Computes HP as a fraction and shows the red low-HP flash below 15%; both values are read
    /// fresh because either property change calls here.
    /// </summary>
    private void updateBlood(int cur, int last)
    {
        if (m_actor == null || m_actor.DynamicData == null)
        {
            return;
        }
        int cur_blood;
        if (!m_actor.DynamicData.GetValue((int)DynamicPropertyType.eDynamicProperty_CurHPPercent, out cur_blood))
        {
            return;
        }
        int max_blood;
        if (!m_actor.DynamicData.GetValue((int)DynamicPropertyType.eDynamicProperty_MaxHPPercent, out max_blood))
        {
            return;
        }
        // A non-positive max hides the flash and becomes 1 to avoid dividing by zero.
        if (max_blood <= 0)
        {
            HideHrutFlash();
            max_blood = 1;
        }
        // Example: cur 10, max 100 gives 0.1, so the flash shows unless the relive countdown is
        // on; 15 of 100 gives exactly 0.15 and hides it; 0 HP also hides it.
        float perblood = (1f * cur_blood) / max_blood;
        if (perblood < 0.15f && perblood > 0
            && !bShowMyHeroReliveCD)//UXUI需求，复活倒计时时不显示血量红色渐变
        {
            ShowHrutFlash();
        }
        else
        {
            HideHrutFlash();
        }
    }

    #endregion

    private void _OnMyHeroAliveState(bool cur, bool last)
    {
        // While the hero is dead this flag is true, and updateBlood keeps the flash hidden until
        // revival.
        bShowMyHeroReliveCD = !cur;

        if (bShowMyHeroReliveCD)
        {
            HideHrutFlash();
        }
    }

    #region 英雄经验、等级监听
    //英雄等级
    private void updateHeroLevel(int curValue, int lastValue)
    {
        if (EXPNum != null)
        {
            // The label shows the new level, then the EXP logic reruns with the current EXP as
            // both arguments.
            EXPNum.text = string.Concat(string.Empty, curValue);
            int cur_exp = 0;
            if(m_actor.DynamicData.GetValue((int)DynamicPropertyType.eDynamicProperty_EXP, out cur_exp))
            {
                updateHeroExp(cur_exp, cur_exp);
            }
        }
    }

    //英雄经验
    private void updateHeroExp(int curValue, int lastValue)
    {
        // Needs the current level to look up level data, first by the actor's weapon and then by
        // the hero-level weapon id, returning early if neither lookup succeeds.
        int level = 0;
        if (!m_actor.DynamicData.GetValue((int)DynamicPropertyType.eDynamicProperty_Level, out level))
        {
            Debug.LogError("Can not get hero level. ");
            return;
        }

        var curData = new evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData();
        if (!TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, level, ref curData))
        {
            if (m_actor.staticData == null || !TSingleton<ActorLevelDataManager>.GetInstance().GetData(WeaponHelper.GetHeroLevelWeaponID(m_actor.staticData.RoleID), level, ref curData))
            {
                return;
            }
        }

        int expForCurLevel = 0;
        // For level 2 and above, expForCurLevel takes the EXP value from the previous level's
        // data; at level 1 it stays 0.
        if (level > 1)
        {
            var levelData = new evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData();
            if (TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, level - 1, ref levelData))
            {
                expForCurLevel = levelData.EXP;
            }
        }
    }

    //技能CD时间态监听  75
    protected virtual void OnTransSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        if (converyCDSlider != null)
        {
            converyCDSlider.gameObject.SetActive(true);
        }
        // Fill is the remaining fraction of the return-skill cooldown, e.g. 30 of 60 seconds gives
        // 0.5.
        converyCDSlider.fillAmount = curCDTime / totalCDTime;
    }

    //技能等级态监听76
    void OnNoitfyLevelChanged(int cur, int last)
    {
        // Once the skill is learned the icon is un-grayed and this listener removes itself, so
        // later level changes no longer touch the icon.
        if (cur > 0)
        {
            //开放技能
            skillSprite.Gray = false;
            skillCDSlider.gameObject.SetActive(false);
            mCurSkillModel.level.RemoveListener(OnNoitfyLevelChanged);
        }
        else
        {
            skillSprite.Gray = true;
        }
    }
        //技能CD时间态监听
    protected virtual void OnSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel == null)
        {
            return;
        }
        // While cooling down and not cancelable, the slider is shown and the icon grayed; Power
        // and MaxPower are written only when they differ. With a positive cooldown and IsCanCancel
        // true, neither branch runs.
        if (curCDTime > 0 && !mCurSkillModel.IsCanCancel.Value)
        {
            if (!skillCDSlider.gameObject.activeSelf)
            {
                skillCDSlider.gameObject.SetActive(true);
                if (skillSprite != null)
                {
                    skillSprite.Gray = true;
                }
            }
            if (curCDTime != skillCDSlider.Power)
            {
                skillCDSlider.Power = curCDTime;
            }
            if (totalCDTime != skillCDSlider.MaxPower)
            {
                skillCDSlider.MaxPower = totalCDTime;
            }
        }
        else if (curCDTime <= 0)
        {
            // At zero cooldown the slider hides and the icon is restored, including when the skill
            // is cancelable even if the slider was already hidden.
            if (skillCDSlider.gameObject.activeSelf || mCurSkillModel.IsCanCancel.Value)
            {
                skillCDSlider.gameObject.SetActive(false);
                if (skillSprite != null)
                {
                    skillSprite.Gray = false;
                }
            }
        }
    }
    //显示闪现的CD
    private void SetCoolDown(object sender = null, EventArgs param = null)
    {
        // Events with a sender are ignored; AddItem raises ChangeShowEvent with mFlashCDParam as
        // sender, so only sender-less raises start a countdown.
        if (sender != null)
        {
            return;
        }

        var e = param as FlashRevArgs;
        // Only a flash event for this item's own hero starts its countdown.
        if (e != null && m_actor != null && e.intanceid == m_actor.InstanceID)
        {
            hasPlay = false;

            // The cooldown length depends on the map mode.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_Conveying5V5)
            {
                cdtime = TSingleton<LevelInfoManager>.GetInstance().Flash5V5CD;
            }
            else
            {
                cdtime = TSingleton<LevelInfoManager>.GetInstance().FlashCD;
            }
            cdMaxTime = cdtime;
        }
    }
    private void ShowHrutFlash()
    {
        if (!hurtFlash.activeSelf)
        {
            hurtFlash.SetActive(true);
        }

        // Restarts the hurt clip only when it is not already playing, so repeated HP updates do
        // not reset it mid-play.
        if (hurtAnimation != null && !hurtAnimation.IsPlaying("BattleheroHurtAnim"))
        {
            hurtAnimation["BattleheroHurtAnim"].time = 0;
            hurtAnimation["BattleheroHurtAnim"].speed = 1;
            hurtAnimation.Play("BattleheroHurtAnim");
        }
    }

    private void HideHrutFlash()
    {
        // Both deactivating the object and stopping the clip are needed so the next ShowHrutFlash
        // starts the clip from the beginning.
        if (hurtFlash.activeSelf)
        {
            hurtFlash.SetActive(false);
        }
        if (hurtAnimation != null)
        {
            hurtAnimation.Stop();
        }
    }
    #endregion

    //Update闪现的CD
    void Update()
    {
        if (!hasPlay)
        {
            // Example: cdMaxTime 120 and 30 seconds elapsed leave cdtime 90, so the slider shows
            // 0.75; the countdown ends on the first frame that reaches zero or below.
            cdtime -= Time.deltaTime;
            if (flashCDSlider != null)
                flashCDSlider.value = cdtime / cdMaxTime;
            mFlashCDParam.CDTime = cdtime;

            if (cdtime <= 0f)
            {
                hasPlay = true;
            }
                
        }

        // Clears this item's highlight each frame once the panel-wide flag is false.
        if (!PCBattleHeroPanel.bShowDetailPanel && mHighlight != null && mHighlight.IsSelected)
        {
            mHighlight.IsSelected = false;
        }
    }
    #endregion  
    
    //当前角色高亮
    public void ActiveItem()
    {
        if (mHighlight)
        {
            mHighlight.IsSelected = true;
        }

        // Sets the static flag shared by all items; Update clears highlights when it turns false.
        PCBattleHeroPanel.bShowDetailPanel = true;

        AddItem();
    }

    //加载英雄大头像
    private void AddItem()
    {
        // The portrait is placed under prefabRoot, so InitCommpent must have run first.
        var item = PlayerUIManager.UIManager.Instance.GetPanel<PCBattleActiveHero>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleHero"], prefabRoot.transform, true);
        item.InitInfo(m_actor, tag);

        var info = PlayerUIManager.UIManager.Instance.GetPanel<BattleOtherInfo>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleOther"], true);
        info.Hide();

        // Carries this hero's instance id, with the shared flash-cooldown object as sender.
        var arg = new FlashRevArgs();
        arg.intanceid = m_actor.InstanceID;
        cybeZo.TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ChangeShowEvent, mFlashCDParam, arg);
    }
}
