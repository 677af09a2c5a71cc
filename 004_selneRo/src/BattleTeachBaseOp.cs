/*
 * Runs a scripted single-player tutorial battle as a linear state machine over TeachStep. Init
 * builds the scene: the fire walls, the arrow and mark effects, the player's hero, a hidden enemy
 * hero and the skill buttons. InitBattleInfo subscribes to level, UI and bag events, and the step
 * sequence starts at Welcome once loading reports 100. Game events such as damage, deaths, skill
 * level and cooldown changes, bag changes, the shop closing and hero positions checked in Update
 * call _OnFinishStep. That method runs the finished step's handler in its completion branch, runs
 * the next step's handler in its entry branch, and then advances CurrentStep. Handlers tell the
 * two branches apart by comparing their argument with nextStep and CurrentStep, so the order of
 * those calls and the CurrentStep assignment matters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using selneRo.GameLogic.UILogic;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using evvaRa.Charactor;
using galvaTra.MemCache.GameObjectCachePool;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using static evvaRa.Charactor.CharactorDataDefine;

/// <summary>
/// <para> 功能:1.单机战斗 </para>
/// </summary>
public class BattleTeachBaseOp : BattleTeachSys
{
    /// <summary>
    /// Steps run in numeric order, because CurrentStep's setter always sets nextStep to the value
    /// one higher; inserting or renumbering a member changes which handler follows which.
    /// </summary>
    public enum TeachStep
    {
        None = 0, // None		
        Welcome = 1,  //欢迎页面
        HeroShow = 2, //英雄压缩
        AppearHero = HeroShow, // the stage the player's hero comes on screen
        GestureOp = 3, //手势控制
        HeroTipsShow = 4, //英雄tips
        OpenShop = 5, //点击商店
        ShowShop = 6, //商店列表
        BuyEquip = 7, //购买物品
        Move = 8, //移动
        MoveBase = 9, //移动到基地边
        AttackSoldier = 10, //开始攻击
        KillSoldier = 11, //杀死小兵
        LevelUpSkill1 = 12, //升级技能1
        UseSkill1 = 13, //使用技能1
        Skill1KillSoldier = 14, //使用技能两次杀死小兵
        LevelUpSkill2 = 15, //升级技能2
        UseSkill2 = 16, //使用技能2
        Skill2KillSoldier = 17, //使用技能3杀死小兵
        BuySecondEquip = 18, //购买物品
        LevelUpSecondSkill2 = 19, //第二次升级技能2
        MoveTower = 20,//移动到塔边
        KillSoldierAroundTower = 21, //杀死塔边小兵
        LevelUpSkill3 = 22, //升级技能3
        ShowSkill3 = 23, //使用技能3
        MoveBattle = 24,//移动到战场
        KillHero = 25,  //杀死英雄
        /// <summary>
        /// BattleIntro is never entered by _OnFinishStep. Finishing KillHero stops there, and
        /// SelectCurrentStep must be called to move on.
        /// </summary>
        BattleIntro = 26,
        StartBattle = 27,
        EnemyTowerWarn = 28,//难度敌方塔
        DestroyTower = 29, //摧毁攻击塔
        DestroyBase = 30, //摧毁水晶	
        /// <summary>
        /// Max (31) is one past DestroyBase. The CurrentStep setter skips the callback and leaves
        /// nextStep alone for it, and SelectStep caps its return value at it.
        /// </summary>
        Max = 31, // Max
    }
    /// <summary>
    /// The tutorial state this scripted battle runs under, in BattleTeachType's numbers.
    /// </summary>
    public enum TeachState
    {
        BATTLE = BattleTeachType.BaseCombat,
    }
    /// <summary>
    /// Values are audio ids handed to _PlayTeachAudio and the tips manager. Several members share a
    /// value: KillSoldierVoice and LevelUpSkill1Voice are both 5030, Skill2KillSoldierVoice and
    /// BuySecondEquipVoice are 5035, MoveTowerVoice and KillSoldierAroundTowerVoice are 5037, and
    /// KillHeroVoice and LookTowerVoice are 5041, so each pair plays the same clip.
    /// </summary>
    public enum TeachStepVoice
    {
        None = 0,  //无声音
        WelcomeVoice = 5021,
        HeroTipsShow = 5022, //英雄tips
        GestureOpVoice = 5023, //手势控制
        OpenShopVoice = 5024, //点击商店
        ShowShopVoice = 5025, //商店列表
        BuyEquipVoice = 5026, //购买物品
        MoveVoice = 5027, //移动
        MoveBaseVoice = 5028,//移动到基地边
        AttackSoldierVoice = 5029, //开始攻击
        KillSoldierVoice = 5030, //杀死小兵
        LevelUpSkill1Voice = 5030, //升级技能1
        UseSkill1Voice = 5031, //使用技能1
        Skill1KillSoldierVoice = 5032, //使用技能两次杀死小兵
        LevelUpSkill2Voice = 5033, //升级技能2
        UseSkill2Voice = 5034, //使用技能2
        Skill2KillSoldierVoice = 5035, //使用技能3杀死小兵
        BuySecondEquipVoice = 5035, //购买物品
        LevelUpSecondSkill2Voice = 5036, //第二次升级技能2
        MoveTowerVoice = 5037, //移动到塔边
        KillSoldierAroundTowerVoice = 5037, //杀死塔边小兵
        LevelUpSkill3Voice = 5038, //升级技能3
        ShowSkill3Voice = 5039, //使用技能3
        MoveBattleVoice = 5040,//移动到战场
        KillHeroVoice = 5041,  //杀死英雄
        LookTowerVoice = 5041,  ///查看我方闪金塔
        LookBaseVoice = 5042,  ///查看我方水晶塔
        StartBattleVoice = 5043,  ///开始与AI战斗
        EnemyTowerWarnVoice = 5044,  ///警告敌方塔
        DestroyTowerVoice = 5045,//摧毁攻击塔
        DestroyBaseVoice = 5046, //摧毁水晶		
        Max = 5047, // Max
    }

    /// <summary>
    /// Step number reported when the whole battle is done. Per-step reports use 100 plus the
    /// TeachStep value, so they run from 101 to 130 and stay below it; _ReturnHall also raises
    /// NewComerSystem.CurStep to this value.
    /// </summary>
    public const int MAX_TEACH_STEP = 200;
    #region Common
    private const int SOLDIER_ROLE_ID = 31001;  //小兵RoleID
    private const int DLJ_ITEM_ID = 112001;  //电池块ItemID
    private const float BASE_RADIUS = 1.0f; //水晶碰撞半径
    private const float TOWER_RADIUS = 1.0f; //高级塔碰撞半径
    private const float BATTLE_RADIUS = 1.0f; //英雄碰撞半径
    private const float WALL_RADIUS = 1.0f;  //墙碰撞半径
    private const float CAMERA_ENTER_TIME = 8.5f; //镜头进入的时间
    private const int HERO_ID = 224;
    private const int ENEMY_HERO_ID = 420;
    // 小兵信息
    private const int SOLDIER_BLOOD = 50;

    //技能信息
    private string mArrowPrefabPath = "Effect/Common/newplayer_arrow";
    private string MarkPrefabPath = "Effect/Common/newplayer_arrow2";
    private Vector3 mArrowPosition = new Vector3(0.0f, 1.0f, 0.0f);
    private Vector3 mMarkPosition = new Vector3(0.0f, 0.0f, 0.0f);
    private string SkillEffectPath = "Effect/SkillSelectEffect/skillplane_teach";
    private string skillEffectAnimName = "skillplane_teach";
    private Vector3 skillEffectPosition = new Vector3(0, 0.6f, 0f);

    /// <summary>
    /// Holds the last BvSkillLevelUp found under the UI root by OnNotifyStartCreate;
    /// SetLevelUpButtonState does nothing while it is null.
    /// </summary>
    private BvSkillLevelUp mBvSkillLevelUp;
    #endregion
    #region Tips
    /// <summary>
    /// Set false when TeachStepDestroyBase sends the final MAX_TEACH_STEP report, and set back to
    /// true when NotifyTeachStep sees a zero result for it.
    /// </summary>
    private bool bSendSucceed = true;

    /// <summary>
    /// Static, so subscribers persist across instances until RemoveBattleTeachCallback removes
    /// them; the CurrentStep setter invokes it with each new step below Max.
    /// </summary>
    private static UnityAction<TeachStep> TeachStepBack;
    #endregion
    #region Event Porcess
    #endregion
    #region Viri

    /// <summary>
    /// Instance id of the hero whose bag is watched. _OnBattleStart sets it, and _RemoveListener
    /// only unhooks the bag listener when it is above zero.
    /// </summary>
    private int iActiveHeroInstanceId = 0;
    /// <summary>
    /// Time.time when the current step began; _OnSendTeachStep turns the gap into CostTime and then
    /// resets it.
    /// </summary>
    private float fCurrentStepStartTime = 0;
    private int soldierCount = 0;

    private DynamicCharactor actor1 = null;
    private DynamicCharactor actor2 = null;
    private DynamicCharactor actor3 = null;
    private DynamicCharactor actor4 = null;
    private DynamicCharactor enemyHero = null;
    private DynamicCharactor mEnemyBaseActor = null;
    /// <summary>
    /// Instance ids looked up in DynamicCharactorMgr: the enemy base in _OnBattleStart, and the
    /// tower passed to ArriveTowerPos during EnemyTowerWarn.
    /// </summary>
    private int mEnemyBaseInstanceId = 4;
    private int EnemyTower1InstanceId = 2;

    /// <summary>
    /// _InitComponent finds these walls by child name under the Wall object. Move sets all three
    /// on, and MoveTower, MoveBattle and BattleIntro/StartBattle turn them off one at a time.
    /// </summary>
    private GameObject objBaseFireWall = null; //挡住基地门口那条路
    private GameObject objTowerFireWall = null; //挡住塔那边那条路
    private GameObject objBattleFireWall = null; //挡住战斗区域路
    private GameObject mArrowObject = null;
    private GameObject mMarkObject = null;
    private GameObject skillEffectObj = null;
    /// <summary>
    /// Scene object found by path in _InitComponent; it is hidden once an enemy building dies.
    /// </summary>
    private GameObject objTowerWranCircle = null;
    private Animation skillEffectAnim = null;
    private Animation CameraAnima = null;
    private BindController mBindController = null;

    private AnimatedCallback mAnimatedCallback = null;

    private Transform mTransActiveHero = null;
    /// <summary>
    /// mHeroInitPosition is the hero's spawn spot: Move finishes once the hero is 0.5 or more from
    /// it, and spawned soldiers turn to face it. _InitBulidData fills the base and tower fields at
    /// HeroTipsShow, so they read zero before that step; mBattleTagPosition is fixed.
    /// </summary>
    private Vector3 mHeroInitPosition = Vector3.zero;
    private Vector3 mBasePosition = Vector3.zero;
    private Vector3 mTowerPosition = Vector3.zero;
    private Vector3 mBaseTagPosition = Vector3.zero;
    private Vector3 mTowerTagPosition = Vector3.zero;
    private Vector3 mBattleTagPosition = new Vector3(-10, 0.0f, -4);

    PlayerBag mHeroBag = null;

    /// <summary>
    /// currentStep is the step in progress, and nextStep is always currentStep + 1 after any
    /// assignment through CurrentStep below Max. achieveStep is the last step finished, and stays
    /// None until a step completes.
    /// </summary>
    private TeachStep currentStep = TeachStep.None;
    private TeachStep nextStep = TeachStep.None;
    private TeachStep achieveStep = TeachStep.None;
    private float currStepTime = 0;

    private DynamicCharactor mMyActor = null;
    /// <summary>
    /// _InitCharactorData reuses this field for all three skills, so afterwards it holds the
    /// index-2 model. That is the only model _RemoveListener unhooks cooldown listeners from.
    /// </summary>
    private HeroSkillModel mSkillModel = null;

    /// <summary>
    /// Scratch list that _InitCharactorData, _InitBulidData and SetPauseState refill from
    /// DynamicCharactorMgr.
    /// </summary>
    private List<DynamicCharactor> mListActor = new List<DynamicCharactor>();

    /// <summary>
    /// Payload for REMOTE_TEACH_PARAM. It is reused for every report, and AgainSendTeachStep
    /// resends it unchanged.
    /// </summary>
    private TeachParam mTeachInfo = new TeachParam();
    #endregion
    #region Public
    /// <summary>
    /// 现在步骤。
    /// </summary>
    public TeachStep CurrentStep
    {
        get { return currentStep; }
        // Every assignment, even of the same value, reruns the callback and recomputes nextStep.
        // For Max the value is stored, but no callback runs and nextStep keeps its old value; for
        // DestroyBase (30), nextStep becomes Max.
        private set
        {
            currentStep = value;
            if (currentStep < TeachStep.Max)
            {
                if (TeachStepBack != null)
                {
                    TeachStepBack(currentStep);
                }
                nextStep = currentStep + 1;
            }

        }
    }

    /// <summary>
    /// 析构。
    /// </summary>
    public override void Dispose()
    {
        // Only unhooks listeners; scene objects and spawned actors are left in place.
        _RemoveListener();
    }

    /// <summary>
    /// Adding the same callback twice makes it run twice per step.
    /// </summary>
    public static void AddBattleTeachCallback(UnityAction<TeachStep> callback)
    {
        if (TeachStepBack == null)
        {
            TeachStepBack = callback;
        }
        else
        {
            TeachStepBack += callback;
        }
    }

    /// <summary>
    /// Removes one registration of the callback; a callback that was never added leaves the
    /// delegate unchanged.
    /// </summary>
    public static void RemoveBattleTeachCallback(UnityAction<TeachStep> callback)
    {
        if (TeachStepBack != null)
        {
            TeachStepBack -= callback;
        }
    }

    public override void SetFinishStep()
    {
        // Finishes whatever step is current, running the same completion and entry handlers an
        // in-game event would.
        _OnFinishStep(CurrentStep);
    }

    public override void SelectCurrentStep(int Step)
    {

        // Resumes from an outside step number. TeachStepBattleIntro runs its entry branch only
        // when Step equals nextStep, which holds after KillHero finishes (nextStep is then
        // BattleIntro). CurrentStep becomes nextStep regardless of Step. Example: after KillHero,
        // Step 26 turns the battle wall off, hides and recycles the enemy hero, and CurrentStep
        // becomes BattleIntro with nextStep StartBattle.
        base.SelectCurrentStep(Step);
        TeachStepBattleIntro((TeachStep)Step);
        CurrentStep = nextStep;
    }

    public override void AutoSetFinishStep()
    {
        // Only the shop and purchase steps finish here; any other step is left alone.
        if (CurrentStep == TeachStep.OpenShop || CurrentStep == TeachStep.BuyEquip || CurrentStep == TeachStep.BuySecondEquip)
        {
            _OnFinishStep(CurrentStep);
        }
    }
    /// <summary>
    /// 初始化方法。
    /// </summary>
    public override void InitBattleInfo()
    {
        // Must run before Init, so that the m_BattleStarted change in OnNotifyStartCreate reaches
        // _OnBattleStart. It must also run before loading reports 100, so that _InitTeachState
        // gets called.
        _InitListener();
    }

    public override void Init()
    {
        // Order matters: _InitComponent finds the walls that InitWallCollider uses, and
        // OnNotifyStartCreate creates the hero before the teaching state starts.
        _InitComponent();

        OnNotifyStartCreate();

        Debug.Log("InitChanged.....");

        //获取庭院墙壁
        InitWallCollider();
    }

    public override void Update()
    {
        // Runs every frame. CheckMoveState handles the movement steps, and during EnemyTowerWarn
        // an ArriveTowerPos check against tower id 2 with 8 finishes that step.
        CheckMoveState();
        if (CurrentStep == TeachStep.EnemyTowerWarn)
        {
            if (ArriveTowerPos(EnemyTower1InstanceId, 8))
            {
                _OnFinishStep(TeachStep.EnemyTowerWarn);
            }
        }
    }

    public override int GetCurrentStep()
    {
        return (int)CurrentStep;
    }

    void _InitComponent()
    {
        // Slot 0 of the selected heroes becomes HERO_ID before the hero is created.
        UserData.GetInstance().selectedheroList[0] = HERO_ID;
        // Both callbacks below share this list. Each adds its texture if it loaded and rebuilds
        // the atlas from everything collected so far, so whichever callback runs second builds the
        // atlas with both heads.
        List<Texture2D> heroHeadIcon = new List<Texture2D>();
        int headIdx = int.Parse("211" + "00");
        HeroPictureManager.Instance.GetHeroSkinHead(headIdx, (Texture2D tex) =>
        {
            if (tex != null)
            {
                heroHeadIcon.Add(tex);
            }
            TSingleton<DynamicAtlas>.GetInstance().CreateOrUpdateAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"], heroHeadIcon.ToArray());
        });
        int enemyHeading = int.Parse("42000");//ENEMY_HERO_ID+将皮肤改为0
        HeroPictureManager.Instance.GetHeroSkinHead(enemyHeading, (Texture2D tex) =>
        {
            if (tex != null)
            {
                heroHeadIcon.Add(tex);
            }
            TSingleton<DynamicAtlas>.GetInstance().CreateOrUpdateAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"], heroHeadIcon.ToArray());
        });
        GameObject animeRoot = GameObject.Find("Animation");
        // heroID on the BattleTeachSys singleton is set to 211, the same value passed as the last
        // argument of _CreateHero for the player hero.
        TSingleton<BattleTeachSys>.GetInstance().heroID = 211;

        Animation AnimRoot = null;
        if (animeRoot != null)
        {
            AnimRoot = animeRoot.animation;
        }

        Transform wall = GameObject.Find("Wall").transform;

        if (wall != null)
        {
            // Walls are looked up by child name; a missing child leaves its field null, and
            // InitWallCollider skips null walls.
            Transform temp = wall.Find("BaseFireWall");
            if (temp)
                objBaseFireWall = temp.gameObject;

            temp = wall.Find("TowerFireWall");
            if (temp)
                objTowerFireWall = temp.gameObject;

            temp = wall.Find("BattleFireWall");
            if (temp)
                objBattleFireWall = temp.gameObject;
        }

        Transform mTransCtrRoot = null;
        GameObject CRoot = GameObject.FindGameObjectWithTag("CameraRoot");
        if (CRoot)
        {
            mTransCtrRoot = CRoot.transform;
        }

        if (mTransCtrRoot)
        {
            // The controller on the CameraRoot object starts disabled. TeachStepHeroShow enables a
            // BindController on the camera animation object when the intro video is off.
            mBindController = mTransCtrRoot.GetComponent<BindController>();
            mBindController.enabled = false;
        }

        objTowerWranCircle = GameObject.Find("object_level_scene/newfire/NEWfire_di/XSYD_TX_MB1");
        mTeachInfo = new TeachParam();
    }

    void InitWallCollider()
    {
        // Turns on the BoxCollider of each fire wall. WallCollider is not reset between walls, so
        // when a wall is missing the previous wall's collider is enabled a second time.
        BoxCollider WallCollider = null;

        if (objBaseFireWall)
        {
            WallCollider = objBaseFireWall.GetComponent<BoxCollider>();
        }
        if (WallCollider)
            WallCollider.enabled = true;

        if (objTowerFireWall)
        {
            WallCollider = objTowerFireWall.GetComponent<BoxCollider>();
        }
        if (WallCollider)
            WallCollider.enabled = true;

        if (objBattleFireWall)
        {
            WallCollider = objBattleFireWall.GetComponent<BoxCollider>();
        }
        if (WallCollider)
            WallCollider.enabled = true;
    }

    void _InitListener()
    {
        // Each registration here has a matching removal in _RemoveListener, except m_BattleStarted
        // and BattleShop_HidePanel, which their own handlers remove.
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStart);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, _OnNotifyActorDead);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.LEVEL_ACTOR_UNDER_ATTACK, _OnNotifyDamage);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnNotifyHideBattleShop);
        TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().AddEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.LEVEL_BATTLE_END, _OnBattleEnd);
        TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.AddListener(OnSelfLoadingProgressChanged); ;
    }

    void _RemoveListener()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, _OnNotifyActorDead);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.LEVEL_BATTLE_END, _OnBattleEnd);
        TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.RemoveListener(OnSelfLoadingProgressChanged);
        // Bag Slot
        if (iActiveHeroInstanceId > 0)
        {
            TSingleton<BattlePlayerBagManager>.GetInstance().RemoveBattleBagSlotChangeListener(iActiveHeroInstanceId, _OnBagSlotItemChanged);
        }

        // Skil
        if (mSkillModel != null)
        {
            mSkillModel.RemoveCDChangedListener(_OnNotifySkill1CD);
            mSkillModel.RemoveCDChangedListener(_OnNotifySkill2CD);
            mSkillModel.RemoveCDChangedListener(_OnNotifySkill3CD);
        }

        // Damage
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.LEVEL_ACTOR_UNDER_ATTACK, _OnNotifyDamage);

        //Level
        if (mMyActor != null && mMyActor.DynamicData != null)
        {
            mMyActor.DynamicData.RemoveDataChangeListener((int)EDynamicDataType.LEVEL, _OnLevelChanged);
        }
        if (mAnimatedCallback != null)
        {
            // Detaches SkillAnimCallBack only when an AnimatedCallback was assigned.
            mAnimatedCallback.AnimCallback -= SkillAnimCallBack;
        }

    }
    void _InitTeachState()
    {
        // Starts the step clock that CostTime is measured against.
        fCurrentStepStartTime = Time.time;

        // The setter fires TeachStepBack with Welcome and sets nextStep to HeroShow; achieveStep
        // then becomes None.
        CurrentStep = TeachStep.Welcome;
        achieveStep = CurrentStep - 1;
        // This Animation drives the intro camera clip in TeachStepHeroShow.
        CameraAnima = GameObject.Find("Animation/camera_root").GetComponent<Animation>();
        TeachStepWelcome(CurrentStep);

        //根据保存步骤，继续引导
        TSingleton<BattleTeachSys>.GetInstance().currentStep = 0;

    }

    void _InitCharactorData()
    {
        DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0, count = mListActor.Count; i < count; ++i)
        {
            DynamicCharactor tmpActor = mListActor[i];
            // Every team-1 HERO actor in the list passes this test, and each one found becomes
            // mMyActor in turn.
            if (tmpActor != null && tmpActor.staticData.RoleType == EACTORROLETYPE.HERO && tmpActor.TeamID == 1)
            {
                mMyActor = tmpActor;
                SetCharactor(mMyActor);
                // Puts the hero in STATE_SHOP and passes false to _SetCharactorState;
                // TeachStepMove later passes true.
                mMyActor.SetState((int)EACTORDATA.STATE_SHOP, true);

                _SetCharactorState(mMyActor, false);

                mTransActiveHero = tmpActor.transform;
                mHeroInitPosition = mTransActiveHero.position;
                mMyActor.DynamicData.AddDataChangeListener((int)EDynamicDataType.LEVEL, _OnLevelChanged);
                // The HP listeners drive updateBlood, which removes them itself after the first
                // drop below 30%.
                mMyActor.DynamicData.AddDataChangeListener((int)EDynamicDataType.CURRENTHP, updateBlood);
                mMyActor.DynamicData.AddDataChangeListener((int)EDynamicDataType.MAXHP, updateBlood);
                // Skill
                if (mMyActor != null)
                {
                    mSkillModel = mMyActor.GetSkillModelByIndex(0);
                    if (mSkillModel != null)
                    {
                        // Level listeners finish the level-up steps, and cooldown listeners finish
                        // the use-skill steps; skill 3's cooldown handler is empty.
                        mSkillModel.level.AddListener(_OnSkill1LevelChanged);
                        mSkillModel.AddCDChangedListener(_OnNotifySkill1CD);
                    }
                    mSkillModel = mMyActor.GetSkillModelByIndex(1);
                    if (mSkillModel != null)
                    {
                        mSkillModel.level.AddListener(_OnSkill2LevelChanged);
                        mSkillModel.AddCDChangedListener(_OnNotifySkill2CD);
                    }
                    mSkillModel = mMyActor.GetSkillModelByIndex(2);
                    if (mSkillModel != null)
                    {
                        mSkillModel.level.AddListener(_OnSkill3LevelChanged);
                        mSkillModel.AddCDChangedListener((_OnNotifySkill3CD));
                    }
                }
            }
        }

        // The enemy hero is created after mMyActor is set, so it can be given the player hero as
        // its enemy.
        _CreateCharactorsForHero();
    }

    void OnNotifyStartCreate()
    {
        if (mArrowObject == null)
        {
            // Arrow and mark come from the object cache and stay hidden until MoveToTarget;
            // existing ones are reused.
            mArrowObject = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(mArrowPrefabPath, Vector3.zero, true) as GameObject;
        }

        if (mArrowObject != null)
        {
            mArrowObject.SetActive(false);
        }

        if (mMarkObject == null)
        {
            mMarkObject = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(MarkPrefabPath, Vector3.zero, true) as GameObject;
        }

        if (mMarkObject != null)
        {
            mMarkObject.SetActive(false);
        }
        // Hero level data is cleared, then reloaded for both heroes, before any hero is created.
        ActorLevelDataManager.GetInstance().RemoveHeroData();
        ActorLevelDataManager.GetInstance().LoadHerolLevel(HERO_ID);
        ActorLevelDataManager.GetInstance().LoadHerolLevel(ENEMY_HERO_ID);
        // Player hero on team 1. Its rotation, default weapon and data hookup only happen if
        // creation succeeded.
        DynamicCharactor activeHero = _CreateHero(HERO_ID, 1, 3, 1, "214_Guilder", 211);
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.LEVEL_CURR_START);
        if (activeHero != null)
        {
            activeHero.transform.localEulerAngles = new Vector3(0, 105, 0);

            int iWeaponID = WeaponHelper.GetHeroDefaultWeaponID(HERO_ID);
            _InitWeapon(activeHero, iWeaponID);

            _InitCharactorData();
        }

        // Setting this value fires _OnBattleStart, which binds the bag and finds the enemy base; the battle is open
        // (the skill buttons cast only then).
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value = true;
        TSingleton<LevelInfoManager>.GetInstance().BattleOpened = true;
        
        //开始后设置技能状态
        GameObject uiRoot = GameObject.Find("UI Root (2D)");
        if (uiRoot != null)
        {
            SkillButtonController[] tmp = uiRoot.GetComponentsInChildren<SkillButtonController>();
            foreach (SkillButtonController skill in tmp)
            {
                skill.InitSkill();
            }
            // If several BvSkillLevelUp components exist, the last one found is kept; each one's
            // buttons are hidden right after it is initialized.
            BvSkillLevelUp[] tmp1 = uiRoot.GetComponentsInChildren<BvSkillLevelUp>();
            foreach (BvSkillLevelUp skill in tmp1)
            {
                mBvSkillLevelUp = skill;
                skill.InitSkill();
                SetLevelUpButtonState(false);
            }
            SkillButtonOperate[] tmp2 = uiRoot.GetComponentsInChildren<SkillButtonOperate>();
            foreach (SkillButtonOperate skill in tmp2)
            {
                skill.InitSkill();
            }
        }
    }

    void _OnBattleStart(bool cur, bool blast)
    {
        // Acts only on a true value and unsubscribes itself on the first one, so the body runs
        // once.
        if (cur == true)
        {
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStart);
            if (BvEventProcess.Instance.CurActiveHero != null)
            {
                TSingleton<BattlePlayerBagManager>.GetInstance().AddBattleBagSlotChangeListener(BvEventProcess.Instance.CurActiveHero.InstanceID, _OnBagSlotItemChanged);

                if (mHeroBag == null)
                {
                    // The temporary battle bag is cached so that later slot changes can be read by
                    // index.
                    mHeroBag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.BBT_TEMPORARY);
                }

                iActiveHeroInstanceId = BvEventProcess.Instance.CurActiveHero.InstanceID;
            }

            // The enemy base starts with STATE_NGOD false; the death of an enemy building later
            // sets it true.
            mEnemyBaseActor = DynamicCharactorMgr.GetInstance().FindCharactor(mEnemyBaseInstanceId);

            mEnemyBaseActor.SetState((int)EACTORDATA.STATE_NGOD, false);
        }
    }

    void OnSelfLoadingProgressChanged(int cur, int last)
    {
        Debug.Log("OnSelfLoadingProgressChanged....."+cur);
        // Starts the teaching state from Welcome on each report of 100 or more.
        if (cur >= 100)
        {
            _InitTeachState();
        }
    }

    void _OnBagSlotItemChanged(int slotIndex)
    {
        // During BuyEquip or BuySecondEquip, a change to any slot that exists in the cached bag
        // counts as a purchase.
        if (mHeroBag != null)
        {
            PlayerBagSlot Slot = mHeroBag.getSlot(slotIndex);
            if (Slot != null)
            {
                if (CurrentStep == TeachStep.BuyEquip || CurrentStep == TeachStep.BuySecondEquip)
                {
                    _OnFinishStep(CurrentStep);
                }
            }
        }
    }

    void _OnNotifyActorDead(object sender, EventArgs args)
    {
        // A creep death finishes the current step, for any step before StartBattle, once
        // _CheckAllSoldierIsDead reports true. A team-2 BUILDING death hides the warning circle,
        // sets the enemy base's STATE_NGOD and finishes DestroyTower. A team-2 hero death finishes
        // KillHero.
        DynamicCharactor tmpActor = sender as DynamicCharactor;
        if (tmpActor == null)
            return;
        if (tmpActor.staticData.RoleType == EACTORROLETYPE.CREEP)
        {
            //I 如果杀死小兵				
            if (_CheckAllSoldierIsDead())
            {

                if (CurrentStep < TeachStep.StartBattle)
                {
                    _OnFinishStep(CurrentStep);
                }
            }
        }
        else if (tmpActor.staticData.RoleType == EACTORROLETYPE.BUILDING && tmpActor.TeamID==2)
        {
            if (CurrentStep == TeachStep.EnemyTowerWarn)
            {
                // Moving from EnemyTowerWarn to DestroyTower through the setter makes the
                // DestroyTower finish below match CurrentStep. From any other step that finish
                // does nothing unless DestroyTower is already current.
                CurrentStep = nextStep;
            }
            objTowerWranCircle.SetActive(false);
            mEnemyBaseActor.SetState((int)EACTORDATA.STATE_NGOD, true);
            _OnFinishStep(TeachStep.DestroyTower);
        }
        else if (tmpActor.staticData.RoleType == EACTORROLETYPE.HERO && tmpActor.TeamID == 2)
        {
            if (CurrentStep == TeachStep.KillHero)
            {
                _OnFinishStep(CurrentStep);
            }
        }
    }

    void _OnBattleEnd(object sender, EventArgs args)
    {
        // Battle end always goes through the DestroyBase special case, whatever step is current.
        _OnFinishStep(TeachStep.DestroyBase);
    }

    void _OnNotifyDamage(object sender, EventArgs args)
    {
        DynamicCharactor tmpActor = sender as DynamicCharactor;
        if (tmpActor == null)
            return;

        // Only DamageInfo args are used. The defender is looked up by id, and the event is ignored
        // when the defender is missing or dead.
        DamageInfo dmgInfo = args as DamageInfo;
        if (dmgInfo == null)
            return;

        DynamicCharactor pDefencer = DynamicCharactorMgr.GetInstance().FindCharactor(dmgInfo.iDefencerID);
        if (pDefencer == null || !pDefencer.Alive.Value)
            return;

        // The first hit on a living creep during AttackSoldier finishes the step.
        if (CurrentStep == TeachStep.AttackSoldier && (pDefencer.staticData.RoleType == EACTORROLETYPE.CREEP))
        {
            _OnFinishStep(CurrentStep);
        }
    }

    void _OnNotifyHideBattleShop(object param)
    {
        if (CurrentStep == TeachStep.ShowShop)
        {
            // Unhooks itself after the ShowShop close, so later closes of the shop never reach
            // this handler.
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnNotifyHideBattleShop);
            _OnFinishStep(CurrentStep);
        }

    }

    void _OnSelectEquip()
    {

    }

    void SkillAnimCallBack()
    {
        if (skillEffectAnim != null)
        {
            // Replays the skill effect animation through UIAnimationHelper each time the animation
            // callback fires.
            UIAnimationHelper.Instance.PlayAnimation(skillEffectAnim, skillEffectAnimName, true, 1);
        }
    }

    void _OnLevelChanged(int iCur, int iLast)
    {
        if (mMyActor == null)
        {
            return;
        }
        // Hides the level-up buttons when the hero reaches level 3 with exactly one skill point.
        if (iCur == 3 && mMyActor.SkillPoint.Value == 1)
        {
            SetLevelUpButtonState(false);
        }
    }

    void updateBlood(int cur, int last)
    {
        // Checks HP on each current or max HP change. A max HP of zero or less is treated as 1 to
        // avoid dividing by zero. Example: 29 of 100 is 0.29, below 0.3, so STATE_NGOD is cleared
        // and both HP listeners are removed, which means this acts only once.
        if (mMyActor == null || mMyActor.DynamicData == null) { return; };
        int CurrentHP = 0;
        if (!mMyActor.DynamicData.GetValue((int)EDynamicDataType.CURRENTHP, out CurrentHP))
            return;
        int TotalHP = 0;
        if (!mMyActor.DynamicData.GetValue((int)EDynamicDataType.MAXHP, out TotalHP))
            return;
        if (TotalHP <= 0)
            TotalHP = 1;
        if ((1.0f * CurrentHP / TotalHP) < 0.3f)
        {
            mMyActor.SetState((int)EACTORDATA.STATE_NGOD, false);
            mMyActor.DynamicData.RemoveDataChangeListener((int)EDynamicDataType.CURRENTHP, updateBlood);
            mMyActor.DynamicData.RemoveDataChangeListener((int)EDynamicDataType.MAXHP, updateBlood);
        }

    }


    void _OnSkill1LevelChanged(int cur, int last)
    {
        // Skill 1 reaching any level above 0 during LevelUpSkill1 finishes that step.
        if (cur > 0 && CurrentStep == TeachStep.LevelUpSkill1)
        {
            _OnFinishStep(CurrentStep);
        }
    }

    void _OnNotifySkill1CD(float fCur, float fLast)
    {
        // A positive cooldown means skill 1 was just cast; during UseSkill1 that finishes the
        // step.
        if (fCur > 0 && CurrentStep == TeachStep.UseSkill1)
        {
            _OnFinishStep(CurrentStep);
        }
    }

    void _OnSkill2LevelChanged(int cur, int last)
    {
        // Skill 2's level change serves both the first and the second skill-2 level-up steps.
        if (cur > 0)
        {
            if (CurrentStep == TeachStep.LevelUpSecondSkill2 || CurrentStep == TeachStep.LevelUpSkill2)
            {
                _OnFinishStep(CurrentStep);
            }
        }
    }

    void _OnNotifySkill2CD(float fCur, float fLast)
    {
        if (fCur > 0 && CurrentStep == TeachStep.UseSkill2)
        {
            _OnFinishStep(CurrentStep);
        }
    }

    void _OnSkill3LevelChanged(int cur, int last)
    {
        if (cur > 0 && CurrentStep == TeachStep.LevelUpSkill3)
        {
            _OnFinishStep(CurrentStep);
        }
    }

    void _OnNotifySkill3CD(float fCur, float fLast)
    {

    }

    void NotifyTeachStep(object param)
    {
        // Handles only the reply to the final report, whose teachStep equals MAX_TEACH_STEP.
        // Result 0 shows the end panel. Any other result is looked up in ErrorManager and, if
        // found, shown in a message box whose callback resends through AgainSendTeachStep.
        TeachStepParam teach = (TeachStepParam)param;
        if (teach.teachStep == BattleTeachBaseOp.MAX_TEACH_STEP)
        {
            if (teach.result == 0)
            {
                BattleTeachBaseTipsManager.Instance.ShowEndPanel();
                bSendSucceed = true;
            }
            else
            {
                ErrorData ed;
                TSingleton<ErrorManager>.GetInstance().GetData(teach.result, out ed);
                if (ed != null)
                {
                    MessageCallBackParam mcbp = new MessageCallBackParam();
                    mcbp.message = ed.ErrorDesc;
                    mcbp.callback = new UnityAction(AgainSendTeachStep);
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UI_MESSAGEBOX, mcbp);
                }
            }
        }
    }

    void AgainSendTeachStep()
    {
        // With no socket it asks for a reconnect; with a disconnected socket it sets
        // IsAutoConnectPublishServer and disposes RemoteManager. Either way it then raises
        // REMOTE_TEACH_PARAM again with the last stored mTeachInfo.
        if (TSingleton<RemoteManager>.GetInstance().gameSocket == null || !TSingleton<RemoteManager>.GetInstance().gameSocket.Isconnected())
        {
            if (TSingleton<RemoteManager>.GetInstance().gameSocket != null)
            {
                TSingleton<SocketExceptionMgr>.GetInstance().IsAutoConnectPublishServer = true;
                TSingleton<RemoteManager>.GetInstance().Dispose();
            }
            else
            {
                TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
            }
            Debug.Log("mTeachInfo=gameSocket=" + mTeachInfo.TeachStep + "  time==" + Time.time);
        }
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REMOTE_TEACH_PARAM, mTeachInfo);
        Debug.Log("mTeachInfo==" + mTeachInfo.TeachStep + "  time==" + Time.time);
    }

    public override IEnumerator _ReturnHall(float time)
    {
        // Coroutine. After the given seconds it leaves the battle: offline it destroys camera_root
        // and targets the hero screen, otherwise the main city. It then marks the newcomer flow
        // finished at MAX_TEACH_STEP if CurStep has not passed it, and sets the teaching state to
        // BTT_OVER.
        yield return new WaitForSeconds(time);
        if (TSingleton<RemoteManager>.GetInstance().OffLine)
        {
            GameObject croot = GameObject.Find("camera_root");
            GameObject.DestroyImmediate(croot);
            GuideCharactorHelper.GuideEndSet();
            LoadingLevelConfig.to_view = GameState.GS_HALL_HEROMAIN;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_QUIT_BATTLE);
        }
        else
        {
            GuideCharactorHelper.GuideEndSet();
            LoadingLevelConfig.to_view = GameState.GS_HALL_MAINCITY;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_QUIT_BATTLE);
        }
        if (TSingleton<NewComerSystem>.GetInstance().CurStep <= BattleTeachBaseOp.MAX_TEACH_STEP)
        {
            TSingleton<NewComerSystem>.GetInstance().CurStep = BattleTeachBaseOp.MAX_TEACH_STEP;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
            TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value = BattleTeachType.BTT_OVER;
        }
    }

    void TeachStepWelcome(TeachStep mStep)
    {
        // Has no entry or completion branch. It plays the welcome voice, shows the welcome tips
        // and disables the joystick named "0"; _OnFinishStep does not rerun it when Welcome
        // finishes.
        int voiceId = (int)TeachStepVoice.WelcomeVoice;
        _PlayTeachAudio(voiceId);

        BattleTeachBaseTipsManager.Instance.WelcomeTips(voiceId);

        EasyJoystickNGUI.Instance("0").enabled = false;
    }

    void TeachStepHeroShow(TeachStep mStep)
    {
        // Entry branch, taken while HeroShow is nextStep. _OnFinishStep finishes HeroShow right
        // after entering it, so the completion branch (show the hero, re-enable the joystick)
        // follows within the same call.
        if (nextStep == mStep)
        {

            int state = 0;
            mMyActor.DynamicData.GetValue((int)EDynamicDataType.PKCOIN, out state);
            // Passes 200 to ModifyCurrentValue only when PKCOIN reads 0 or less.
            if (state <= 0)
            {
                mMyActor.DynamicData.ModifyCurrentValue((int)EDynamicDataType.PKCOIN, 200);
            }
            // With NewGuildVideo, the hero is hidden and the camera_Start clip plays with
            // camera_main moved to its parent's origin. Otherwise, the camera's BindController and
            // CanMoveCamera are switched on instead.
            if (UserData.GetInstance().NewGuildVideo)
            {
                mMyActor.gameObject.SetActive(false);
                if (CameraAnima != null)
                {
                    _PlayTeachAudio(5072);
                    CameraAnima.Play("camera_Start");
                    CameraAnima.transform.FindChild("camera_main").localPosition = Vector3.zero;
                }
            }
            else
            {
                if (CameraAnima != null)
                {
                    BindController tmp = CameraAnima.GetComponent<BindController>();
                    if (tmp)
                        tmp.enabled = true;
                }
                TSingleton<LevelInfoManager>.GetInstance().CanMoveCamera = true;
            }
        }
        else if (CurrentStep == mStep)
        {
            mMyActor.gameObject.SetActive(true);
            EasyJoystickNGUI.Instance("0").enabled = true;
        }
    }

    void TeachStepHeroTipsShow(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.HeroTipsShow;
            _PlayTeachAudio(voiceId);

            BattleTeachBaseTipsManager.Instance.ShowHero(voiceId);
            // Fills the base and tower positions that MoveBase and MoveTower aim for.
            _InitBulidData();
            Animation CharactorAnim = mMyActor.GetGameObjectCompoent<Animation>();
            CharactorAnim.Play("stand");
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepGestureOp(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.GestureOpVoice;
            _PlayTeachAudio(voiceId);

            BattleTeachBaseTipsManager.Instance.ShowGestrueOp(voiceId);
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    //需要开启商店功能
    void TeachStepOpenShop(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            // Each shop entry branch calls SetPauseState(false) before showing its tip.
            SetPauseState(false);
            int voiceId = (int)TeachStepVoice.OpenShopVoice;
            _PlayTeachAudio(voiceId);
            BattleTeachBaseTipsManager.Instance.OpenBattleShop();
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepShowShop(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            SetPauseState(false);
            int voiceId = (int)TeachStepVoice.ShowShopVoice;
            _PlayTeachAudio(voiceId);

            BattleTeachBaseTipsManager.Instance.ShowBattleShop();
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepBuyEquip(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            SetPauseState(false);
            int voiceId = (int)TeachStepVoice.BuyEquipVoice;
            _PlayTeachAudio(voiceId);


            BattleTeachBaseTipsManager.Instance.BuyRecommonEquip();
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepMove(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            // The entry turns all three fire walls on and passes true to _SetCharactorState for
            // the hero. CheckMoveState then finishes the step once the hero is 0.5 or more from
            // its start.
            int voiceId = (int)TeachStepVoice.MoveVoice;
            _PlayTeachAudio(voiceId);

            //弹出提示。
            BattleTeachBaseTipsManager.Instance.MoveJoystick();

            //取消罩子遮挡.
            SetObjState(objBaseFireWall, true);
            SetObjState(objTowerFireWall, true);
            SetObjState(objBattleFireWall, true);

            //恢复角色控制，摇杆能操作
            _SetCharactorState(mMyActor, true);

        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepMoveBase(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.MoveBaseVoice;
            _PlayTeachAudio(voiceId);

            //弹出提示
            BattleTeachBaseTipsManager.Instance.MoveBaseTarget();

            //给出目标。
            mMarkPosition = new Vector3(mBaseTagPosition.x, mMarkPosition.y, mBaseTagPosition.z);
            // The mark keeps its own y and takes x and z from mBaseTagPosition, which
            // _InitBulidData fixes at (-35, 0, 0.5). CheckMoveState finishes the step within 1.0
            // of the mark.
            MoveToTarget();
        }
        else if (CurrentStep == mStep)
        {
            //取消目标箭头
            SetObjState(mArrowObject, false);
            SetObjState(mMarkObject, false);
            // Completion hides the arrow and mark and sets STATE_NGOD on the hero.
            mMyActor.SetState((int)EACTORDATA.STATE_NGOD, true);
        }
    }

    void TeachStepAttackSoldier(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.AttackSoldierVoice;
            _PlayTeachAudio(voiceId);

            //弹出提示
            BattleTeachBaseTipsManager.Instance.AttackSoldier();

            // Spawns one soldier at spawn point 39; the first hit on it finishes AttackSoldier
            // through _OnNotifyDamage.
            AttackSoilder(39);
            //角色自动战斗
            SetPauseState(false);
        }

        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepKillSoldier(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            SetPauseState(false);
        }

        else if (CurrentStep == mStep)
        {
            // The completion branch runs once _CheckAllSoldierIsDead reports true on a creep
            // death.
            BattleTeachBaseTipsManager.Instance.KillSoldier();
        }
    }

    void TeachStepLevelUpSkill1(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.LevelUpSkill1Voice;
            _PlayTeachAudio(voiceId);
            // A new soldier at spawn point 36 gives skill 1 a target, while
            // SetNormalAttackState(false) below turns normal attack off.
            AttackSoilder(36);
            //开启升级按钮
            SetLevelUpButtonState(true);
            BattleTeachBaseTipsManager.Instance.LevelUpSkill1();
            SetNormalAttackState(false);
            //角色自动战斗
            SetPauseState(false);
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepUseSkill1(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.UseSkill1Voice;
            _PlayTeachAudio(voiceId);
            BattleTeachBaseTipsManager.Instance.UseSkill1();
            SetPauseState(false);
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepSkill1KillSoldier(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            //开启普通攻击
            SetNormalAttackState(true);
            //角色自动战斗
            SetPauseState(false);
            int voiceId = (int)TeachStepVoice.Skill1KillSoldierVoice;
            _PlayTeachAudio(voiceId);
            BattleTeachBaseTipsManager.Instance.UseSkill1KillSoldier();
        }
        else if (CurrentStep == mStep)
        {
            // Completion raises the hero to level 2 before LevelUpSkill2 is entered within the
            // same _OnFinishStep call.
            SetHeroLevel(2);
        }
    }

    void TeachStepLevelUpSkill2(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.LevelUpSkill2Voice;
            _PlayTeachAudio(voiceId);

            BattleTeachBaseTipsManager.Instance.LevelUpskill2();
            // Normal attack is off while the four soldiers from _CreateThreeSoldierForUseSkill
            // spawn; Skill2KillSoldier turns it back on.
            SetNormalAttackState(false);
            //创建一堆小兵
            _CreateThreeSoldierForUseSkill();
            //角色自动战斗
            SetPauseState(false);
        }
        else if (CurrentStep == mStep)
        {

        }
    }

    void TeachStepUseSkill2(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.UseSkill2Voice;
            _PlayTeachAudio(voiceId);

            BattleTeachBaseTipsManager.Instance.UseSkill2();
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepSkill2KillSoldier(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            //开启普通攻击
            SetNormalAttackState(true);

            BattleTeachBaseTipsManager.Instance.UseSkill2KillSoldier();
        }
        else if (CurrentStep == mStep)
        {
            // Level 3 is set before BuySecondEquip is entered; _OnLevelChanged then hides the
            // level-up buttons if exactly one skill point is left.
            SetHeroLevel(3);
        }
    }

    void TeachStepBuySecondEquip(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            //角色自动战斗
            SetPauseState(false);
            int voiceId = (int)TeachStepVoice.BuySecondEquipVoice;
            _PlayTeachAudio(voiceId);
            BattleTeachBaseTipsManager.Instance.BuySecondRecommonEquip();
        }
        else if (CurrentStep == mStep)
        {

        }
    }

    void TeachStepLevelUpSecondSkill2(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            //开启升级按钮
            SetLevelUpButtonState(true);
            //角色自动战斗
            SetPauseState(false);
            int voiceId = (int)TeachStepVoice.LevelUpSecondSkill2Voice;
            _PlayTeachAudio(voiceId);
            BattleTeachBaseTipsManager.Instance.LevelUpSkill2Again();
        }
        else if (CurrentStep == mStep)
        {
        }
    }
    void TeachStepMoveTower(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            // Unlike the other entries, this one passes true to SetPauseState, reuses
            // MoveBaseVoice and turns only the base fire wall off.
            SetPauseState(true);
            int voiceId = (int)TeachStepVoice.MoveBaseVoice;
            _PlayTeachAudio(voiceId);

            //弹出提示
            BattleTeachBaseTipsManager.Instance.MoveToTower();

            //取消罩子遮挡.
            SetObjState(objBaseFireWall, false);

            //给出目标。
            mMarkPosition = new Vector3(mTowerTagPosition.x, mMarkPosition.y, mTowerTagPosition.z);
            // The target is mTowerTagPosition, which is 5 lower in x and 3 lower in z than the
            // team-1 tower.
            MoveToTarget();
        }
        else if (CurrentStep == mStep)
        {
            //取消目标箭头
            SetObjState(mArrowObject, false);
            SetObjState(mMarkObject, false);
        }
    }
    void TeachStepKillSoldierAroundTower(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            SetLevelUpButtonState(false);
            int voiceId = (int)TeachStepVoice.KillSoldierAroundTowerVoice;
            _PlayTeachAudio(voiceId);
            BattleTeachBaseTipsManager.Instance.KillSoldierAroundTower();
            // Four soldiers spawn around the tower. When all are dead the step finishes, and its
            // completion sets hero level 4.
            _CreateSoldierForTower();
        }
        else if (CurrentStep == mStep)
        {
            //开启技能3
            SetHeroLevel(4);
        }
    }

    void TeachStepLevelUpSkill3(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            //角色自动战斗
            SetPauseState(false);
            SetLevelUpButtonState(true);
            int voiceId = (int)TeachStepVoice.LevelUpSkill3Voice;
            _PlayTeachAudio(voiceId);
            BattleTeachBaseTipsManager.Instance.LevelUpSkill3();
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepShowSkill3(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            int voiceId = (int)TeachStepVoice.ShowSkill3Voice;
            _PlayTeachAudio(voiceId);

            //弹出提示
            BattleTeachBaseTipsManager.Instance.ShowSkill3(voiceId);
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepMoveBattle(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            // Reuses MoveBaseVoice, turns the tower wall off and aims the mark at the fixed battle
            // spot, x -10 and z -4.
            int voiceId = (int)TeachStepVoice.MoveBaseVoice;
            _PlayTeachAudio(voiceId);

            //弹出提示
            BattleTeachBaseTipsManager.Instance.Movebattle();

            //取消罩子遮挡.
            SetObjState(objTowerFireWall, false);

            //给出目标。
            mMarkPosition = new Vector3(mBattleTagPosition.x, mMarkPosition.y, mBattleTagPosition.z);
            MoveToTarget();
        }
        else if (CurrentStep == mStep)
        {
            //取消目标箭头
            SetObjState(mArrowObject, false);
            SetObjState(mMarkObject, false);
        }
    }

    void TeachStepKillHero(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            BattleTeachBaseTipsManager.Instance.AttackEnemyHero();
            int voiceId = (int)TeachStepVoice.MoveBattleVoice;
            _PlayTeachAudio(voiceId);
            // The hidden enemy hero from _CreateCharactorsForHero is shown and given the player as
            // its enemy. Its death finishes KillHero, after which CurrentStep stays KillHero until
            // SelectCurrentStep is called.
            enemyHero.gameObject.SetActive(true);
            enemyHero.ChangeCurrentEnemy(mMyActor, true);

        }
        else if (CurrentStep == mStep)
        {
            BattleTeachBaseTipsManager.Instance.KillEnemyHero();
        }
    }

    void TeachStepBattleIntro(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            SetObjState(objBattleFireWall, false);
            enemyHero.gameObject.SetActive(false);
            // The tutorial enemy hero is hidden and handed back to DynamicCharactorMgr;
            // StartBattle later creates a separate enemy hero.
            DynamicCharactorMgr.GetInstance().RecycleCharactor(enemyHero);
            _SetCharactorState(mMyActor, false);
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepStartBattle(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
            SetObjState(objBattleFireWall, false);
            _SetCharactorState(mMyActor, true);
            // Enters the open battle, passing true to _SetCharactorState and creating a new enemy
            // hero through StartBattle. _OnFinishStep finishes StartBattle at once, so
            // EnemyTowerWarn becomes current within the same call.
            BattleTeachBaseTipsManager.Instance.StartBattle();
            _PlayTeachAudio((int)TeachStepVoice.StartBattleVoice);
            StartBattle();
        }
        else if (CurrentStep == mStep)
        {
        }
    }

    void TeachStepEnemyTowerWarn(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
        }
        else if (CurrentStep == mStep)
        {
            // Completion branch; it runs when Update's ArriveTowerPos check finishes the step, but
            // not when an enemy building's death skips the step.
            _PlayTeachAudio((int)TeachStepVoice.EnemyTowerWarnVoice);
            BattleTeachBaseTipsManager.Instance.EnemyTowerWarn();
        }
    }

    void TeachStepDestroyTower(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
        }
        else if (CurrentStep == mStep)
        {
            BattleTeachBaseTipsManager.Instance.DestroyEnemyTower();
            objTowerWranCircle.SetActive(false);
            mEnemyBaseActor.SetState((int)EACTORDATA.STATE_NGOD, true);
        }
    }

    void TeachStepDestroyBase(TeachStep mStep)
    {
        if (nextStep == mStep)
        {
        }
        else if (CurrentStep == mStep)
        {
            // Completion branch, reached through _OnFinishStep's DestroyBase case, where
            // CurrentStep is DestroyBase and nextStep is Max.
            BattleTeachBaseTipsManager.Instance.FinishDestroyEnemyBase();

            BattleTeachBaseTipsManager.Instance.ShowEndPanel();

            //保存当前步骤
            if (TSingleton<NewComerSystem>.GetInstance().CurStep <= BattleTeachBaseOp.MAX_TEACH_STEP)
            {
                // CostTime here is whole seconds since the last step finished. bSendSucceed stays
                // false until NotifyTeachStep sees a zero result.
                mTeachInfo.CostTime = (int)(Time.time - fCurrentStepStartTime);
                mTeachInfo.TeachStep = BattleTeachBaseOp.MAX_TEACH_STEP;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REMOTE_TEACH_PARAM, mTeachInfo);
                bSendSucceed = false;
            }
        }
    }

    void _OnFinishStep(TeachStep step)
    {
        //单独处理
        if (step == TeachStep.DestroyBase)
        {
            // DestroyBase bypasses the CurrentStep check: it jumps to that step from any step and
            // runs only its completion branch.
            CurrentStep = TeachStep.DestroyBase;
            SelectStep(TeachStep.DestroyBase);

            return;
        }
        //阶段步骤完成
        if (step < TeachStep.Max && CurrentStep == step)
        {
            // Reached only when step is the current step, so stale or repeated events for an
            // earlier step do nothing.
            achieveStep = step;
            Debug.Log("-----------------Finish " + step + "----------------------");
            // The report is sent before advancing, so CostTime covers the step just finished.
            _OnSendTeachStep(step);
            //升级按钮
            if (CurrentStep < TeachStep.LevelUpSkill1)
            {
                SetLevelUpButtonState(false);
            }
            BattleTeachBaseTipsManager.Instance.StopCoroutine();
            if (step != TeachStep.Welcome)
            {
                // Runs the completion branch of the finished step, whose handler sees CurrentStep
                // == step and nextStep one higher. Welcome is skipped because its handler has no
                // branches and would replay the greeting.
                SelectStep(achieveStep);
            }
            if (nextStep != TeachStep.BattleIntro)
            {

                // The next step's entry branch runs before CurrentStep moves, because handlers
                // test nextStep == mStep for entry. Example: finishing MoveBase (9) runs
                // TeachStepMoveBase's completion, then TeachStepAttackSoldier's entry, and
                // CurrentStep becomes AttackSoldier (10) with nextStep KillSoldier (11).
                SelectStep(nextStep);
                CurrentStep = nextStep;
                if (CurrentStep == TeachStep.HeroShow)
                {
                    // HeroShow and StartBattle finish as soon as they are entered, each recursing
                    // once.
                    _OnFinishStep(TeachStep.HeroShow);
                }
            }
            if (CurrentStep == TeachStep.StartBattle)
            {
                _OnFinishStep(TeachStep.StartBattle);
            }
        }
    }
    /// <summary>
    /// 选择调用新手步骤。
    /// </summary>
    private TeachStep SelectStep(TeachStep step)
    {
        TeachStep returnStep;
        // Dispatches to the step's handler, which picks entry or completion by comparing step with
        // nextStep and CurrentStep. Returns step + 1 capped at Max; callers here ignore the
        // result.
        switch (step)
        {
            case TeachStep.Welcome:
                TeachStepWelcome(step);
                break;
            case TeachStep.HeroShow:
                TeachStepHeroShow(step);
                break;
            case TeachStep.GestureOp:
                TeachStepGestureOp(step);
                break;
            case TeachStep.HeroTipsShow:
                TeachStepHeroTipsShow(step);
                break;
            case TeachStep.OpenShop:
                TeachStepOpenShop(step);
                break;
            case TeachStep.ShowShop:
                TeachStepShowShop(step);
                break;
            case TeachStep.BuyEquip:
                TeachStepBuyEquip(step);
                break;
            case TeachStep.Move:
                TeachStepMove(step);
                break;
            case TeachStep.MoveBase:
                TeachStepMoveBase(step);
                break;
            case TeachStep.AttackSoldier:
                TeachStepAttackSoldier(step);
                break;
            case TeachStep.KillSoldier:
                TeachStepKillSoldier(step);
                break;
            case TeachStep.LevelUpSkill1:
                TeachStepLevelUpSkill1(step);
                break;
            case TeachStep.UseSkill1:
                TeachStepUseSkill1(step);
                break;
            case TeachStep.Skill1KillSoldier:
                TeachStepSkill1KillSoldier(step);
                break;
            case TeachStep.LevelUpSkill2:
                TeachStepLevelUpSkill2(step);
                break;
            case TeachStep.UseSkill2:
                TeachStepUseSkill2(step);
                break;
            case TeachStep.Skill2KillSoldier:
                TeachStepSkill2KillSoldier(step);
                break;
            case TeachStep.BuySecondEquip:
                TeachStepBuySecondEquip(step);
                break;
            case TeachStep.LevelUpSecondSkill2:
                TeachStepLevelUpSecondSkill2(step);
                break;
            case TeachStep.MoveTower:
                TeachStepMoveTower(step);
                break;
            case TeachStep.KillSoldierAroundTower:
                TeachStepKillSoldierAroundTower(step);
                break;
            case TeachStep.LevelUpSkill3:
                TeachStepLevelUpSkill3(step);
                break;
            case TeachStep.ShowSkill3:
                TeachStepShowSkill3(step);
                break;
            case TeachStep.MoveBattle:
                TeachStepMoveBattle(step);
                break;
            case TeachStep.KillHero:
                TeachStepKillHero(step);
                break;
            case TeachStep.BattleIntro:
                TeachStepBattleIntro(step);
                break;
            case TeachStep.StartBattle:
                TeachStepStartBattle(step);
                break;
            case TeachStep.EnemyTowerWarn:
                TeachStepEnemyTowerWarn(step);
                break;
            case TeachStep.DestroyTower:
                TeachStepDestroyTower(step);
                break;
            case TeachStep.DestroyBase:
                TeachStepDestroyBase(step);
                break;
        }
        returnStep = step + 1;
        if (returnStep < TeachStep.Max)
            return returnStep;
        return TeachStep.Max;
    }

    void _OnSendTeachStep(TeachStep step)
    {
        // CostTime is the seconds since the previous report, cast to short, and the clock then
        // restarts. The reported step is 100 plus the TeachStep value (KillSoldier, 11, becomes
        // 111). It is sent only when above NewComerSystem.CurStep, so steps already saved are not
        // resent.
        mTeachInfo.CostTime = (short)(Time.time - fCurrentStepStartTime);
        mTeachInfo.JumpOver = 0;
        fCurrentStepStartTime = Time.time;
        int curTeachStep = 100 + (int)step;
        mTeachInfo.TeachStep = (short)curTeachStep;
        //保存当前引导步骤
        if (curTeachStep > TSingleton<NewComerSystem>.GetInstance().CurStep)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REMOTE_TEACH_PARAM, mTeachInfo);

        }
    }
    /// <summary>
    /// 创建小兵进行攻击。
    /// </summary>
    void _CreateSoldierForAttack(int spawnPoint = 36)
    {
        // Team-2 soldier with SOLDIER_BLOOD, with spawnPoint passed for both position arguments.
        // It is then set on the player hero and turned toward the hero's start.
        actor1 = _CreateCharactor(SOLDIER_ROLE_ID, spawnPoint, spawnPoint, 2, SOLDIER_BLOOD);

        if (actor1 == null)
        {
            Debug.LogError("The actor Create Error!!!");
        }

        if (actor1 != null)
        {
            actor1.ChangeCurrentEnemy(mMyActor);
            actor1.transform.LookAt(mHeroInitPosition);
        }
    }

    void _CreateThreeSoldierForUseSkill()
    {
        // Four soldiers spawn at points 52, 37, 38 and 53. If any creation fails, none of them are
        // given a target or turned.
        actor1 = _CreateCharactor(SOLDIER_ROLE_ID, 52, 52, 2, SOLDIER_BLOOD);
        actor2 = _CreateCharactor(SOLDIER_ROLE_ID, 37, 37, 2, SOLDIER_BLOOD);
        actor3 = _CreateCharactor(SOLDIER_ROLE_ID, 38, 38, 2, SOLDIER_BLOOD);
        actor4 = _CreateCharactor(SOLDIER_ROLE_ID, 53, 53, 2, SOLDIER_BLOOD);

        if (actor1 == null || actor2 == null || actor3 == null || actor4 == null)
        {
            Debug.LogError("The actor Create Error!!!");
            return;
        }

        actor1.ChangeCurrentEnemy(mMyActor);
        actor2.ChangeCurrentEnemy(mMyActor);
        actor3.ChangeCurrentEnemy(mMyActor);
        actor4.ChangeCurrentEnemy(mMyActor);

        actor1.transform.LookAt(mHeroInitPosition);
        actor2.transform.LookAt(mHeroInitPosition);
        actor3.transform.LookAt(mHeroInitPosition);
        actor4.transform.LookAt(mHeroInitPosition);

    }
    void _CreateCharactorsForHero()
    {

        // The enemy hero is created on team 2. mBasePosition is still zero here because
        // _InitBulidData runs later, at HeroTipsShow, so LookAt turns the hero toward the world
        // origin.
        enemyHero = _CreateCharactor(ENEMY_HERO_ID, 4, 32, 2, 150);
        if (enemyHero == null)
        {
            Debug.LogError("The actor Create Error!!!");
            return;
        }
        enemyHero.DynamicData.ModifyCurrentValue((int)EACTORDATA.HERO_CURR_DEATH_TIME, 999999);
        enemyHero.transform.LookAt(mBasePosition);
        if (mMyActor != null)
        {
            enemyHero.ChangeCurrentEnemy(mMyActor);
            // The enemy hero is hidden only when mMyActor exists; otherwise it stays visible.
            enemyHero.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 创建小兵进行攻击隔离塔。
    /// </summary>
    void _CreateSoldierForTower()
    {
        // Four soldiers spawn at points 36 to 39 and are placed through SetSoldierState at offsets
        // (-2,0), (0,-2), (-3,0) and (0,-3) from mTowerPosition, facing the hero's start. A failed
        // creation is logged, but SetSoldierState still runs for all four.
        actor1 = _CreateCharactor(SOLDIER_ROLE_ID, 36, 36, 2, SOLDIER_BLOOD);
        actor2 = _CreateCharactor(SOLDIER_ROLE_ID, 37, 37, 2, SOLDIER_BLOOD);
        actor3 = _CreateCharactor(SOLDIER_ROLE_ID, 38, 38, 2, SOLDIER_BLOOD);
        actor4 = _CreateCharactor(SOLDIER_ROLE_ID, 39, 39, 2, SOLDIER_BLOOD);

        if (actor1 == null || actor2 == null || actor3 == null || actor4 == null)
        {
            Debug.LogError("The actor Create Error!!!");
        }

        SetSoldierState(actor1, mTowerPosition, -2, 0, mHeroInitPosition);
        SetSoldierState(actor2, mTowerPosition, 0, -2, mHeroInitPosition);
        SetSoldierState(actor3, mTowerPosition, -3, 0, mHeroInitPosition);
        SetSoldierState(actor4, mTowerPosition, 0, -3, mHeroInitPosition);
    }


    void CheckMoveState()
    {
        // isSuccess turns false when the target is reached. oldTime is a local reset to 0 on each
        // call, and any int modulo 1 is 0, so the guard passes on every frame once (int)(Time.time
        // * 10) is nonzero, from 0.1 s on.
        bool isSuccess = true;
        int oldTime = 0;
        if ((int)(Time.time * 10) % 1 == 0 && ((int)(Time.time * 10) != oldTime))
        {
            oldTime = (int)(Time.time * 10);
            Vector3 tagPos;
            if (CurrentStep == TeachStep.Move)
            {
                tagPos = mHeroInitPosition;
                // Move finishes when the hero is 0.5 or more from where it spawned.
                if (Vector3.Distance(mMyActor.transform.position, tagPos) >= 0.5f)
                {
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    _OnFinishStep(CurrentStep);
                }
            }
            else if (CurrentStep == TeachStep.MoveBase || CurrentStep == TeachStep.MoveTower || CurrentStep == TeachStep.MoveBattle)
            {
                tagPos = mMarkPosition;
                // The arrow follows the hero and points at the mark each frame, and the step
                // finishes within 1.0 of the mark. Example: a hero at (-34.5, 0, 0.5) against the
                // mark at (-35, 0, 0.5) is 0.5 away, so MoveBase finishes.
                mArrowObject.transform.position = mMyActor.transform.position;
                mArrowObject.transform.LookAt(tagPos);
                if (Vector3.Distance(mMyActor.transform.position, tagPos) < 1.0f)
                {
                    isSuccess = false;
                }
                if (!isSuccess)
                {
                    _OnFinishStep(CurrentStep);
                }
            }
        }
    }

    void SetPauseState(bool bState)
    {
        // Clears and refills the list so every current character, spawned soldiers included,
        // receives bState through _SetCharactorState.
        mListActor.Clear();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0; i < mListActor.Count; i++)
        {
            _SetCharactorState(mListActor[i], bState);
        }
    }

    void MoveToTarget()
    {
        // The arrow starts at (0, 1, 0) until CheckMoveState moves it to the hero; the mark goes
        // to the mMarkPosition the caller set.
        SetObjState(mArrowObject, true);
        SetObjState(mMarkObject, true);
        SetPrefabPos(mArrowObject, mArrowPosition);
        SetPrefabPos(mMarkObject, mMarkPosition);
    }

    void AttackSoilder(int spawnPoint = 36)
    {
        // Spawns one soldier, passes false for every character, then passes true for the player
        // hero last, so the hero ends with true.
        _CreateSoldierForAttack(spawnPoint);
        SetPauseState(false);
        _SetCharactorState(mMyActor, true);
    }

    void SetLevelUpButtonState(bool bState)
    {
        if (mBvSkillLevelUp)
        {
            mBvSkillLevelUp.SetLevelUpButtons(bState);
        }
    }

    void StartBattle()
    {
        //角色自动战斗
        _SetCharactorState(mMyActor, true);
        // Reloads the enemy hero's level data, then creates that hero on team 2 with its own id as
        // the last argument.
        ActorLevelDataManager.GetInstance().LoadHerolLevel(ENEMY_HERO_ID);
        _CreateHero(ENEMY_HERO_ID, 2, 4, 2, "420_Xinshou", ENEMY_HERO_ID);
    }

    void _InitBulidData()
    {
        // Only team-1 buildings count. The base tag is fixed at (-35, 0, 0.5), while the tower tag
        // is offset from the tower: a tower at (10, 0, 20) gives (5, 0, 17). With several team-1
        // towers, the last one in the list wins.
        DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0, count = mListActor.Count; i < count; ++i)
        {
            DynamicCharactor tmpActor = mListActor[i];
            if (tmpActor != null && tmpActor.TeamID == 1)
            {
                if (tmpActor.staticData.RoleType == EACTORROLETYPE.BUILDING_MAIN)
                {
                    mBasePosition = tmpActor.transform.position;
                    mBaseTagPosition = new Vector3(-35f, 0, 0.5f);
                }

                if (tmpActor.staticData.RoleType == EACTORROLETYPE.BUILDING)
                {
                    mTowerPosition = tmpActor.transform.position;
                    mTowerTagPosition = new Vector3(mTowerPosition.x - 5, 0, mTowerPosition.z - 3);
                }
            }
        }
    }
    #endregion

}
