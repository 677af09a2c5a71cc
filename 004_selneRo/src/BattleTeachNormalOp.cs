/*
 * Runs a scripted tutorial battle as a step machine over TeachStep. Init creates the tutorial hero
 * and maps enemy towers to their warning-circle effects. InitBattleInfo registers level, loading
 * and battle listeners and fills in both teams. When loading reports 100, the state resets to
 * Welcome. From then on, bag changes, skill level-ups, deaths, HP drops, battle end and a
 * half-second position poll in Update all call _OnFinishStep. That method records the step in
 * finshStepList, reports it through a UI event, runs the step's finish handler through SelectStep
 * and moves CurrentStep on. Only steps before MoveBase are started automatically; Dispose removes
 * the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using galvaTra.Charactor;
using cybeZo;

public class BattleTeachNormalOp : BattleTeachSys
{
    /// <summary>
    /// Order matters: the code compares steps with &lt; and &lt;=. Steps up to DestroyBase move
    /// CurrentStep forward. GlassWarn, KillBossWarn and healBloodWarn are side warnings that are
    /// recorded and shown but never change CurrentStep. Max is the exclusive upper bound every step
    /// must stay below.
    /// </summary>
    public enum TeachStep
    {
        None                = 0,    //无
        Welcome             = 1,    //欢迎提示
        MapIntroduce        = 2,    //地图介绍
		BuyEquip            = 3,    //购买装备
		LevelUpSkill1       = 4,    //技能1升级
        MoveBase            = 5,    //走向基座
        MoveTower           = 6,    //提示靠近一塔
        RemindDestroyTower  = 7,    //提示可以破坏一塔
        EnemyTowerWarn      = 8,    //防御塔檄文
        DestroyTower        = 9,    //击破一塔
        DestroySecondTower  = 10,   //击破二塔
        DestroyBase         = 11,   //击破基座
        GlassWarn           = 12,   //重要水晶被拆毁战斗中断
        KillBossWarn        = 13,   //BOSS击杀警告
        healBloodWarn       = 14,   //血量低了7成的警告
        Max                 = 15,
    }

    /// <summary>
    /// Voice ids are cast to int and passed both to _PlayTeachAudio and to the matching
    /// BattleTeachNormalTipsManager call.
    /// </summary>
    public enum TeachStepVoice
    {
        None = 0,
        WelcomeVoice                = 5047,    //欢迎
        MapIntroduceVoice           = 5048,    //地图介绍
        MapIntroduce1Voice          = 5049,    //地图介绍1
        BuyEquipVoice               = 5050,    //购买装备
        LevelUpSkill1Voice          = 5051,    //技能1升级
        SelectLineVoice = 5051,   //技能1升级
        MoveBaseVoice               = 5052,    //走向基座
        MoveTowerVoice              = 5053,    //提示靠近一塔
        RemindDestroyTowerVoice     = 5054,    //提示可以破坏一塔

        EnemyTowerWarnVoice         = 5055,    //防御塔檄文
        DestroySecondTowerVoice     = 5057,    //击破二塔
        DestroyContinueVoice        = 5058,    //击破继续
        DestroyBaseVoice            = 5059,    //击破基座
        GlassWarnVoice              = 5056,    //重要水晶被拆毁战斗中断
        KillBossWarnVoice           = 5057,    //BOSS击杀警告
        healBloodWarnVoice = 5058,    //血量过低警告
        Max                         = 5059,
    }
    public const int MAX_TEACH_STEP = 200;
    /// <summary>
    /// Role id used to load hero level data, to create the tutorial hero and to choose its default
    /// weapon in OnNotifyStartCreate.
    /// </summary>
    private const int MY_HERO_ID = 224;
    private const int MIN_TOWER_DIS = 3;
    /// <summary>
    /// Range passed to base.ArriveTowerPos for the first enemy towers when Update checks
    /// RemindDestroyTower.
    /// </summary>
    private const int MIN_ENEMY_TOWER_DIS = 16;
    /// <summary>
    /// Tighter range for the same towers, used when Update checks EnemyTowerWarn.
    /// </summary>
    private const int MIN_WARN_ENEMY_TOWER_DIS = 8;
    /// <summary>
    /// Accumulates Time.deltaTime so that Update does its checks only once at least half a second
    /// has passed.
    /// </summary>
    private float addtime;
    /// <summary>
    /// Holds the last BvSkillLevelUp found under the UI root, because each one found overwrites it.
    /// </summary>
    private BvSkillLevelUp mBvSkillLevelUp;
    /// <summary>
    /// Time the last step was reported. CostTime is Time.time minus this value, and it is reset on
    /// every send.
    /// </summary>
    private float fCurrentStepStartTime;
    private float currStepTime;
    /// <summary>
    /// Equipment bag of the active hero, fetched once at battle start and read by
    /// _OnBagSlotItemChanged.
    /// </summary>
    private selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag mHeroBag;
    private TeachStep currentStep;
    /// <summary>
    /// Always currentStep + 1, set by the CurrentStep setter. _OnFinishStep uses it to advance when
    /// the finished step is not ahead of the current one.
    /// </summary>
    private TeachStep nextStep;
    /// <summary>
    /// Last step passed to _OnFinishStep. _InitTeachState resets it to None (Welcome - 1).
    /// </summary>
    private TeachStep achieveStep;
    private DynamicCharactor mMyActor;
    private HeroSkillModel mSkillModel;
    private TeachParam mTeachInfo;
    private int[] Tower1InstanceId = new int[] { 11, 12, 13 };
    private int[] Tower2InstanceId = new int[] { 8, 9, 10 };
    /// <summary>
    /// First enemy towers. Approaching them triggers the remind and warn steps, and a death here
    /// finishes DestroyTower.
    /// </summary>
    private int[] EnemyTower1InstanceId = new int[] { 17, 18, 19 };
    /// <summary>
    /// Second enemy towers. A death here finishes DestroySecondTower. Index i pairs with
    /// EnemyTower1InstanceId[Length - 1 - i], so 16 pairs with 19, 15 with 18 and 14 with 17.
    /// </summary>
    private int[] EnemyTower2InstanceId = new int[] { 16, 15, 14 };
    private int enemyBaseInstanceId = 21;
    /// <summary>
    /// Spawn position of the tutorial hero. Update measures how far the hero has moved from it.
    /// </summary>
    private Vector3 initHeroPos = Vector3.zero;
    /// <summary>
    /// Steps already finished. Each step except DestroyBase is finished at most once because of
    /// this list.
    /// </summary>
    private List<TeachStep> finshStepList = new List<TeachStep>();
    /// <summary>
    /// Steps already started, so that _OnSelectCurrentStep does not replay a step's intro.
    /// </summary>
    private List<TeachStep> mSelectStepList = new List<TeachStep>();
    /// <summary>
    /// Maps an enemy tower's instance id to its warning-circle effect object, which is hidden when
    /// that tower dies.
    /// </summary>
    private Dictionary<int, GameObject> objTowerWranCircleDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps each first enemy tower to its paired second tower; it is filled at battle start.
    /// </summary>
    private Dictionary<int, int> SoliderLineDic = new Dictionary<int, int>();
    /// <summary>
    /// Static, so it is shared across instances. The EnemyTowerWarn and GlassWarn finish handlers
    /// set it, and nothing in this class resets it.
    /// </summary>
    public static TeachStep SpecialStep = TeachStep.None;

    /// <summary>
    /// Multicast callback invoked with the new value each time CurrentStep is set below Max.
    /// </summary>
    static UnityEngine.Events.UnityAction<TeachStep> TeachStepBack = null;
    /// <summary>
    /// Static scratch list that TeachStepMoveBase fills with living enemy heroes before changing
    /// their move speed.
    /// </summary>
    private static List<DynamicCharactor> m_listTmp = new List<DynamicCharactor>();
	/// <summary>
	/// Cleared when the END step is reported in TeachStepDestroyBase and set again when the
	/// AttackBase reply has result 0.
	/// </summary>
	private bool bSendSucceed = true;

    /// <summary>
    /// The setter notifies listeners and recomputes nextStep only for values below Max. For
    /// example, setting MoveBase (5) makes nextStep MoveTower (6).
    /// </summary>
    public TeachStep CurrentStep
    {
        get { return currentStep; }
        private set { 
            currentStep = value;
            if(currentStep < TeachStep.Max)
	        {
				if (TeachStepBack != null)
				{
                    TeachStepBack(currentStep);
				}
                nextStep = (TeachStep)((int)currentStep + 1);
            }
        }
    }

    public override void Dispose()
    {
        _RemoveListener();
    }
    /// <summary>
    /// Delegate.Combine appends the callback, so subscribers run in the order they were added, and
    /// adding the same callback twice makes it run twice.
    /// </summary>
    public static void AddBattleTeachCallback(UnityEngine.Events.UnityAction<TeachStep> callback)
    {
        if (null == TeachStepBack)
        {
            TeachStepBack = callback;
        }
        else
        {
            TeachStepBack = System.Delegate.Combine(TeachStepBack, callback) as UnityAction<TeachStep>; 
        }
    }

    /// <summary>
    /// Delegate.Remove drops the last matching entry. The field becomes null once the last
    /// subscriber is removed.
    /// </summary>
    public static void RemoveBattleTeachCallback(UnityEngine.Events.UnityAction<TeachStep> callback)
    {
        if (null == TeachStepBack)
        {
            return;
        }
        else
        {
            TeachStepBack = System.Delegate.Remove(TeachStepBack, callback) as UnityAction<TeachStep>;
        }
    }

    public override int GetCurrentStep()
    {
        return (int)CurrentStep;
    }
	
	/// <summary>
	/// Finishes whatever step is current, through the normal bookkeeping in _OnFinishStep.
	/// </summary>
	public override void SetFinishStep()
	{
        _OnFinishStep(currentStep);
	}
    /// <summary>
    /// The id is cast without a range check. Ids at or above Max fall outside _OnFinishStep's
    /// bound, and 11 takes the DestroyBase shortcut.
    /// </summary>
    public override void SetFinishStep(int id)
    {
        _OnFinishStep((TeachStep)id);
    }
    /// <summary>
    /// Each tick runs at most one position check, in a fixed order. Every block returns, so a later
    /// check runs only after every earlier one has finished. Nothing runs before CurrentStep
    /// reaches LevelUpSkill1.
    /// </summary>
    public override void Update()
    {
        addtime += Time.deltaTime;
        if (addtime < 0.5f)
            return;

        addtime = 0;

        if (CurrentStep < TeachStep.LevelUpSkill1)
        {
            return;
        }

        //基地过度
        if (!finshStepList.Contains(TeachStep.MoveBase))
        {
            // The local overload returns true once the hero is more than 20 units from its spawn
            // point.
            if (ArriveTowerPos(initHeroPos, 20))
            {
                _OnFinishStep(TeachStep.MoveBase);
            }
            return;
        }

        //一塔
        if (!finshStepList.Contains(TeachStep.MoveTower))
        {
            // The same test with 50 units, so MoveTower needs the hero to go farther out than
            // MoveBase did.
            if (ArriveTowerPos(initHeroPos, 50))
            {
                _OnFinishStep(TeachStep.MoveTower);
            }

            return;
        }

        //可破坏防御塔提示
        if (!finshStepList.Contains(TeachStep.RemindDestroyTower))
        {
            for (int i = 0; i < EnemyTower1InstanceId.Length; i++)
            {
                if (base.ArriveTowerPos(EnemyTower1InstanceId[i], MIN_ENEMY_TOWER_DIS))
                {
                    // Besides being in range of a first enemy tower, the hero must be at a
                    // positive world x.
                    if (BvEventProcess.Instance.CurActiveHero.transform.position.x > 0)
                    {
                        _OnFinishStep(TeachStep.RemindDestroyTower);

                        break;
                    }

                }
            }

            return;
        }

        if (!finshStepList.Contains(TeachStep.EnemyTowerWarn))
        {
            for (int i = 0; i < EnemyTower1InstanceId.Length; i++)
            {
                if (base.ArriveTowerPos(EnemyTower1InstanceId[i], MIN_WARN_ENEMY_TOWER_DIS))
                {
                    _OnFinishStep(TeachStep.EnemyTowerWarn);
                    // Advances one step beyond what _OnFinishStep set. In an in-order run,
                    // CurrentStep goes from EnemyTowerWarn (8) to DestroyTower (9) inside
                    // _OnFinishStep, and this line moves it to DestroySecondTower (10).
                    CurrentStep = nextStep;

                    break;
                }
            }

            return;
        }
    }
    /// <summary>
    /// Waits the given time, tears down the camera root and switches to the LOADING state. The view
    /// it returns to is TEAM_VIEW when offline and GUILD_VIEW when online.
    /// </summary>
    public override IEnumerator _ReturnHall(float time)
    {
        yield return new WaitForSeconds(time);

		if(TSingleton<RemoteManager>.GetInstance().OffLine)
		{
		    GameObject croot = GameObject.Find("camera_root");
		    // DestroyImmediate removes the object at once, while the online branch uses Destroy,
		    // which Unity defers to the end of the frame.
		    UnityEngine.Object.DestroyImmediate(croot);
		    GuideCharactorHelper.GuideEndSet();
		    selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.TEAM_VIEW;
		    TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.LOADING);
		}
		else
		{
		    GameObject croot = GameObject.Find("camera_root");
		    UnityEngine.Object.Destroy(croot);
		    GuideCharactorHelper.GuideEndSet();
		    selneRo.Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.GUILD_VIEW;
		    TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.LOADING);
        }

        // If the newcomer progress has not passed END, it is forced to END, the big step is marked
        // finished and the tutorial type is cleared.
        if (TSingleton<NewComerSystem>.GetInstance().CurStep <= (int)TEACH.END)
        {
            TSingleton<NewComerSystem>.GetInstance().CurStep = (int)TEACH.END;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
            TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value = BattleTeachSys.BattleTeachType.None;
        }
    }

    /// <summary>
    /// Re-enables the left joystick when the main hero respawns, which undoes the disable in
    /// _OnNotifyActorDead. It stays disabled while the battle shop is showing.
    /// </summary>
    void _OnActorRespawn(object sender, System.EventArgs e)
    {
        DynamicCharactor charactor = sender as DynamicCharactor;
        if (null == charactor)
        {
            return;
        }

        if (charactor.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            BattleShopPanel battleShopPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleShopPanel>();

            if (battleShopPanel == null || !battleShopPanel.IsShow)
            {
                EasyJoystickNGUI.Instance(EasyJoystickNGUI.MobileSide.LEFT).enabled = true;
            }
        }
    }

    /// <summary>
    /// Must run before battle start: it fills objTowerWranCircleDic, which tower deaths read, and
    /// records initHeroPos, which Update reads.
    /// </summary>
    public override void Init()
    {
        _InitComponent();
        OnNotifyStartCreate();
    }
    public override void InitBattleInfo()
    {
        _InitListener();

        SetTeamInfo();
    }
    /// <summary>
    /// Has an effect only while the current step is BuyEquip; any other step is left alone.
    /// </summary>
    public override void AutoSetFinishStep()
    {       
        if (CurrentStep == TeachStep.BuyEquip)
        {
            _OnFinishStep(CurrentStep);
        }
    }
    private void _InitComponent()
    {
        GameObject go = GameObject.Find("Animation");
        if (go != null)
        {
            Animation animation = go.animation;
        }
        // Dictionary.Add throws on a repeated key, so _InitComponent can run only once per
        // instance. An effect that GameObject.Find does not find is stored as null.
        for (int i = 0; i < EnemyTower2InstanceId.Length; i++)
        {
            // i = 0..2 looks up XSYD_TX_MB1..MB3 for second towers 16, 15 and 14.
            GameObject objWarnCircle = GameObject.Find("object_level_root/logic_root/effect/XSYD_TX_MB" + (i + 1));
            objTowerWranCircleDic.Add(EnemyTower2InstanceId[i], objWarnCircle);
        }

        for (int i = 0; i < EnemyTower1InstanceId.Length; i++)
        {
            // The offset of 4 looks up XSYD_TX_MB4..MB6 for first towers 17, 18 and 19.
            GameObject objWarnCircle = GameObject.Find("object_level_root/logic_root/effect/XSYD_TX_MB" + (i + 4));
            objTowerWranCircleDic.Add(EnemyTower1InstanceId[i], objWarnCircle);
        }

        // Starts the timer used for the first step's CostTime.
        fCurrentStepStartTime = Time.time;
        mTeachInfo = new TeachParam();
    }
    /// <summary>
    /// Pairs one for one with _RemoveListener. The bag-slot listener is added later, in
    /// _OnBattleStart, once the active hero is known.
    /// </summary>
    private void _InitListener()
    {
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStart);

        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DIE, _OnNotifyActorDead);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_ATTRIBUTE_CHANGE, _OnNotifyDamage);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_RESPAWN, _OnActorRespawn);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);



        //初始化当前阶段        
        TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.AddListener(OnSelfLoadingProgressChanged);
    }
    private void _RemoveListener()
    {
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStart);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DIE, _OnNotifyActorDead);

        // Removed under the main hero id, while _OnBattleStart adds it under the active hero's
        // instance id.
        TSingleton<BattlePlayerBagManager>.GetInstance().RemoveBattleBagSlotChangeListener(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID(), _OnBagSlotItemChanged);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_ATTRIBUTE_CHANGE, _OnNotifyDamage);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_RESPAWN, _OnActorRespawn);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);

        TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.RemoveListener(OnSelfLoadingProgressChanged);

    }
    /// <summary>
    /// Unhooks both skill listeners once either skill levels up, so LevelUpSkill1 is finished by
    /// the first level-up. mSkillModel ends up holding the second skill's model.
    /// </summary>
    private void RemoveSkillListener()
    {
		mSkillModel = mMyActor.GetSkillModelByIndex(0);	
		if(mSkillModel != null)
		{
            mSkillModel.level.RemoveListener(_OnSkill1LevelChanged);
		}
        mSkillModel = mMyActor.GetSkillModelByIndex(1);
        if (mSkillModel != null)
        {
            mSkillModel.level.RemoveListener(_OnSkill2LevelChanged);
        }
    }
    /// <summary>
    /// Clears both step lists, zeroes the shared BattleTeachSys step and starts at Welcome.
    /// achieveStep becomes Welcome - 1, which is None.
    /// </summary>
    private void _InitTeachState()
    {
        finshStepList.Clear();
        mSelectStepList.Clear();
        TSingleton<BattleTeachSys>.GetInstance().currentStep = 0;
        CurrentStep = TeachStep.Welcome;
        achieveStep = CurrentStep - 1;
        _OnSelectCurrentStep(CurrentStep);
    }

    void OnSelfLoadingProgressChanged(int cur, int last)
    {
        // Every progress report at or above 100 resets the tutorial state again.
        if (cur >= 100)
        {
            Debug.Log("OnSelfLoadingProgressChanged.....");
            _InitTeachState();
        }
    }


    /// <summary>
    /// Loads level data for MY_HERO_ID, spawns the hero with the given spawn arguments and gives it
    /// its default weapon. It records the spawn position for Update and then initializes every
    /// skill button component under the 2D UI root.
    /// </summary>
    private void OnNotifyStartCreate()
    {
        TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(MY_HERO_ID, false);
        DynamicCharactor characotr = _CreateHero(MY_HERO_ID, 52, 52, 1, string.Empty, 211);
        TSingleton<BattleTeachSys>.GetInstance().heroID = 211;
        if (characotr != null)
        {
            int nInitWeaponID = WeaponHelper.GetHeroDefaultWeaponID(MY_HERO_ID);
            _InitWeapon(characotr, nInitWeaponID);
            mMyActor = characotr;
            base.SetCharactor(mMyActor);
			initHeroPos = mMyActor.transform.position;
        }

        GameObject goUIRoot = GameObject.Find("UI Root (2D)");
        if (goUIRoot != null)
        {
            SkillButtonController[] skillbtns = goUIRoot.GetComponentsInChildren<SkillButtonController>();
            foreach (SkillButtonController skillbtn in skillbtns)
            {
                skillbtn.InitSkill();
            }

            BvSkillLevelUp[] skillLevelUps = goUIRoot.GetComponentsInChildren<BvSkillLevelUp>();
            foreach (BvSkillLevelUp skillLevelUp in skillLevelUps)
            {
                this.mBvSkillLevelUp = skillLevelUp;
                skillLevelUp.InitSkill();
            }

            SkillButtonOperate[] skillOperateBtns = goUIRoot.GetComponentsInChildren<SkillButtonOperate>();
            foreach (SkillButtonOperate skillbtn in skillOperateBtns)
            {
                skillbtn.InitSkill();
            }
        }
    }

    /// <summary>
    /// Builds the blue team from HeroPlayerIdArr at instance ids 0..n-1, plus the player's first
    /// selected hero at instance 23 under the user's charId. It builds the red team from
    /// HeroEnemyIdArr at instance i + 3, so enemy index 0 becomes instance 3. It pushes both teams
    /// to CombatDataRemoteManager and then attaches each hero's data to the combat character
    /// registered under its charID.
    /// </summary>
    private void SetTeamInfo()
    {
        List<DynamicCharactor> list = new List<DynamicCharactor>();
        
        //初始化双方基本信息
        List<CombatTeamInfo> infoList = new List<CombatTeamInfo>();
        CombatTeamInfo mBlueInfo = new CombatTeamInfo();
        CombatTeamInfo mRedInfo = new CombatTeamInfo();
        List<CharHeroData> mHeroList = new List<CharHeroData>();

        for (int i = 0, Length = HeroPlayerIdArr.Length; i < Length; i++)
        {
            int HeroId = HeroPlayerIdArr[i];
            // For scripted heroes the hero id also serves as the charID, which the lookup loop at
            // the end matches on.
            int charID = HeroId;
            SetCombatTeamInfo(HeroId, i, 1, charID, mBlueInfo, mHeroList);
        }

        int heroId = TSingleton<UserData>.GetInstance().selectedheroList[0];

        int charID1 = TSingleton<UserData>.GetInstance().charId;
        SetCombatTeamInfo(heroId, 23, 1, charID1, mBlueInfo, mHeroList);
        for (int i = 0, Length = HeroEnemyIdArr.Length; i < Length; i++)
        {
            int HeroId = HeroEnemyIdArr[i];
            int charID = HeroId;
            SetCombatTeamInfo(HeroId, i + 3, 2, charID, mRedInfo, mHeroList);
        }
        infoList.Add(mBlueInfo);
        infoList.Add(mRedInfo);

        //加入到PVe战斗列表的测试人物信息中
        TSingleton<CombatDataRemoteManager>.GetInstance().UpdatePveTeamMsg(infoList);

        for (int i = 0; i < mHeroList.Count; i++)
        {
            CombatCharInfo cFInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(mHeroList[i].hero_charID);
            if (null != cFInfo)
            {
                cFInfo.setHeroInfo(mHeroList[i]);
            }
        }
    }

    /// <summary>
    /// Every hero starts at level 1 with its default skin and its level-based weapon. teamid is
    /// rewritten on each call with the same team value.
    /// </summary>
    private void SetCombatTeamInfo(int heroRoleId, int instanceId, int teamID, int charID, CombatTeamInfo mInfo, List<CharHeroData> mHeroList)
    {
        DynamicCharactorData staticdata = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroRoleId);

        CombatCharInfo charInfo = new CombatCharInfo();
        charInfo.setCharInfo(charID, staticdata.Name);

        int HeroId = heroRoleId;
        int heroLevel = 1;
        int heroAppID = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(HeroId);
        int useWeaponID = WeaponHelper.GetHeroLevelWeaponID(HeroId);

        CharHeroData heroData = new CharHeroData(HeroId, instanceId, heroLevel, heroAppID);
        heroData.hero_charID = charID;
        heroData.useWeaponID = useWeaponID;
        mHeroList.Add(heroData);

        mInfo.teamid = teamID;
        mInfo.setCharInfo(charInfo);
    }

    /// <summary>
    /// Returns null when AddRole fails; otherwise the new character has its default weapon
    /// equipped.
    /// </summary>
    public DynamicCharactor _CreateCharactor(int RoleId, int RespawnPoint, int SpawnPoint, int TeamId)
    {
        DynamicCharactor characotr = CharactorHelper.AddRole(RoleId, RespawnPoint, SpawnPoint, TeamId, 0);
        if (null != characotr)
        {
            int nInitWeaponID = WeaponHelper.GetHeroDefaultWeaponID(RoleId);
            _InitWeapon(characotr, nInitWeaponID);

            return characotr;
        }

        return null;
    }

    /// <summary>
    /// Acts only when the started flag is true, and unsubscribes itself at once so the setup runs a
    /// single time. It unpauses heroes, hooks bag, skill-level and HP listeners on the active hero,
    /// and replaces mMyActor with that hero.
    /// </summary>
    void _OnBattleStart(bool cur, bool blast)
    {
        if (cur == true)
        {
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStart);
            Debug.Log("battleStart........");
            SetPuaseGameState(false);
            if (BvEventProcess.Instance.CurActiveHero != null)
            {
                TSingleton<BattlePlayerBagManager>.GetInstance().AddBattleBagSlotChangeListener(BvEventProcess.Instance.CurActiveHero.InstanceID, _OnBagSlotItemChanged);
                if (null == mHeroBag)
                {
                    mHeroBag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.HERO_EQUIP_BAG);
                }

                mMyActor = BvEventProcess.Instance.CurActiveHero;
                mSkillModel = mMyActor.GetSkillModelByIndex(0);
                //监听技能升级
                if (mSkillModel != null)
                {
                    mSkillModel.level.AddListener(_OnSkill1LevelChanged);
                }
                mSkillModel = mMyActor.GetSkillModelByIndex(1);
                if (mSkillModel != null)
                {
                    mSkillModel.level.AddListener(_OnSkill2LevelChanged);
                }
				
				mMyActor.DynamicData.AddDataChangeListener(APEnum.EAP_ID.EAP_CURHP, updateBlood);
				mMyActor.DynamicData.AddDataChangeListener(APEnum.EAP_ID.EAP_MAXHP, updateBlood);
            }
			// Clears STATE_NGOD on each second enemy tower and records its pairing. When a first
			// tower dies, _OnNotifyActorDead sets the flag back to true on the paired second
			// tower.
			for (int i = 0; i < EnemyTower2InstanceId.Length; i++)
            {
                DynamicCharactor angent = DynamicCharactorMgr.GetInstance().FindCharactor(EnemyTower2InstanceId[i]);
                angent.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NGOD, false);
				SoliderLineDic.Add(EnemyTower1InstanceId[EnemyTower2InstanceId.Length - i - 1], EnemyTower2InstanceId[i]);
            }
            
			// The base's STATE_NGOD is cleared here, and it is set back to true when any second
			// tower dies.
			DynamicCharactor basecharactor = DynamicCharactorMgr.GetInstance().FindCharactor(enemyBaseInstanceId);
			basecharactor.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NGOD, false);
	    }
    }

    /// <summary>
    /// Any change to a slot that exists re-enables movement. The BuyEquip step finishes on the
    /// first such change while it is current, and the listener is then removed.
    /// </summary>
    void _OnBagSlotItemChanged(int slotIndex)
    {
        if (null != mHeroBag)
        {
            PlayerBagSlot slot = mHeroBag.getSlot(slotIndex);
            if (null != slot)
            {
                EasyJoystickNGUI.Instance(EasyJoystickNGUI.MobileSide.LEFT).enabled = true;
                _SetCharactorState(mMyActor, true);

                if (CurrentStep == TeachStep.BuyEquip)
                {
                    _OnFinishStep(CurrentStep);
                    TSingleton<BattlePlayerBagManager>.GetInstance().RemoveBattleBagSlotChangeListener(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID(), _OnBagSlotItemChanged);
                }
            }
        }
    }

    /// <summary>
    /// For team 2 buildings, second towers are checked first, then first towers; any other team 2
    /// building still finishes DestroyTower. For example, when tower 18 dies its circle is hidden,
    /// SoliderLineDic[18] (tower 15) gets STATE_NGOD set to true, and DestroyTower finishes.
    /// Circles and flags are updated for every tower, even after the step itself has been recorded.
    /// </summary>
    void _OnNotifyActorDead(object sender, System.EventArgs args)
    {
        DynamicCharactor dead = sender as DynamicCharactor;
        if (null == dead)
        {
            return;
        }

        DeadEventArgs deadargs = args as DeadEventArgs;

        if (null == deadargs)
        {
            return;
        }
        else
        {
            if (dead.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.BUILDING && dead.TeamID == 2)   //死亡为敌人防御塔
            {
                for (int i = 0; i < EnemyTower2InstanceId.Length; i++)
                {
                    if (dead.InstanceID == EnemyTower2InstanceId[i])
                    {
                        objTowerWranCircleDic[EnemyTower2InstanceId[i]].SetActive(false);
                        DynamicCharactor basecharactor = DynamicCharactorMgr.GetInstance().FindCharactor(enemyBaseInstanceId);
                        basecharactor.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NGOD, true);
                        _OnFinishStep(TeachStep.DestroySecondTower);
                        return;
                    }
                }

                for (int i = 0; i < EnemyTower1InstanceId.Length; i++)
                {
                    if (dead.InstanceID == EnemyTower1InstanceId[i])
                    {
                        objTowerWranCircleDic[EnemyTower1InstanceId[i]].SetActive(false);
                        DynamicCharactor angent = DynamicCharactorMgr.GetInstance().FindCharactor(SoliderLineDic[EnemyTower1InstanceId[i]]);
                        angent.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NGOD, true);
                        _OnFinishStep(TeachStep.DestroyTower);
                        return;
                    }
                }
                _OnFinishStep(TeachStep.DestroyTower);
            }
            else if (dead.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.BOSS && deadargs.iAttackActorID == mMyActor.InstanceID)
            {
                _OnFinishStep(TeachStep.KillBossWarn);
            }
        }

        // Disables the joystick when the main hero dies; _OnActorRespawn turns it back on. Tower
        // deaths return earlier, and buildings never match the main hero.
        if (dead.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            EasyJoystickNGUI.Instance(EasyJoystickNGUI.MobileSide.LEFT).enabled = false;
        }
    }

    void _OnNotifyDamage(object sender, System.EventArgs args)
    {
        DynamicCharactor attacker = sender as DynamicCharactor;
        if (null == attacker)
        {
            return;
        }
        DamageInfo dargs = args as DamageInfo;
        if (null == dargs)
        {
            return;
        }

        DynamicCharactor defender = DynamicCharactorMgr.GetInstance().FindCharactor(dargs.iDefencerID);
        if (null == defender || false == defender.Alive.Value)
        {
            return;
        }
    }

    void _OnBattleEnd(object sender, System.EventArgs args)
    {
        // DestroyBase bypasses the finished-list check in _OnFinishStep, so each battle-end event
        // runs its finish handler.
        _OnFinishStep(TeachStep.DestroyBase);
    }

    /// <summary>
    /// A level-up counts only once CurrentStep has reached LevelUpSkill1. Earlier level-ups are
    /// ignored, and the listener stays attached.
    /// </summary>
    void _OnSkill1LevelChanged(int cur, int last)
    {
        if (cur > 0 && CurrentStep >= TeachStep.LevelUpSkill1)
        {
            _OnFinishStep(TeachStep.LevelUpSkill1);
            RemoveSkillListener();
        }
    }
    void _OnSkill2LevelChanged(int cur, int last)
    {
        if (cur > 0 && CurrentStep >= TeachStep.LevelUpSkill1)
        {
            _OnFinishStep(TeachStep.LevelUpSkill1);
            RemoveSkillListener();
        }
    }
    /// <summary>
    /// Runs on any change to current or max HP. A max HP of 0 or less is clamped to 1 to avoid
    /// dividing by zero. For example, 290 / 1000 = 0.29 is below 0.3, so the warning fires,
    /// STATE_NGOD is cleared on the hero and both listeners are removed, which makes the warning
    /// fire once.
    /// </summary>
    private void updateBlood(int cur, int last)
    {
        if (mMyActor == null || mMyActor.DynamicData == null)
            return;
        int curHp = 0;
        if (!mMyActor.DynamicData.GetValue(APEnum.EAP_ID.EAP_CURHP, out curHp))
            return;

        int maxHp = 0;
        if (!mMyActor.DynamicData.GetValue(APEnum.EAP_ID.EAP_MAXHP, out maxHp))
            return;

        if (maxHp <= 0)
        {
            maxHp = 1;
        }

        if ((float)(1.0f * curHp / maxHp) < 0.3)
        {
            _OnFinishStep(TeachStep.healBloodWarn);
            mMyActor.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NGOD, false);
				
			mMyActor.DynamicData.RemoveDataChangeListener(APEnum.EAP_ID.EAP_CURHP, updateBlood);
            mMyActor.DynamicData.RemoveDataChangeListener(APEnum.EAP_ID.EAP_MAXHP, updateBlood);
        }
    }

    /// <summary>
    /// Handles a step reply only for AttackBase. Result 0 shows the base-destroyed tip; any other
    /// result looks up the error text and opens a message box that offers AgainSendTeachStep.
    /// </summary>
    private void NotifyTeachStep(System.Object param)
    {
        TeachStepParam packet = (TeachStepParam)param;

        if (packet.teachStep == (int)TEACH.AttackBase)
        {
            if (packet.result == 0)
            {
                BattleTeachNormalTipsManager.Instance.DestroyEnemyBase();

                bSendSucceed = true;
            }
            else
            {
                ErrorData errorData;
                TSingleton<ErrorManager>.GetInstance().GetData(packet.result, out errorData);
                if (null != errorData)
                {
                    MessageCallBackParam callBackParam = new MessageCallBackParam();
                    callBackParam.message = errorData.ErrorDesc;
                    callBackParam.callback = AgainSendTeachStep;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_OPEN_ASK_MESSAGE_BOX, callBackParam);
                }
            }
        }
    }

    /// <summary>
    /// Reconnects first if the game socket is missing or disconnected: an existing socket is
    /// disposed with auto-reconnect enabled, and a missing one triggers ReConnectGameServer. It
    /// then re-raises the last mTeachInfo.
    /// </summary>
    private void AgainSendTeachStep()
    {
        if (null == TSingleton<RemoteManager>.GetInstance().gameSocket ||
            !TSingleton<RemoteManager>.GetInstance().gameSocket.Isconnected())
        {
            if (null != TSingleton<RemoteManager>.GetInstance().gameSocket)
            {
                TSingleton<SocketExceptionMgr>.GetInstance().IsAutoConnectPublishServer = true;
                TSingleton<RemoteManager>.GetInstance().Dispose();
            }
            else
                TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
        }

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_UPDATA_STEP, mTeachInfo);
        Debug.Log("mTeachInfo==" + mTeachInfo.TeachStep + " time==" + Time.time);
    }
    //第1步
    private void TeachStepWelcome(bool bFinish)
    {
        if (!bFinish)
        {
            int nTeachStepVoice = (int)TeachStepVoice.WelcomeVoice;
            _PlayTeachAudio(nTeachStepVoice);
            BattleTeachNormalTipsManager.Instance.WelcomeTips(nTeachStepVoice);
        }
    }
    //第2步
    private void TeachStepMapIntroduce(bool bFinish)
    {
        if (!bFinish)
        {
            int nTeachStepVoice = (int)TeachStepVoice.MapIntroduceVoice;
            _PlayTeachAudio(nTeachStepVoice);
            BattleTeachNormalTipsManager.Instance.MapIntroduce(nTeachStepVoice);
        }
    }

    //第3步
    void TeachStepBuyEquip(bool bFinish)
    {
        if (!bFinish)
        {
            _PlayTeachAudio((int)TeachStepVoice.BuyEquipVoice);
            // As the base training's hero show: the hero gets gold to buy with, and the builds recommended beside the
            // shop's button are asked for.
            int money = 0;
            // Tops the hero up with 200 PKCOIN only if its balance is zero or less, so a hero that
            // already has coins keeps what it has.
            mMyActor.DynamicData.GetValue((int)EDynamicDataType.PKCOIN, out money);
            if (money <= 0)
                mMyActor.DynamicData.ModifyCurrentValue((int)EDynamicDataType.PKCOIN, 200);
            TSingleton<PrepareBattleManager>.GetInstance().ReqPrepareBattleEquitmentList();
            BattleTeachNormalTipsManager.Instance.BuyRecommonEquip();
        }
        else
        {
            // When the step finishes, movement is restored, in case no bag change did this first.
            EasyJoystickNGUI.Instance(EasyJoystickNGUI.MobileSide.LEFT).enabled = true;
            _SetCharactorState(mMyActor, true);
        }
    }
    //第4步
    void TeachStepLevelUpSkill1(bool bFinish)
    {
        if (!bFinish)
        {
            _PlayTeachAudio((int)TeachStepVoice.LevelUpSkill1Voice);
            BattleTeachNormalTipsManager.Instance.LevelUpSkill1();
        }
        else
        {
            BattleTeachNormalTipsManager.Instance.FinishLevelUpSkill1();
        }
    }
    //第5步
    void TeachStepMoveBase(bool bFinish)
    {
        if (bFinish)
        {
            _PlayTeachAudio((int)TeachStepVoice.MoveBaseVoice);
            BattleTeachNormalTipsManager.Instance.MoveBaseTarget();
            TSingleton<BattleTeachSys>.GetInstance().currentStep = 5;

            SetPuaseGameState(true);

            m_listTmp.Clear();
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun((charactor) =>
            {

                if (CharactorHelper.IsValid(charactor) == false)
                {
                    return false;
                }

                if (charactor.TeamID == mMyActor.TeamID)
                {
                    return false;
                }
                if (charactor.staticData.RoleType != evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO)
                {
                    return false;
                }

                return true;
            }, m_listTmp);
        }

        // This loop sits outside the if, so it acts on whatever m_listTmp holds. Each enemy's move
        // speed is read and half of it is passed to ModifyBaseValue; for example, 350 gives 175.
        for (int i = 0; i < m_listTmp.Count; i++)
        {
            int value = 0;
            m_listTmp[i].DynamicData.GetValue(APEnum.EAP_ID.EAP_MOVESPEED, out value);
            m_listTmp[i].DynamicData.ModifyBaseValue(APEnum.EAP_ID.EAP_MOVESPEED, (int)(value * 0.5f));
        }		
    }
    //第6步
    void TeachStepMoveTower(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }

        _PlayTeachAudio((int)TeachStepVoice.MoveTowerVoice);
        BattleTeachNormalTipsManager.Instance.MoveTower();
    }
    //第7步
    void TeachStepRemindDestroyTower(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        _PlayTeachAudio((int)TeachStepVoice.RemindDestroyTowerVoice);
        BattleTeachNormalTipsManager.Instance.RemindDestroyTower();
    }
    //第8步
    void TeachStepEnemyTowerWarn(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        // The tutorial hero gets state false before the warning plays, and SpecialStep records
        // that this warning is showing.
        _SetCharactorState(mMyActor, false);

        int nTeachStepVoice = (int)TeachStepVoice.EnemyTowerWarnVoice;

		_PlayTeachAudio(nTeachStepVoice);
        SpecialStep = TeachStep.EnemyTowerWarn;

        BattleTeachNormalTipsManager.Instance.EnemyTowerWarn(nTeachStepVoice);
		
    }

    //第14步
    void TeachStepHealBloodWarn(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        BattleTeachNormalTipsManager.Instance.HealBloodWarn();
    }

    //第13步
    void TeachStepKillBossWarn(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        BattleTeachNormalTipsManager.Instance.KillBoss();
    }

    //第12步
    void TeachStepGlassWarn(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        // Same pattern as the tower warning: the hero gets state false, the voice plays and
        // SpecialStep is set.
        _SetCharactorState(mMyActor, false);
        int nTeachStepVoice = (int)TeachStepVoice.GlassWarnVoice;
        //播放语言
        _PlayTeachAudio(nTeachStepVoice);
        BattleTeachNormalTipsManager.Instance.GlassWarn(nTeachStepVoice);
        SpecialStep = TeachStep.GlassWarn;
    }

    //第9步
    void TeachStepDestroyTower(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        BattleTeachNormalTipsManager.Instance.DestroyEnemyTower();
    }

    //第10步
    void TeachStepDestroySecondTower(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        _PlayTeachAudio((int)TeachStepVoice.DestroySecondTowerVoice);
        BattleTeachNormalTipsManager.Instance.DestroySecondEnemyTower((int)TeachStepVoice.DestroySecondTowerVoice);
    }
    //第11步
    void TeachStepDestroyBase(bool bFinish)
    {
        if (!bFinish)
        {
            return;
        }
        BattleTeachNormalTipsManager.Instance.DestroyEnemyBase();

        // Reports END with the seconds elapsed since the last step was sent, and marks the send as
        // pending until a success reply arrives.
        if (TSingleton<NewComerSystem>.GetInstance().CurStep <= (int)TEACH.END)
        {
            mTeachInfo.CostTime = (int)(Time.time - fCurrentStepStartTime);
            mTeachInfo.TeachStep = (int)TEACH.END;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_UPDATA_STEP, mTeachInfo);

			bSendSucceed = false;
        }
    }

    /// <summary>
    /// Starts a step once: steps already finished or already started are skipped. Steps up to
    /// DestroyBase also become CurrentStep; side warnings only run their start handler.
    /// </summary>
    void _OnSelectCurrentStep(TeachStep step)
    {
        if (finshStepList.Contains(step))
            return;
        if(mSelectStepList.Contains(step))
            return;

        if (step < TeachStep.Max)
        {
            if (step <= TeachStep.DestroyBase)
            {
                CurrentStep = step;
            }
            mSelectStepList.Add(step);
            SelectStep(step, false);
        }
    }

    /// <summary>
    /// Records, reports and runs the finish handler, then advances. If the finished step is not
    /// ahead of CurrentStep, CurrentStep moves to nextStep; for example, finishing BuyEquip (3)
    /// while on it gives LevelUpSkill1 (4). If it is ahead, CurrentStep jumps past it; for example,
    /// finishing DestroyTower (9) while on MoveBase (5) gives 10. Side warnings above DestroyBase
    /// leave CurrentStep unchanged.
    /// </summary>
    void _OnFinishStep(TeachStep step)
    {
        // DestroyBase is handled before the duplicate check: it is not recorded and not sent, so
        // its finish handler can run more than once.
        if (step == TeachStep.DestroyBase)
        {
            SelectStep(step, true);
            return;
        }
        if (finshStepList.Contains(step))
            return;

        if (step < TeachStep.Max)
       {
            achieveStep = step;
            Debug.Log("-----------------Finish " + step + "----------------------");
            //第1时间停掉当前显示，不能让提示证在提示着，影响用户阅读或观看全局
            BattleTeachNormalTipsManager.Instance.StopCoroutine();
            //这一步提示执行完了，发送给服务器结束信息
            _OnSendTeachStep(step);
  
            //这一步执行完了，把这一步加入完成步骤中
            finshStepList.Add(step);
            // Runs after the step is added to finshStepList, so code triggered by the finish
            // handler already sees the step as done.
            SelectStep(step, true);
            //如果当前步骤小于12说明是在这个地图完成
            if (step <= TeachStep.DestroyBase)
            {
                //如果这个步骤比当前步骤小，就赋值为下一步
                if (step <= CurrentStep)
                {
                    CurrentStep = nextStep;
                }//否则，赋值为这一步的下一步
                else
                {
                    CurrentStep = step + 1;
                }
            }
            // Only steps before MoveBase are started automatically. From MoveBase on, progress
            // depends on Update and on event handlers.
            if (CurrentStep < TeachStep.MoveBase)
            {
                _OnSelectCurrentStep(CurrentStep);
            }
        }
    }

    /// <summary>
    /// Maps each step to its handler; None, Max and unknown values do nothing.
    /// </summary>
    void SelectStep(TeachStep step, bool bFinish)
    {
        TeachStep temp = step;
        switch (temp)
        {
            case TeachStep.Welcome:
                {
                    TeachStepWelcome(bFinish);
                    break;
                }
            case TeachStep.MapIntroduce:
                {
                    TeachStepMapIntroduce(bFinish);
                    break;
                }
            case TeachStep.BuyEquip:
                {
                    TeachStepBuyEquip(bFinish);
                    break;
                }
            case TeachStep.LevelUpSkill1:
                {
                    TeachStepLevelUpSkill1(bFinish);
                    break;
                }
            case TeachStep.MoveBase:
                {
                    TeachStepMoveBase(bFinish);
                    break;
                }
            case TeachStep.MoveTower:
                {
                    TeachStepMoveTower(bFinish);
                    break;
                }
            case TeachStep.RemindDestroyTower:
                {
                    TeachStepRemindDestroyTower(bFinish);
                    break;
                }
            case TeachStep.EnemyTowerWarn:
                {
                    TeachStepEnemyTowerWarn(bFinish);
                    break;
                }
            case TeachStep.DestroyTower:
                {
                    TeachStepDestroyTower(bFinish);
                    break;
                }
            case TeachStep.DestroySecondTower:
                {
                    TeachStepDestroySecondTower(bFinish);
                    break;
                }
            case TeachStep.DestroyBase:
                {
                    TeachStepDestroyBase(bFinish);
                    break;
                }
            case TeachStep.GlassWarn:
                {
                    TeachStepGlassWarn(bFinish);
                    break;
                }
            case TeachStep.healBloodWarn:
                {
                    TeachStepHealBloodWarn(bFinish);
                    break;
                }
            case TeachStep.KillBossWarn:
                {
                    TeachStepKillBossWarn(bFinish);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// CostTime is the seconds since the previous send, truncated to short, and the timer restarts.
    /// The sent id is TEACH.BEGIN + step, so MoveTower (6) sends BEGIN + 6. The update is raised
    /// only if that id is above the newcomer system's current step, so steps already passed are not
    /// sent again.
    /// </summary>
    void _OnSendTeachStep(TeachStep step)
    {
        mTeachInfo.CostTime = (short)(Time.time - fCurrentStepStartTime);
        mTeachInfo.JumpOver = 0;
        fCurrentStepStartTime = Time.time;
		
        int nTeachStepID = (int)(TEACH.BEGIN) + (int)step;
        mTeachInfo.TeachStep = (short)nTeachStepID;

        if (nTeachStepID > TSingleton<NewComerSystem>.GetInstance().CurStep)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.EVENT_UPDATA_STEP, mTeachInfo);
        }
    }
    /// <summary>
    /// 暂停游戏
    /// </summary>
    private void SetPuaseGameState(bool state)
    {
        List<DynamicCharactor> list = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(list);
        for (int i = 0, Length = list.Count; i < Length; i++)
        {
            DynamicCharactor character = list[i];
            if (character != null && character.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HERO && character.Alive.Value)
            {
                _SetCharactorState(character, state);
            }
        }
    }

    /// <summary>
    /// Unlike the name, this returns true only when the active hero is strictly farther than
    /// miniDistance from pos. At 20.5 units with a limit of 20 it returns true; at exactly 20 it
    /// returns false.
    /// </summary>
    bool ArriveTowerPos(Vector3 pos, int miniDistance)
    {
        float dis = 0.0f;
        dis = Vector3.Distance(BvEventProcess.Instance.CurActiveHero.transform.position, pos);
        if (dis > miniDistance)
        {
            return true;
        }

        return false;
    }

}
