/*
 * Drives one hero card in the battle observer HUD: it binds to a live hero and mirrors its health,
 * resource, experience, skill cooldowns, revive countdown and flash cooldown onto NGUI widgets.
 * Awake copies widget references from an XDataBattleHeroItem on the same object. InitDataInfo then
 * finds the matching hero among the ten player tags and, on a match, calls InitCommpent, which
 * subscribes every data-change handler through AddListener. The skill cooldown listener is only
 * created when the level raises its StartBattle event. RemoveListener undoes the subscriptions on
 * destroy and before ResetActor rebinds to a replacement actor.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.LevelScript.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.Utility;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor;
using galvaTra.Charactor;
using cybeZo;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.ConcreteController.CameraController;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
public class BattleHeroItem : NGUIBasePanel {

    public UISlider heroCDSlider;
    public UISprite MpSprite;
    public UISprite HpSprite;
    public UITexture heroIcon;
    public GameObject chooseLight;
    public UILabel CDNumLabel;
    private UILabel playerName;
    private UISprite playerColorSprite;
    private UISlider flashCDSlider;
    private UISprite converyCDSlider;
    private UITexture skillSprite;
    private SliderControl skillCDSlider;
    private UISlider EXPSlider;
    private UILabel EXPNum;
    private GameObject hurtFlash;
    private GameObject objLargeSkill;
    /// <summary>
    /// Stays -1 until InitDataInfo finds a matching hero; ResetActor uses it to look the actor up
    /// again.
    /// </summary>
    private int m_InstanceID = -1;
    public DynamicCharactor m_actor;
    private int myMaxTime;
    private int myTime;
    /// <summary>
    /// True only while the hero is dead, as set by _OnMyHeroAliveState, so revive countdown updates
    /// are shown only then.
    /// </summary>
    private bool bShowMyHeroReliveCD;
    private int skillIndex;
    private selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel mCurSkillModel;
    /// <summary>
    /// Skill slot read for the main skill shown on the card; slot 4 is read separately for the
    /// transform skill.
    /// </summary>
    private int mSkillIndex = 2;
    /// <summary>
    /// 转换技能
    /// </summary>
    private selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel mtransSkillModel;
    /// <summary>
    /// 技能CD进度
    /// </summary>
    private SkillCDListener mCachedSkillCDListener;
    /// <summary>
    /// Drives the transform-skill fill on converyCDSlider; it is created only when that widget
    /// exists.
    /// </summary>
    private SkillCDListener mCachedTransSkillCDListener;
    /// <summary>
    /// Player tag found for this hero in InitDataInfo; it is passed on to the detail panel opened
    /// by AddItem.
    /// </summary>
    private PlayerTag tag;
    /// <summary>
    /// Remaining and full flash cooldown in seconds, set by SetCoolDown and counted down in Update.
    /// </summary>
    private float cdtime;
    private float cdMaxTime;
    /// <summary>
    /// True while no flash cooldown is running; SetCoolDown clears it and Update sets it again once
    /// cdtime reaches zero.
    /// </summary>
    private bool hasPlay = true;
    private GameObject prefabRoot;
    private GameObject go;
    /// <summary>
    /// Used both in the prefab load path and as the child name, so AddItem can find an instance it
    /// made earlier.
    /// </summary>
    private string components = "BattleActiveHero";
    private BattleActiveHero activeHero;
    private Animation hurtAnimation;
    private float lastBlood;
    private CommonHighLight mHighlight;
    /// <summary>
    /// Runs before InitDataInfo can bind a hero, so every widget reference is in place before any
    /// listener uses it.
    /// </summary>
    private void Awake()
    {
         
        XDataBattleHeroItem data = this.GetComponent<XDataBattleHeroItem>();
        if (data != null)
        {
            MpSprite = data.MpSprite;
            heroCDSlider = data.heroCDSlider;
            HpSprite = data.HpSprite;
            heroIcon = data.heroIcon;
            chooseLight = data.chooseLight;
            CDNumLabel = data.CDNumLabel;
             playerName = data.playerName ; 
             playerColorSprite =  data.playerColorSprite; 
             flashCDSlider = data.flashCDSlider  ;
             converyCDSlider = data.converyCDSlider  ;
             skillSprite = data.skillSprite; 
            // The skill cooldown widget needs a SliderControl for its Power and MaxPower values;
            // one is added when the prefab lacks it.
            if (data.skillCDSlider != null)
            {
                skillCDSlider = data.skillCDSlider.gameObject.GetComponent<SliderControl>();
                if (skillCDSlider == null)
                {
                    skillCDSlider = data.skillCDSlider.gameObject.AddComponent<SliderControl>();
                }
            }
            EXPSlider = data.EXPSlider; 
            EXPNum = data.EXPNum  ;
            hurtFlash = data.hurtFlash; 
            objLargeSkill = data.objLargeSkill ; 
        }
        // Runs whether or not the data component exists, so chooseLight must be assigned some
        // other way when it is missing.
        chooseLight.SetActive(false);
    }
    /// <summary>
    /// Sets the same values as the field initializers.
    /// </summary>
    public BattleHeroItem()
    {
        mSkillIndex = 2;
        hasPlay = true;
        components = "BattleActiveHero";
    }
    /// <summary>
    /// Binds the card to the hero whose role ID and team both match; when nothing matches, m_actor
    /// stays null and no widget or listener is set up.
    /// </summary>
    public void InitDataInfo(CombatCharInfo charInfo, int iteam)
    {
        if (charInfo.combatHero != null)
        {
            evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData data = null;
            data = DynamicCharactorDataMgr.GetInstance().GetData(charInfo.combatHero.hero_id);
            // Scans player tags 0 through 9 and keeps the first hero found. For example, with
            // hero_id 7 and iteam 2, a hero whose RoleID is 7 but whose TeamID is 1 is skipped.
            for (int i = 0; i < 10; i++)
            {
                PlayerTag tag = (PlayerTag)i;
                DynamicCharactor dc = DynamicCharactorMgr.GetInstance().FindCharactor(LevelInfoManager.GetInstance().GetPlayerInstanceIDByTag(tag));
                if (dc != null && charInfo.combatHero.hero_id == dc.staticData.RoleID && iteam == dc.TeamID)
                {
                    m_actor = dc;
                    m_InstanceID = m_actor.InstanceID;
                    this.tag = tag;
                    break;
                }
            }
            // Both the static role data and a live actor are needed; InitCommpent reads m_actor
            // without a null check of its own.
            if (data != null && m_actor != null)
            {
                InitCommpent();
                // The head texture arrives through a callback, so heroIcon is checked again when
                // the texture comes in.
                selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroHeadTexture2(data.RoleID, (Texture2D tex) => 
                {
                    if (heroIcon != null)
                    {
                        heroIcon.mainTexture = tex;
                    }
                    return;
                });
                if (playerName)
                {
                    this.playerName.text = charInfo.charName;
                }

                // Team 1 and team 2 each get a fixed tint on the colour strip; any other team
                // keeps the prefab's colour.
                if (m_actor.TeamID == 1)
                {
                    playerColorSprite.color = new Color(0.06274510f, 0.1647059f, 0.3215686f);
                }

                if (m_actor.TeamID == 2)
                {
                    playerColorSprite.color = new Color(0.3215686f, 0.06274510f, 0.06274510f);
                }
            }
        }
    }
    /// <summary>
    /// Called only from InitDataInfo once m_actor is set. It hides the skill cooldown widget until
    /// cooldown data arrives, then starts the transform-skill listener and subscribes to data
    /// changes.
    /// </summary>
    private void InitCommpent()
    {
        mHighlight = this.GetComponent<CommonHighLight>();
        if (hurtFlash != null)
        {
            hurtAnimation = hurtFlash.GetComponent<Animation>();
        }
        if (m_actor != null)
        {
            // If either slot is empty the model stays null; OnSkillCDTimeChange checks for null,
            // but skillShow does not.
            mCurSkillModel = m_actor.GetSkillModelByIndex(mSkillIndex);
            mtransSkillModel = m_actor.GetSkillModelByIndex(4);
        }
        if (skillCDSlider != null)
        {
            skillCDSlider.gameObject.SetActive(false);
        }
        transSkill();
        AddListener();
        // Sets the starting fill for each resource type: rage and energy start empty and mana
        // starts full. _OnMyHeroAliveState repeats this on revive.
        if (MpSprite != null)
        {
            if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_RAGE)
            {
                MpSprite.color = new Color(0.996078431372549f, 2.121568627450980f, 0.156862745098039f);
                MpSprite.fillAmount = 0;
            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_MP)
            {
                MpSprite.color = new Color(0f, 0.243137254901961f, 0.996078431372549f);
                MpSprite.fillAmount = 1;
            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_ENERGY)
            {
                MpSprite.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Subscribed in AddListener; each StartBattle event rebuilds the main skill cooldown display.
    /// </summary>
    void _OnBattleStart(object sender, System.EventArgs e)
    {
        skillShow();
    }
    /// <summary>
    /// Hides the large-skill overlay and the cooldown widget until the skill is learned.
    /// OnNoitfyLevelChanged then takes over the overlay.
    /// </summary>
    private void skillShow()
    {
        if (objLargeSkill)
        {
            objLargeSkill.SetActive(false);
        }
        // OnNoitfyLevelChanged removes this listener once the level rises above zero.
        mCurSkillModel.level.AddListener(OnNoitfyLevelChanged);
        if (mCurSkillModel.level.Value < 1)
        {
            if (skillCDSlider != null)
            {
                skillCDSlider.gameObject.SetActive(false);
            }
            if (objLargeSkill)
            {
                objLargeSkill.SetActive(false);
            }
        }

        // This is created at battle start rather than in InitCommpent, and it replaces the
        // listener from any earlier battle start.
        if (mCachedSkillCDListener != null)
        {
            mCachedSkillCDListener.Dispose();
        }
        mCachedSkillCDListener = new SkillCDListener(m_actor, mCurSkillModel, OnSkillCDTimeChange);
    }
    /// <summary>
    /// Only binds when the transform-skill widget exists; the widget starts hidden and is shown by
    /// the first cooldown update.
    /// </summary>
    void transSkill()
    {
        if (converyCDSlider != null)
        {
            converyCDSlider.gameObject.SetActive(false);
            if (mCachedTransSkillCDListener != null)
            {
                mCachedTransSkillCDListener.Dispose();
            }
            mCachedTransSkillCDListener = new SkillCDListener(m_actor, mtransSkillModel, OnTransSkillCDTimeChange);
        }
    }

    /// <summary>
    /// Listeners are removed while m_actor is still set, because RemoveListener needs it to find
    /// the subscriptions.
    /// </summary>
    protected override void OnDestroy()
    {
        RemoveListener();
        m_actor = null;
        base.OnDestroy();
    }
    /// <summary>
    /// Each subscription here has a matching removal in RemoveListener, chosen by the same
    /// ConsumeType branch, so both methods must be changed together.
    /// </summary>
    void AddListener()
    {
        if (m_actor != null)
        {
            // Current and limit keys call the same handler, so a change to either one recomputes
            // the full ratio.
            m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, updateBlood);

            // Only rage and mana heroes get a bar listener; energy heroes keep the fill set in
            // InitCommpent.
            if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_RAGE)
            {
                m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_XP, updateXP);
                m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_XP_LIMIT, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_MP)
            {
                m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_MP, updateMagic);
                m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_MP_LIMIT, updateMagic);
            }

            m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_EXP, updateHeroExp);
            m_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, updateHeroLevel);
            

            // Revive countdown ticks and alive/dead changes drive the revive overlay and the bar
            // resets.
            m_actor.ReliveCD.AddListener(_ShowMyReliveCD);
            m_actor.Alive.AddListener(_OnMyHeroAliveState);

            // These are level-wide events, not tied to this actor; SetCoolDown filters by instance
            // ID itself.
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.RemoteFlash, SetCoolDown);
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.StartBattle, _OnBattleStart);
            

        }
    }
    /// <summary>
    /// Does nothing when the actor or its dynamic data is null, so in that case the skill cooldown
    /// listeners are left in place as well.
    /// </summary>
    void RemoveListener()
    {
        if (m_actor != null && m_actor.DynamicData != null)
        {
            m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, updateBlood);
            
            if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_RAGE)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_XP, updateXP);
                m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_XP_LIMIT, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_MP)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_MP, updateMagic);
                m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_MP_LIMIT, updateMagic);
            }

            m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_EXP, updateHeroExp);
            m_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, updateHeroLevel);
            

            m_actor.ReliveCD.RemoveListener(_ShowMyReliveCD);
            m_actor.Alive.RemoveListener(_OnMyHeroAliveState);

            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.RemoteFlash, SetCoolDown);
            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.StartBattle, _OnBattleStart);

            // The skill and transform-skill cooldown listeners are held separately, so both are
            // disposed here.
            if (mCachedSkillCDListener != null)
            {
                mCachedSkillCDListener.Dispose();
                mCachedSkillCDListener = null;
            }
            if (mCachedTransSkillCDListener != null)
            {
                mCachedTransSkillCDListener.Dispose();
                mCachedTransSkillCDListener = null;
            }
        }
    }

    /// <summary>
    /// Ignores its arguments and reads both current and maximum HP, since it is called for changes
    /// to either key.
    /// </summary>
    void updateBlood(int cur, int last)
    {
        if (m_actor == null || m_actor.DynamicData == null) return;
        int blood; 
        if (!m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP, out blood))
        {
            return;
        }

        int maxBlood;
        if (!m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, out maxBlood))
        {
            return;
        }

        // A non-positive limit is treated as 1 so the division is defined; the hurt flash is
        // hidden first.
        if (maxBlood <= 0)
        {
            HideHrutFlash();
            maxBlood = 1;
        }
        // The hurt flash shows only below 15% and above zero. For example, 120/1000 gives 0.12 and
        // flashes, while 0/1000 hides it because the hero is dead.
        HpSprite.fillAmount = 1.0f * blood / maxBlood;
        if (HpSprite.fillAmount < 0.15f && HpSprite.fillAmount > 0)
        {
            ShowHrutFlash();
        }
        else
        {
            HideHrutFlash();
        }
    }
    /// <summary>
    /// Called for changes to current MP or to the MP limit; it recomputes the ratio from both
    /// stored values.
    /// </summary>
    void updateMagic(int cur, int last)
    {
        if (MpSprite == null) return;
        int mp;
        if (!m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_MP, out mp))
        {
            return;
        }

        int maxMp;
        if (!m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_MP_LIMIT, out maxMp))
        {
            return;
        }

        // Only a negative limit is replaced with 1. For example, 250 MP of 500 gives a fill of
        // 0.5.
        if (maxMp < 0)
        {
            maxMp = 1;
        }
        MpSprite.fillAmount = 1.0f * mp / maxMp;
    }
    /// <summary>
    /// Same calculation as updateMagic, but for rage (XP) heroes, which share MpSprite as their
    /// bar.
    /// </summary>
    void updateXP(int cur, int last)
    {
        if (MpSprite == null) return;
        int XP;
        if (!m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_XP, out XP))//取得怒气  
        {
            return;
        }

        int maxXP;
        if (!m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_XP_LIMIT, out maxXP))
        {
            return;
        }

        if (maxXP < 0)
        {
            maxXP = 1;
        }

        MpSprite.fillAmount = 1.0f * XP / maxXP;
    }

    /// <summary>
    /// Shows the new level number, then redraws the experience bar, because the level bounds the
    /// bar uses have changed.
    /// </summary>
    void updateHeroLevel(int curValue, int lastValue)
    {
        if (EXPNum != null)
        {
            EXPNum.text = "" + curValue;

            // Passes the current EXP as both values; updateHeroExp only uses the first one.
            int curHeroExp = 0;
            if (m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_EXP, out curHeroExp)) updateHeroExp(curHeroExp, curHeroExp);
        }
    }

    /// <summary>
    /// Fills the bar with progress inside the current level. The current level's record gives the
    /// upper EXP bound and the previous level's record gives the lower bound.
    /// </summary>
    void updateHeroExp(int curValue, int lastValue)
    {
        if (EXPSlider == null) return;

        int curHeroLevel = 0;
        if (!m_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, out curHeroLevel))
        {
            Debug.LogError("Can not get hero level. ");
            return;
        }

        evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData nextLevelData = null;
            
        // Tries the actor's own level table first, then the table found from the role's hero-level
        // weapon ID; it gives up only when both lookups fail.
        if (!TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, curHeroLevel, ref nextLevelData)
            && m_actor.staticData != null 
            && !TSingleton<ActorLevelDataManager>.GetInstance().GetData(WeaponHelper.GetHeroLevelWeaponID(m_actor.staticData.RoleID), curHeroLevel, ref nextLevelData))
        {
            return;
        }
        // At level 1 there is no previous record, so the lower bound stays 0.
        int prevExp = 0;
        if (curHeroLevel > 1)
        {
            evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData prevlevelData = null;

            if (TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, curHeroLevel - 1, ref prevlevelData)
                || (m_actor.staticData != null
                && TSingleton<ActorLevelDataManager>.GetInstance().GetData(WeaponHelper.GetHeroLevelWeaponID(m_actor.staticData.RoleID), curHeroLevel - 1, ref prevlevelData)))
            {
                prevExp = prevlevelData.EXP;
            }
        }
        // Example: prevExp 300, bound 700, current 500 gives (500-300)/(700-300) = 0.5. When the
        // bound is not positive, the bar keeps its old value.
        if (nextLevelData.EXP > 0)
            EXPSlider.value = 1.0f * (curValue - prevExp) / (nextLevelData.EXP-prevExp);
    }


    /// <summary>
    /// Shows the transform-skill widget on every update and fills it with the remaining share; 3 of
    /// 10 seconds gives 0.3.
    /// </summary>
    protected virtual void OnTransSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        if (converyCDSlider != null)
        {
            converyCDSlider.gameObject.SetActive(true);
        }
        converyCDSlider.fillAmount = curCDTime/totalCDTime;
    }
    /// <summary>
    /// Listens to the main skill's level.
    /// </summary>
    private void OnNoitfyLevelChanged(int cur, int last)
    {
        // Once the skill is learned, the overlay and cooldown widget are hidden and this handler
        // unsubscribes itself, so later level changes are ignored. While the level is 0, the
        // overlay stays shown.
        if (cur > 0)
        {
            if (skillCDSlider != null)
            {
                skillCDSlider.gameObject.SetActive(false);
            }
            if (objLargeSkill)
            {
                objLargeSkill.SetActive(false);
            }
            mCurSkillModel.level.RemoveListener(OnNoitfyLevelChanged);
        }
        else
        {
            if (objLargeSkill)
            {
                objLargeSkill.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 计算cd
    /// </summary>
    /// <param name="curCDTime"></param>
    /// <param name="totalCDTime"></param>
    protected virtual void OnSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        // Three cases: cooldown running and not cancellable shows the overlay and slider; cooldown
        // finished hides them; cooldown running while cancellable changes nothing.
        if (mCurSkillModel == null) return;

        // Power and MaxPower are written only when they differ from the slider's current values.
        if (curCDTime > 0 && !mCurSkillModel.IsCanCancel.Value)
        {
            if (objLargeSkill)
            {
                objLargeSkill.SetActive(true);
            }
            if (!skillCDSlider.gameObject.activeSelf)
            {
                skillCDSlider.gameObject.SetActive(true);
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
            // The slider is hidden when it is active or when the skill can be cancelled, so a
            // cancellable skill never leaves it showing.
            if (objLargeSkill)
            {
                objLargeSkill.SetActive(false);
            }
            if (skillCDSlider.gameObject.activeSelf || mCurSkillModel.IsCanCancel.Value)
            {
                skillCDSlider.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Called on each revive countdown tick; negative values are ignored.
    /// </summary>
    private void _ShowMyReliveCD(int iCur, int iLast)
    {
        // Only applies while the hero is dead. It writes the remaining seconds, sets the slider to
        // full and hides the hurt flash.
        if (iCur >= 0)
        {
            if (bShowMyHeroReliveCD)
            {
                if (CDNumLabel != null)
                {
                    CDNumLabel.text = iCur.ToString();
                }
                if (heroCDSlider != null)
                {
                    heroCDSlider.value = 1;
                }
                HideHrutFlash();
            }
        }
    }

    /// <summary>
    /// Receives the hero's alive state; bCur true means the hero is alive.
    /// </summary>
    private void _OnMyHeroAliveState(bool bCur, bool bLast)
    {
        // Turns revive countdown display on when the hero dies and off when it revives.
        bShowMyHeroReliveCD = !bCur;
        // On revive, the resource reset happens only inside the CDNumLabel check, so a card
        // without that label keeps its old bars.
        if (bCur)
        {
            if (CDNumLabel != null)
            {
                CDNumLabel.text = string.Empty;
                heroCDSlider.value = 0;
                if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_RAGE)
                {
                    MpSprite.fillAmount = 0;
                }
                else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_MP)
                {
                    MpSprite.fillAmount = 1;
                }
                else if (m_actor.staticData.ConsumeType == evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE.ACTOR_CONSUMETYPE_ENERGY)
                {
                    MpSprite.fillAmount = 0;
                }
            }
        }
        else
        {
            // On death both bars are set to empty at once, without waiting for data-change events.
            if (HpSprite != null)
            {
                HpSprite.fillAmount = 0;
            }
            if (MpSprite != null)
            {
                MpSprite.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Coroutine that lowers the revive slider smoothly between whole-second ticks, reading myTime
    /// and myMaxTime on each step.
    /// </summary>
    System.Collections.IEnumerator _ShowMyReliveCDUI(float value, int index)
    {
        float _f = 1;
        while (myTime >= 0)
        {
            // Caps the fill at the share of time still left. For example, myTime 4 of myMaxTime 10
            // caps it at 0.5; below the cap it drops by deltaTime/value on each step.
            float _checkValue = (myTime + 1) * 1.0f / myMaxTime;
            if (_f > _checkValue)
            {
                _f = _checkValue;
            }
            else
            {
                _f -= Time.deltaTime / value;
            }

            // The coroutine ends as soon as the slider reaches exactly 0.
            yield return new WaitForSeconds(Time.deltaTime);
            if (heroCDSlider != null)
            {
                heroCDSlider.value = _f;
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
    /// Handles the level's RemoteFlash event. Only events whose instance ID matches this hero start
    /// the flash cooldown.
    /// </summary>
    private void SetCoolDown(object sender = null, System.EventArgs param = null)
    {
        FlashRevArgs args = param as FlashRevArgs;
        if (args != null && m_actor != null && args.intanceid == m_actor.InstanceID)
        {
            hasPlay = false;
            // The cooldown length depends on the map mode: the two clique-war modes share one
            // value, the two peak-battle modes each have their own, and every other mode uses the
            // default.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CliqueWar
                || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CliqueWar_Ranked)
            {
                cdtime = LevelInfoManager.GetInstance().Flash5V5CD;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.PeakBattle)
            {
                cdtime = LevelInfoManager.GetInstance().FlashDLD5V5CD;
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.PeakBattle_Ranked)
            {
                cdtime = LevelInfoManager.GetInstance().FlashRELAX5V5CD;
            }
            else
            {
                cdtime = LevelInfoManager.GetInstance().FlashCD;
            }
            // Storing the full length lets Update show a ratio. For example, cdtime 30 after 15
            // seconds fills the slider to 0.5.
            cdMaxTime = cdtime;
        }
    }
    /// <summary>
    /// Activates the flash object and restarts the hurt animation from time 0 only when it isn't
    /// already playing, so repeated low-HP updates don't restart it.
    /// </summary>
    private void ShowHrutFlash()
    {
        if(!hurtFlash.activeSelf)
        {
            hurtFlash.SetActive(true);
        }
        if (hurtAnimation != null&&!hurtAnimation.IsPlaying("BattleheroHurtAnim"))
        {
            hurtAnimation["BattleheroHurtAnim"].time = 0;
            hurtAnimation["BattleheroHurtAnim"].speed = 1.0f;
            hurtAnimation.Play("BattleheroHurtAnim");
        }
    }
    /// <summary>
    /// Turns the flash off and stops every animation on it; both calls are skipped when already in
    /// that state.
    /// </summary>
    private void HideHrutFlash()
    {
        if (hurtFlash.activeSelf)
        {
            hurtFlash.SetActive(false);
        }
        if (hurtAnimation != null)
        {
            hurtAnimation.Stop();
        }
    }
    /// <summary>
    /// Runs each frame: it counts down the flash cooldown while one is running, and drops the
    /// card's highlight while the observer camera is free.
    /// </summary>
    void Update()
    {
        // The last step can leave cdtime slightly negative; hasPlay then stops the countdown.
        if (!hasPlay)
        {
            cdtime -= Time.deltaTime;
            if(flashCDSlider!=null)
            {
                flashCDSlider.value = cdtime / cdMaxTime;
            }
            if(cdtime <= 0)
            {
                hasPlay = true;
            }
        }
        // mHighlight comes from InitCommpent, so this runs only after a hero has been bound.
        if (ObserverController.instance != null && ObserverController.instance.FreeCamera)
        {
            if (mHighlight.IsSelected)
            {
                mHighlight.IsSelected = false;
            }
        }
    }

    /// <summary>
    /// Rebinds to the actor now registered under the stored instance ID. Listeners are removed from
    /// the old actor first so it stops calling this card.
    /// </summary>
    public void ResetActor()
    {
        RemoveListener();
        // The lookup may return null, and in that case AddListener subscribes nothing.
        m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(m_InstanceID);
        AddListener();
        if (mHighlight.IsSelected)
        {
            OnClick();
        }
    }

    /// <summary>
    /// Changes only the selection highlight; the detail panel is opened on activation and left as
    /// it is on deactivation.
    /// </summary>
    public void ActiveItem(bool bActive)
    {
        mHighlight.IsSelected = bActive;
        
        if (bActive)
        {
            AddItem();
        }
    }


    /// <summary>
    /// Points the observer camera at this hero and turns off auto focus, so the camera stays on it.
    /// ResetActor calls it again to follow a selected hero after rebinding.
    /// </summary>
    private void OnClick()
    {
        if (ObserverController.instance != null)
        {
            ObserverController.instance.FocusTo(m_actor);
            ObserverController.instance.AutoFocus = false;
        }
    }

    /// <summary>
    /// Opens the shared detail panel under the nearest ObOperatePanel ancestor and fills it with
    /// this hero's data.
    /// </summary>
    private void AddItem()
    {
        string path = "UIPrefab/BattleView/Observer/" + components;
        var assetObj = FS.LoadUI(path, typeof(GameObject));
        GameObject prefab = assetObj as GameObject;
        if (prefab != null)
        {
            // The observer panel this card sits under (the battle view is the map scene's, not a root under the UI's anchor).
            prefabRoot = NGUITools.FindInParents<ObOperatePanel>(gameObject).gameObject;
            // The panel is created once, named after components, and reused by every card under
            // the same ObOperatePanel.
            if (prefabRoot.transform.FindChild(components) == null)
            {
                go = NGUITools.AddChild(prefabRoot, prefab);
                if (go != null)
                {
                    go.name = components;
                }
            }
            else
            {
                go = prefabRoot.transform.FindChild(components).gameObject;
            }
            // Each call re-activates the panel and points it at this card's actor and tag,
            // replacing whatever hero it showed before.
            go.SetActive(true);
            activeHero = go.GetComponent<BattleActiveHero>();
            activeHero.InitInfo(m_actor, tag);

        }
    }
}
