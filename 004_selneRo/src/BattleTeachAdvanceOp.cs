/*
 * Runs an in-battle tutorial as a chain of TeachStep stages. It spawns the player's hero, an enemy
 * hero and waves of soldiers, then advances as battle events show the player doing each action.
 * Deaths, joystick moves, target changes and drag attacks call _OnFinishStep, which accepts only
 * the current step. It reports progress, runs the finishing half of that step's handler and the
 * starting half of the next, then moves CurrentStep forward. Init builds the scene and
 * InitBattleInfo subscribes listeners, but the chain starts only when loading progress reaches
 * 100. Update replays prompts every ten seconds and spawns delayed soldier waves, a step-300
 * report may be sent at the end, and Dispose unsubscribes the listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using Project = selneRo.Project;
using GameLogic = selneRo.GameLogic;

public class BattleTeachAdvanceOp : BattleTeachSys
{
    /// <summary>
    /// Stages in play order. CurrentStep's setter moves on by adding 1, so the numeric order from
    /// Welcome to UseSkil3KillHero is the tutorial order, and reordering or inserting members
    /// changes the flow. Reaching Max ends the chain, and SelectStep has no case for None, Max or
    /// Defend.
    /// </summary>
    public enum TeachStep
    {
        None=0,
        Welcome = 1,
        IntroBg=2,
        StartTeach=3,
        SwitchSoldierOnce=4,
        SwitchSoldierTwice=5,
        SwitchHeroOnce=6,
        StartUseSkill2=7,
        UseSkill2Once=8,
        UseSkill2Twice=9,
        UseSkill2Third=10,
        CancelSkill=11,
        LeaveSkillButton=12,
        UseSkil3KillHero=13,
        Max=14,
        Defend=15,//the tips manager's joystick step; the chain above stops at Max and never reaches it
    }
    /// <summary>
    /// Audio IDs passed to _PlayTeachAudio and to the audio controller's length lookup. The names
    /// do not map one-to-one onto TeachStep. There is no SwitchSoldierThird step; its voice is
    /// played from the target-change handler during SwitchHeroOnce. Max is the voice played when
    /// the final step finishes.
    /// </summary>
    public enum TeachStepVoice
    {
        None = 0,
        WelcomeVoice = 5059,
        IntroBgVoice = 5060,
        StartTeachVoice = 5061,
        SwitchSoldierOnceVoice = 5062,
        SwitchSoldierTwiceVoice = 5063,
        SwitchSoldierThirdVoice = 5064,
        SwitchHeroOnceVoice = 5065,
        StartUseSkill2Voice = 5066,
        UseSkill2OnceVoice = 5067,
        UseSkill2TwiceVoice = 5068,
        UseSkill2ThirdVoice = 5069,
        CancelSkillVoice = 5068,
        UseSkil3KillHeroVoice = 5070,
        Max = 5071,
    }

    /// <summary>
    /// Offset added to a step's number when reporting progress, so a finished step is sent as 200
    /// plus its value; for example, CancelSkill (11) is sent as 211.
    /// </summary>
    public const int MAX_TEACH_STEP = 200;

    /// <summary>
    /// Gate for Update's one-shot actions. It starts true, so the enemy hero is repositioned once
    /// on reaching SwitchHeroOnce. The start handlers of UseSkill2Twice and UseSkill2Third set it
    /// true again, arming one soldier wave each.
    /// </summary>
    bool createOnce = true;
    /// <summary>
    /// Update's reminder timer runs only while this is true; in this class it is only ever set to
    /// true, on a successful step-300 reply.
    /// </summary>
    bool bSendSucceed = true;
    private const int SOLDIER_ROLE_ID = 31001;
    private const int DLJ_ITEM_ID = 112001;
    private const int HERO_ID = 223;
    private const int ENEMY_HERO_ID = 211;

    /// <summary>
    /// Seconds of accumulated frame time, in any step from StartUseSkill2 on, before that step's
    /// prompt is replayed.
    /// </summary>
    private const int REMIND_AGAIN_TIME = 10;

    BvSkillLevelUp mBvSkillLevelUp;
    /// <summary>
    /// Static, so shared by every instance; Update's reminder runs only while it is true. Dispose
    /// resets it to true, and so does every joystick move-end event.
    /// </summary>
    public static bool bLeaveButton = true;
    float interValTime = 0.5f;
    private int iActiveHeroInstanceId;
    /// <summary>
    /// Time the current step began, used to fill CostTime in progress reports; _OnSendTeachStep
    /// resets it each time a step finishes.
    /// </summary>
    private float fCurrentStepStartTime;
    /// <summary>
    /// Reference time for Update's delayed spawns; an armed action fires once more than 0.2 seconds
    /// have passed since this was set.
    /// </summary>
    private float fCurrentStepTime;

    /// <summary>
    /// Setting a value below Max notifies the static callbacks and precomputes nextStep as the
    /// value plus one. Setting Max stores it without notifying or touching nextStep, which leaves
    /// the chain finished, because _OnFinishStep and _OnSelectCurrentStep ignore Max.
    /// </summary>
    public BattleTeachAdvanceOp.TeachStep CurrentStep 
    { 
        get
        {
            return currentStep;
        }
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
    /// Static multicast delegate shared by all instances. Dispose does not clear it, so subscribers
    /// must remove themselves with RemoveBattleTeachCallback.
    /// </summary>
    private static UnityEngine.Events.UnityAction<BattleTeachAdvanceOp.TeachStep> TeachStepBack;
    #region Override
    public override void Dispose()
    {
        _RemoveListener();
        bLeaveButton = true;
    }
    /// <summary>
    /// 添加回调函数
    /// </summary>
    /// <param name="callback"></param>
    public static void AddBattleTeachCallback(UnityEngine.Events.UnityAction<BattleTeachAdvanceOp.TeachStep> callback)
    {
        // Using += on a null delegate gives the same result, so both branches simply append
        // callback; adding the same callback twice makes it run twice per step.
        if (TeachStepBack == null)
        {
            TeachStepBack = callback;
        }
        else
        {
            TeachStepBack += callback;
        }
    }
    public static void RemoveBattleTeachCallback(UnityEngine.Events.UnityAction<BattleTeachAdvanceOp.TeachStep> callback)
    {
        if (TeachStepBack != null)
        {
            TeachStepBack -= callback;
        }
    }
    /// <summary>
    /// Lets outside code complete whatever step is current, with the same bookkeeping as an in-game
    /// action.
    /// </summary>
    public override void SetFinishStep()
    {

        _OnFinishStep(currentStep);
    }

    /// <summary>
    /// Replays the starting half of the given step's handler without changing CurrentStep; values
    /// at or above Max are ignored by _OnSelectCurrentStep.
    /// </summary>
    public override void SelectCurrentStep(int Step)
    {
        base.SelectCurrentStep(Step);
        _OnSelectCurrentStep((TeachStep)Step);
    }

    public override void AutoSetFinishStep()
    {

    }
    /// <summary>
    /// Subscribes the battle and joystick listeners that drive step completion; _RemoveListener,
    /// called from Dispose, undoes them.
    /// </summary>
    public override void InitBattleInfo()
    {
        _InitListener();
    }
    /// <summary>
    /// After the delay, removes the camera root and switches to the newcomer selection state.
    /// Offline play destroys the camera immediately and sets the hall as the next view; online play
    /// uses a deferred destroy and BeginScene. If newcomer progress is then at or below 300, it is
    /// raised to 300 and marked finished, and the battle-teach type is set to the new-hand type.
    /// </summary>
    public override System.Collections.IEnumerator _ReturnHall(float time)
    {
        yield return new UnityEngine.WaitForSeconds(time);
        if (TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().OffLine)
        {
            UnityEngine.GameObject croot = UnityEngine.GameObject.Find("camera_root");
            UnityEngine.Object.DestroyImmediate(croot);
            Project.Assets.Scripts.GameLogic.Helper.GuideCharactorHelper.GuideEndSet();
            Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = Project.Assets.Scripts.GameStates.GameState.GameHallState;
            TSingleton<Project.UIScript.GameStateManager>.GetInstance().ChangeState(Project.Assets.Scripts.GameStates.GameState.NewComerSelectState);
        }
        else
        {
            UnityEngine.GameObject croot = UnityEngine.GameObject.Find("camera_root");
            UnityEngine.Object.Destroy(croot);
            Project.Assets.Scripts.GameLogic.Helper.GuideCharactorHelper.GuideEndSet();
            Project.Assets.Scripts.GameStates.LoadingLevelConfig.to_view = Project.Assets.Scripts.GameStates.GameState.BeginScene;
            TSingleton<Project.UIScript.GameStateManager>.GetInstance().ChangeState(Project.Assets.Scripts.GameStates.GameState.NewComerSelectState);
        }
        if (GameLogic.UILogic.GameHallLogic.NewComerSystem.GetInstance().CurStep <= 300)
        {
            GameLogic.UILogic.GameHallLogic.NewComerSystem.GetInstance().CurStep = 300;
            GameLogic.UILogic.GameHallLogic.NewComerSystem.GetInstance().CurBigStepIsFinsh = true;
            GameLogic.BattleTeachSystem.BattleTeachSys.GetInstance().CurBattleTeachState.Value = GameLogic.BattleTeachSystem.BattleTeachSys.BattleTeachType.BattleTeachTypeNewHand;
        }
    }

    /// <summary>
    /// Order matters: _InitComponent creates mTeachInfo and finds the skill plane objects before
    /// OnNotifyStartCreate spawns actors and starts the battle.
    /// </summary>
    public override void Init()
    {
        _InitComponent();
        OnNotifyStartCreate();
    }

    /// <summary>
    /// Does two jobs each frame: a one-shot delayed action for whichever step armed createOnce, and
    /// a repeating reminder once the skill steps begin.
    /// </summary>
    public override void Update()
    {
        // For SwitchHeroOnce the reference time is still the one set by _InitTeachState, so the
        // enemy hero is repositioned as soon as 0.2 seconds have passed since the tutorial began.
        // The soldier waves wait 0.2 seconds after their own step's start handler resets the time.
        if (UnityEngine.Time.time > fCurrentStepTime + 0.2f && createOnce)
        {
            if (currentStep == TeachStep.SwitchHeroOnce)
            {
                createOnce = false;
                RestHeroPosition(actor4);
            }
            else if (currentStep == TeachStep.UseSkill2Twice)
            {

                createOnce = false;
                _CreateThreeSoldierForUseSkill(6, 7, 8);
            }
            else if (currentStep == TeachStep.UseSkill2Third)
            {
                createOnce = false;
                _CreateThreeSoldierForUseSkill(9, 10, 11);
            }
        }
        // Every step from StartUseSkill2 onward replays a prompt after REMIND_AGAIN_TIME seconds
        // without progress, and _OnFinishStep resets currStepTime so the wait restarts with each
        // step. The four skill steps all replay StartUseSkill2's start handler (voice, tips and
        // skill plane animation). CancelSkill and LeaveSkillButton replay CancelSkill's handler,
        // and anything later replays itself, which for Max does nothing.
        if (CurrentStep >= TeachStep.StartUseSkill2 && bLeaveButton && bSendSucceed)
        {
            currStepTime += UnityEngine.Time.deltaTime;
            if (currStepTime > REMIND_AGAIN_TIME)
            {
                currStepTime = 0f;
                if (CurrentStep == TeachStep.StartUseSkill2 || CurrentStep == TeachStep.UseSkill2Once
                || CurrentStep == TeachStep.UseSkill2Twice || CurrentStep == TeachStep.UseSkill2Third )
                {
                    _OnSelectCurrentStep(TeachStep.StartUseSkill2);
                    // The replay shows StartUseSkill2's prompt during the later skill steps too,
                    // so the first arrow effect is hidden again unless StartUseSkill2 is the
                    // current step.
                    if (CurrentStep != TeachStep.StartUseSkill2 && objArrowEffect1)
                    {
                        objArrowEffect1.SetActive(false);
                    }
                }
                else if (CurrentStep == TeachStep.CancelSkill || CurrentStep == TeachStep.LeaveSkillButton)
                {
                    _OnSelectCurrentStep(TeachStep.CancelSkill);
                }
                else
                {
                    _OnSelectCurrentStep(CurrentStep);
                }
            }
        }
    }
    #endregion
    public override int GetCurrentStep()
    {
        return (int)CurrentStep;
    }
    /// <summary>
    /// Returns the third soldier of the most recent wave, since each wave overwrites actor3.
    /// </summary>
    public override UnityEngine.Vector3 GetSoliderPosition()
    {
        return actor3.transform.position;
    }
    /// <summary>
    /// After the delay, if the enemy hero exists and is alive, moves it to a fixed point and clears
    /// its silence state.
    /// </summary>
    public override System.Collections.IEnumerator _ClearUnusedHero(float time)
    {
        yield return new UnityEngine.WaitForSeconds(time);
        if (actor4 != null && actor4.Alive.Value)
        {
            actor4.transform.position = new UnityEngine.Vector3(14.0f, 0.020f, -7.320721f);
            actor4.SetState(SkillSystem.FSMStateType.SILENCE, false);
        }
    }
    #region Function
    /// <summary>
    /// Runs before any actor exists. It fixes the hero selection, loads head icons into the battle
    /// atlas, hides both skill plane objects until StartUseSkill2 shows them, and creates the
    /// progress-report parameter object.
    /// </summary>
    private void _InitComponent()
    {
        TSingleton<Project.Assets.Scripts.DataManager.UserData>.GetInstance().selectedheroList[0] = HERO_ID;
        // Shared by both asynchronous icon callbacks. Each callback rebuilds the atlas with every
        // icon gathered so far, so the atlas ends up with both icons whichever callback runs last;
        // a null texture is left out.
        List<UnityEngine.Texture2D> heroHeadIcon = new List<UnityEngine.Texture2D>();
        int iSkinID = int.Parse("21400");
        TSingleton<BattleTeachSys>.GetInstance().heroID = 214;
        // Concatenation then parse: ENEMY_HERO_ID 211 followed by 00 gives the text 21100, which
        // parses to 21100.
        int iEnemySkinID = int.Parse(ENEMY_HERO_ID + "00");
        Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroSkinHead(iSkinID, (UnityEngine.Texture2D tex) =>
        {
            if (tex != null)
            {
                heroHeadIcon.Add(tex);
            }
            DynamicAtlas.GetInstance().CreateOrUpdateAtlas(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleDynamicAtlas"], heroHeadIcon.ToArray());
        });
        Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroSkinHead(iEnemySkinID, (UnityEngine.Texture2D tex) =>
        {
            if (tex != null)
            {
                heroHeadIcon.Add(tex);
            }
            DynamicAtlas.GetInstance().CreateOrUpdateAtlas(Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleDynamicAtlas"], heroHeadIcon.ToArray());
        });
        mSkillPlaneAnima = UnityEngine.GameObject.Find("skillplane_teach").GetComponent<UnityEngine.Animation>();
        if (mSkillPlaneAnima)
        {
            mSkillPlaneAnima.gameObject.SetActive(false);
        }
        
        objSkillPlane = UnityEngine.GameObject.Find("skillplane_cb1");
        objSkillPlane.SetActive(false);
        mTeachInfo = new GameLogic.UILogic.TeachParam();
    }
    /// <summary>
    /// DRAG_DOWN_ATTACK is subscribed separately in _InitCharactorData, and the target-change
    /// listener is attached to the player's hero there as well.
    /// </summary>
    private void _InitListener()
    {
        LevelInfoManager.GetInstance().m_BattleStarted.AddListener(_OnBattleStart);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.NOTIFY_DEAD, _OnNotifyActorDead);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.JOy_STICK_MOVE_OUT, _OnNotifyJoystickMoveOut);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.JOY_STICK_MOVE_END, _OnNotifyJoystickMoveEnd);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.JOY_STICK_CLICK_CHANGE_TARGET, ClickChangeTarget);
        LevelInfoManager.GetInstance().m_BattleInitRate.AddListener(OnSelfLoadingProgressChanged);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);
    }

    /// <summary>
    /// Mirrors _InitListener and also detaches the hero's target-change listener; DragDownAttack
    /// unsubscribes itself when it fires.
    /// </summary>
    private void _RemoveListener()
    {
        LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStart);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.NOTIFY_DEAD, _OnNotifyActorDead);
        LevelInfoManager.GetInstance().m_BattleInitRate.RemoveListener(OnSelfLoadingProgressChanged);
        if (mMyActor != null)
        {
            mMyActor.RemovetargetChangeListener(_OnPlayerHeroTargetChange);
        }
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.JOy_STICK_MOVE_OUT, _OnNotifyJoystickMoveOut);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.JOY_STICK_MOVE_END, _OnNotifyJoystickMoveEnd);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.JOY_STICK_CLICK_CHANGE_TARGET, ClickChangeTarget);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);
    }

    /// <summary>
    /// Starts the chain. Both timers begin now, and CurrentStep becomes Welcome, which notifies
    /// callbacks and sets nextStep to IntroBg. achieveStep becomes None, and Welcome's start
    /// handler plays its voice and tips.
    /// </summary>
    private void _InitTeachState()
    {
        fCurrentStepStartTime = UnityEngine.Time.time;
        fCurrentStepTime = UnityEngine.Time.time;
        CurrentStep = TeachStep.Welcome;
        achieveStep = CurrentStep - 1;
        _OnSelectCurrentStep(CurrentStep);
    }
    /// <summary>
    /// Wraps the base overload, always passing 214 as the last argument for every hero this class
    /// creates.
    /// </summary>
    private Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor _CreateHero(int Id, int SpawnPoint, int RespawnPoint, int TeamId, string Ai)
    {
        return base._CreateHero(Id, SpawnPoint, RespawnPoint, TeamId, Ai, 214);
    }
    /// <summary>
    /// Picks the player's hero from all characters as a team-1 fighter; if several match, the last
    /// one ends up in mMyActor. It clears silence and invincibility, sets skill slots 1 and 2 to
    /// level 1, and subscribes the target-change and drag-attack listeners. The enemy hero is
    /// created only afterwards, because its facing is aimed at mMyActor.
    /// </summary>
    private void _InitCharactorData()
    {
		Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0, imax = mListActor.Count; i < imax; ++i)
        {
            Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor pActorInfo = mListActor[i];
			if (pActorInfo != null && pActorInfo.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.FIGHTER && pActorInfo.TeamID == 1)
            {
                mMyActor = pActorInfo;
				if (mMyActor != null)
                {
                    _SetCharactorState(mMyActor, false);
                    mMyActor.SetState(SkillSystem.FSMStateType.SILENCE, false);
                    mMyActor.SetState(SkillSystem.FSMStateType.INVINCIBLE, false);
                    SetCharactor(mMyActor);
                    mMyActor.AddTargetChangeListener(_OnPlayerHeroTargetChange);
                    mSkillModel = mMyActor.GetSkillModelByIndex(1);
                    mSkillModel.level.Value = 1;
                    mSkillModel = mMyActor.GetSkillModelByIndex(2);
                    mSkillModel.level.Value = 1;
                    LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.DRAG_DOWN_ATTACK, DragDownAttack);
                }
            }
        }
        _CreateCharactorsForHero();
    }

    #endregion
    #region Create Charactor
    private GameObject objArrowEffect1;
    private GameObject objArrowEffect2;
    private GameObject objArrowEffect3;
    string mArrowPrefabPath = "Effect/Teach/XSYD_TX_JT3";
    private Animation mSkillPlaneAnima;
    private GameObject objSkillPlane;
    Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor actor1;
    Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor actor2;
    Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor actor3;
    Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor actor4;
    private BattleTeachAdvanceOp.TeachStep currentStep;

    private BattleTeachAdvanceOp.TeachStep nextStep;
    private BattleTeachAdvanceOp.TeachStep achieveStep;
    private Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor mMyActor;
    Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel mSkillModel;
    List<Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor> mListActor = new List<Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor>();

    GameLogic.UILogic.TeachParam mTeachInfo;
    float currStepTime = 0f;
    void OnSelfLoadingProgressChanged(int cur, int last)
    {
        // Loading progress can be reported more than once at or above 100. Only the first such
        // report starts the tutorial from Welcome; the listener then unsubscribes itself.
        if (cur >= 100)
        {
            LevelInfoManager.GetInstance().m_BattleInitRate.RemoveListener(OnSelfLoadingProgressChanged);
            UnityEngine.Debug.Log("OnSelfLoadingProgressChanged....." + UnityEngine.Time.time);
            _InitTeachState();
        }
    }
    /// <summary>
    /// Builds the battle. It loads and spawns the player's hero, raises the enter and prepare
    /// events, then sets up the weapon and player data. It marks the battle started, initialises
    /// every skill button under the 2D UI root, and spawns the first soldier wave at points 2, 3
    /// and 4. The wave comes last because CreateSoldier turns each soldier toward mMyActor, which
    /// _InitCharactorData sets.
    /// </summary>
    void OnNotifyStartCreate()
    {
        TSingleton<Project.Assets.Scripts.DataManager.Actor.ActorLevelDataManager>.GetInstance().RemoveHeroData();
        TSingleton<Project.Assets.Scripts.DataManager.Actor.ActorLevelDataManager>.GetInstance().LoadHerolLevel(HERO_ID);
        Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor hero = _CreateHero(HERO_ID, 1, 1, 1, "223_Guilder");
        LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.NOTIFY_BATTLE_ENTER, null);
        LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.NOTIFY_BATTLE_PREPARE, null);
        TSingleton<SceneMgr>.GetInstance().BeginStart();
        if (hero != null)
        {
            int iDefaultWeaponID = selneRo.DataManager.WeaponData.WeaponHelper.GetHeroDefaultWeaponID(214);
            _InitWeapon(hero, iDefaultWeaponID);
            _InitCharactorData();
        }
        LevelInfoManager.GetInstance().m_BattleStarted.Value = true;

        UnityEngine.GameObject uiRoot = UnityEngine.GameObject.Find("UI Root (2D)");
        if (null != uiRoot)
        {
            // cache all skill button for battle service
            //所有技能栏
            SkillButtonController[] arrSkillButtonCtrl = uiRoot.GetComponentsInChildren<SkillButtonController>();
            foreach (SkillButtonController skillBtnCtrl in arrSkillButtonCtrl)
            {
                skillBtnCtrl.InitSkill();
            }

            // If several BvSkillLevelUp components exist, each is initialised, but mBvSkillLevelUp
            // keeps the last one found.
            BvSkillLevelUp[] arrForceSkillCtrl = uiRoot.GetComponentsInChildren<BvSkillLevelUp>();
            foreach (BvSkillLevelUp forceSkillCtrl in arrForceSkillCtrl)
            {
                mBvSkillLevelUp = forceSkillCtrl;
                forceSkillCtrl.InitSkill();
            }
            SkillButtonOperate[] arrSkillOperateCtrl = uiRoot.GetComponentsInChildren<SkillButtonOperate>();
            foreach (SkillButtonOperate skillButtonOperateCtrl in arrSkillOperateCtrl)
            {
                skillButtonOperateCtrl.InitSkill();
            }
        }
        _CreateThreeSoldierForUseSkill(2, 3, 4);
    }
    bool bStartTime = false;
    /// <summary>
    /// Acts only on the first true value, then unsubscribes, recording the active hero's instance
    /// ID when there is one.
    /// </summary>
    void _OnBattleStart(bool cur, bool blast)
    {
        if (cur)
        {
            LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStart);
            if (null != BvEventProcess.Instance.CurActiveHero)
            {
                iActiveHeroInstanceId = BvEventProcess.Instance.CurActiveHero.InstanceID;
            }
        }

    }
    /// <summary>
    /// A soldier death finishes the current step, whatever it is, once every soldier is dead; a
    /// fighter death counts only during UseSkil3KillHero.
    /// </summary>
    void _OnNotifyActorDead(object sender, System.EventArgs args)
    {
        Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor actor = sender as Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor;
        if (null == actor)
        {
            return;
        }
        if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.SOLDIER)
        {
            if (_CheckAllSoldierIsDead())
            {
                _OnFinishStep(CurrentStep);
            }
        }
        else if (actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.FIGHTER)
        {
            if (CurrentStep == TeachStep.UseSkil3KillHero)
            {
                _OnFinishStep(CurrentStep);
            }
        }
    }
    /// <summary>
    /// A joystick move-out event completes CancelSkill and is ignored in every other step.
    /// </summary>
    void _OnNotifyJoystickMoveOut(object sender, System.EventArgs param)
    {
        if (CurrentStep == TeachStep.CancelSkill)
        {
            _OnFinishStep(CurrentStep);
        }
    }
    /// <summary>
    /// A move-end event completes LeaveSkillButton, or one of the skill steps once all soldiers are
    /// dead. In every case it re-enables the reminder by setting bLeaveButton.
    /// </summary>
    void _OnNotifyJoystickMoveEnd(object sender, System.EventArgs param)
    {
        if (CurrentStep == TeachStep.LeaveSkillButton)
        {
            _OnFinishStep(CurrentStep);
        }
        else if (CurrentStep == TeachStep.StartUseSkill2
            || CurrentStep == TeachStep.UseSkill2Once
            || CurrentStep == TeachStep.UseSkill2Twice
            || CurrentStep == TeachStep.UseSkill2Twice)
        {
            if (_CheckAllSoldierIsDead())
            {
                _OnFinishStep(CurrentStep);
            }
        }
        bLeaveButton = true;
    }

    /// <summary>
    /// Changing target by click counts only during SwitchSoldierTwice.
    /// </summary>
    void ClickChangeTarget(object sender, System.EventArgs param)
    {
        if (CurrentStep == TeachStep.SwitchSoldierTwice)
        {
            _OnFinishStep(CurrentStep);
        }
    }
    /// <summary>
    /// Runs UseSkil3KillHero's finishing half directly, with isSkip giving the shorter 0.5 second
    /// delay. It bypasses _OnFinishStep, so CurrentStep and achieveStep are left as they were.
    /// </summary>
    void _OnBattleEnd(object sender, System.EventArgs args)
    {
        TeachStepUseSkil3KillHero(true, true);
    }
    /// <summary>
    /// Ignores events with no previous target or no actual change. The checks are separate ifs, so
    /// each sees CurrentStep after any earlier one advanced it. For example, finishing
    /// SwitchSoldierOnce moves to SwitchSoldierTwice, which the later checks skip.
    /// </summary>
    void _OnPlayerHeroTargetChange(Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor cur,
        Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor last)
    {
        if (cur != last)
        {
            if (last != null)
            {
                if (CurrentStep == TeachStep.SwitchSoldierOnce
                    || CurrentStep == TeachStep.StartTeach)
                {
                    _OnFinishStep(CurrentStep);
                }
                // During SwitchHeroOnce, targeting a fighter plays the follow-up voice and passes
                // its length to the tips manager; the step is not finished here.
                if (CurrentStep==TeachStep.SwitchHeroOnce && cur !=null && cur.staticData.RoleType==evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.FIGHTER)
                {
                    _PlayTeachAudio( (int)TeachStepVoice.SwitchSoldierThirdVoice );
                    BattleTeachAdvanceTipsManager.Instance.FinishStep(TSingleton<galvaTra.Audio.AudioController>.GetInstance().GetAudioLengthByID((int)TeachStepVoice.SwitchSoldierThirdVoice), CurrentStep);
                }
                // Once past SwitchHeroOnce, target changes no longer drive any step, so the hero
                // stops reporting them.
                if ( CurrentStep > TeachStep.SwitchHeroOnce && mMyActor != null )
                {
                    mMyActor.RemovetargetChangeListener( _OnPlayerHeroTargetChange );
                }
            }

        }
    }
    /// <summary>
    /// One-shot: unsubscribes first, then finishes whichever step is current.
    /// </summary>
    void DragDownAttack(object sender, System.EventArgs args)
    {
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.DRAG_DOWN_ATTACK, DragDownAttack);
        _OnFinishStep(CurrentStep);
    }
    #endregion
    #region TeachMessage
    /// <summary>
    /// Handles the reply to the step-300 report. Result 0 shows the finish tips after 2 seconds.
    /// Any other result looks up its error text and, if one is found, shows an OK/Cancel box whose
    /// callback retries the send; an error with no entry shows nothing.
    /// </summary>
    void NotifyTeachStep( object param )
    {
        GameLogic.UILogic.TeachStepParam teach = ( GameLogic.UILogic.TeachStepParam )param;
        if ( teach.teachStep == 300 )
        {
            if (teach.result == 0)//发送成功
            {
                BattleTeachAdvanceTipsManager.Instance.FinishTeach(2.0f);
                bSendSucceed = true;
            }
            else
            {
                Project.Assets.Scripts.DataManager.Error.ErrorData errorData;
                Project.Assets.Scripts.DataManager.Error.ErrorManager.GetInstance().GetData( teach.result, out errorData );
                if ( errorData != null )
                {
                    GameLogic.UILogic.MessageCallBackParam message = new GameLogic.UILogic.MessageCallBackParam();
                    message.message = errorData.ErrorDesc;
                    message.callback = AgainSendTeachStep;

                    TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.MSGBOX_OK_CANCEL, message);
                }
            }
        }
    }
    void AgainSendTeachStep()//发送没有网络时，再次发送
    {
        //先检测当前连接是否正常，如果不正常重新建立连接进行发送
        //连接存在，而且是正常连接
        if (TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().gameSocket == null || !TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().gameSocket.Isconnected())
        {

            // With a socket that is not connected, it flags auto-connect and disposes the remote
            // manager; with no socket at all, it asks for a reconnect.
            if (TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().gameSocket != null)
            {
                TSingleton<Project.Assets.Scripts.RemoteScript.SocketExceptionMgr>.GetInstance().IsAutoConnectPublishServer = true;
                TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().Dispose();
            }
            else
            {
                TSingleton<Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ReConnectGameServer();
            }
        }

        // Raised whether or not a reconnect was started above, resending whatever mTeachInfo last
        // held.
        TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.SEND_NEWHANDSTEP, mTeachInfo);
        UnityEngine.Debug.Log("mTeachInfo==" + mTeachInfo.TeachStep + " time==" + UnityEngine.Time.time);
    }
    #endregion
    #region PerTeachStep
    /// <summary>
    /// The per-step handlers share one shape: with bFinish false they start the step (voice and
    /// tips), and with true they run its finishing half. Most have only a start half.
    /// </summary>
    void TeachStepWelcome(bool bFinish)
    {
        if (bFinish == false)
        {
            int voice = (int)TeachStepVoice.WelcomeVoice;
            _PlayTeachAudio(voice);
            BattleTeachAdvanceTipsManager.Instance.WelcomeTips(voice);
        }
    }
    void TeachStepIntroBg(bool bFinish)
    {
        if (bFinish == false)
        {
            int voice = (int)TeachStepVoice.IntroBgVoice;
            _PlayTeachAudio( voice );
            BattleTeachAdvanceTipsManager.Instance.IntroBg(voice );
        }
    }
    void TeachStepStartTeach(bool bFinish)
    {
        if (bFinish == false)
        {
            // StartTeach and CancelSkill both disable the joystick instance looked up by 0.
            EasyJoystickNGUI.Instance("0").enabled = false;
            int voice = (int)TeachStepVoice.StartTeachVoice;
            _PlayTeachAudio( voice );
            BattleTeachAdvanceTipsManager.Instance.StartTeach(voice);
        }
    }
    void TeachStepSwitchSoldierOnce(bool bFinish)
    {
        if (bFinish == false)
        {
            _PlayTeachAudio( ( int )TeachStepVoice.SwitchSoldierOnceVoice );
            BattleTeachAdvanceTipsManager.Instance.SwitchSoldierOnce();
        }
    }

    void TeachStepSwitchSoldierTwice(bool bFinish)
    {
        if (bFinish == false)
        {
            _PlayTeachAudio( ( int )TeachStepVoice.SwitchSoldierTwiceVoice );
            BattleTeachAdvanceTipsManager.Instance.SwitchSoldierTwice();
        }
    }

    void TeachStepSwitchSoldierThird(bool bFinish)
    {
        if (bFinish == false)
        {
            _PlayTeachAudio( ( int )TeachStepVoice.SwitchSoldierThirdVoice );
            BattleTeachAdvanceTipsManager.Instance.SwitchSoldierThird();
        }
    }
    void TeachStepSwitchHeroOnce(bool bFinish)
    {
        if (bFinish == false)
        {
            _PlayTeachAudio((int)TeachStepVoice.SwitchHeroOnceVoice);
            BattleTeachAdvanceTipsManager.Instance.SwitchHeroOnce();
        }
    }


    /// <summary>
    /// Restarts the skill plane animation from its first frame and shows objSkillPlane, but only
    /// when the animation component was found. Update's reminder calls this again every ten seconds
    /// during the skill steps.
    /// </summary>
    void TeachStepStartUseSkill2(bool bFinish)
    {
        if (bFinish == false)
        {
            _PlayTeachAudio( ( int )TeachStepVoice.StartUseSkill2Voice );
            BattleTeachAdvanceTipsManager.Instance.StartUseSkill2();
            if (mSkillPlaneAnima)
            {
                mSkillPlaneAnima.gameObject.SetActive(true);
                mSkillPlaneAnima["skillplane1Animation"].time = 0f;
                mSkillPlaneAnima.Play("skillplane1Animation");
                objSkillPlane.SetActive(true);
             }
        }
    }
    /// <summary>
    /// Has only a finishing half, so its voice and tips play when UseSkill2Once completes, just
    /// before UseSkill2Twice starts.
    /// </summary>
    void TeachStepUseSkill2Once(bool bFinish)
    {
        if (bFinish == false)
        {
        }
        else
        {
            BattleTeachAdvanceTipsManager.Instance.UseSkill2Once();
            int voice = (int)TeachStepVoice.UseSkill2OnceVoice;
            _PlayTeachAudio( voice );
        }
    }
    /// <summary>
    /// The start half only arms Update to spawn the second wave at points 6, 7 and 8 after 0.2
    /// seconds; the finishing half plays this step's voice and tips.
    /// </summary>
    void TeachStepUseSkill2Twice(bool bFinish)
    {
        if (bFinish == false)
        {
            createOnce = true;
            fCurrentStepTime = UnityEngine.Time.time;
        }
        else
        {
            _PlayTeachAudio( ( int )TeachStepVoice.UseSkill2TwiceVoice );
            BattleTeachAdvanceTipsManager.Instance.UseSkill2Twice();
        }
    }
    /// <summary>
    /// Plays its prompt and arms the third wave, at points 9, 10 and 11.
    /// </summary>
    void TeachStepUseSkill2Third(bool bFinish)
    {
        if (bFinish == false)
        {
            int voice = (int)TeachStepVoice.UseSkill2ThirdVoice;
            _PlayTeachAudio( voice );
            BattleTeachAdvanceTipsManager.Instance.UseSkill2Third();
            createOnce = true;
            fCurrentStepTime = UnityEngine.Time.time;
        }
    }
    /// <summary>
    /// Makes the player's hero invincible; this class does not clear that flag again.
    /// </summary>
    void TeachStepCancelSkill(bool bFinish)
    {
        if (bFinish == false)
        {
            int voice = (int)TeachStepVoice.CancelSkillVoice;
            _PlayTeachAudio( voice );
            EasyJoystickNGUI.Instance("0").enabled = false;
            BattleTeachAdvanceTipsManager.Instance.CancelSkill();
            mMyActor.SetState(SkillSystem.FSMStateType.INVINCIBLE, true);
        }
    }

    /// <summary>
    /// The start half puts the enemy hero back in place and prompts the kill. The finishing half
    /// plays the last voice and shows the finish tips after 2 seconds (0.5 when skipped). If
    /// newcomer progress is at or below 300, it also reports step 300 with the elapsed time.
    /// </summary>
    void TeachStepUseSkil3KillHero(bool bFinish, bool isSkip = false)
    {
        if (bFinish == false)
        {
            RestHeroPosition(actor4);
            int voice = (int)TeachStepVoice.UseSkil3KillHeroVoice;
            _PlayTeachAudio( voice );
            BattleTeachAdvanceTipsManager.Instance.UseSkil3KillHero();
        }
        else
        {
            _PlayTeachAudio( ( int )TeachStepVoice.Max );
            float delay = 2f;
            if (isSkip)
            {
                delay = 0.5f;
            }
            BattleTeachAdvanceTipsManager.Instance.FinishTeach(delay);
            if (GameLogic.UILogic.GameHallLogic.NewComerSystem.GetInstance().CurStep <= 300)
            {
                mTeachInfo.CostTime = (int)(UnityEngine.Time.time - fCurrentStepStartTime);
                mTeachInfo.TeachStep = 300;
                TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.SEND_NEWHANDSTEP, mTeachInfo);
            }
        }
    }
    #endregion
    #region Teach Function
    /// <summary>
    /// Runs only the starting half; Max and anything after it are ignored.
    /// </summary>
    void _OnSelectCurrentStep(TeachStep step)
    {
        if (step < TeachStep.Max)
        {
            SelectStep(step, false);
        }
    }
    /// <summary>
    /// Accepts only the current step, so stale or repeated events do nothing. Example: finishing
    /// SwitchSoldierOnce (4) reports 204 if that exceeds saved progress, runs the empty finishing
    /// half and starts SwitchSoldierTwice's voice and tips. It then sets CurrentStep to 5, which
    /// notifies callbacks and sets nextStep to 6.
    /// </summary>
    private void _OnFinishStep(TeachStep step)
    {
        if (step < TeachStep.Max && step == CurrentStep)//点击当前的操作步骤才算是完成，通过_OnSendTeachStep判断是否需要发送消息刷新网络
        {
            _OnSendTeachStep(step);
            achieveStep = step;
            UnityEngine.Debug.Log("-----------------Finish " + step + "----------------------");
            BattleTeachAdvanceTipsManager.Instance.StopCoroutine();
            SelectStep(step, true);
            // The next step's start handler runs before CurrentStep changes, so inside that
            // handler currentStep still names the step just finished.
            _OnSelectCurrentStep(nextStep);
            CurrentStep = nextStep;
            currStepTime = 0f;
        }
    }
    void SelectStep(TeachStep step, bool bFinish)
    {
        switch (step)
        {
            case TeachStep.Welcome:
                TeachStepWelcome(bFinish);
                break;
            case TeachStep.IntroBg:
                TeachStepIntroBg(bFinish);
                break;
            case TeachStep.StartTeach:
                TeachStepStartTeach(bFinish);
                break;
            case TeachStep.SwitchSoldierOnce:
                TeachStepSwitchSoldierOnce(bFinish);
                break;
            case TeachStep.SwitchSoldierTwice:
                TeachStepSwitchSoldierTwice(bFinish);
                break;
            case TeachStep.SwitchHeroOnce:
                TeachStepSwitchHeroOnce(bFinish);
                break;
            case TeachStep.StartUseSkill2:
                TeachStepStartUseSkill2(bFinish);
                break;
            case TeachStep.UseSkill2Once:
                TeachStepUseSkill2Once(bFinish);
                break;
            case TeachStep.UseSkill2Twice:
                TeachStepUseSkill2Twice(bFinish);
                break;
            case TeachStep.UseSkill2Third:
                TeachStepUseSkill2Third(bFinish);
                break;
            case TeachStep.CancelSkill:
                TeachStepCancelSkill(bFinish);
                break;
            // LeaveSkillButton has no prompt of its own; it only waits for the joystick move-end
            // event.
            case TeachStep.LeaveSkillButton:
                break;
            case TeachStep.UseSkil3KillHero:
                TeachStepUseSkil3KillHero(bFinish);
                break;
        }
    }
    /// <summary>
    /// CostTime is whole seconds since the last report or since the tutorial began, and the timer
    /// restarts here. The report is raised only when 200 plus the step exceeds the newcomer
    /// system's saved step, so steps below recorded progress send nothing.
    /// </summary>
    void _OnSendTeachStep(TeachStep step)
    {
        mTeachInfo.CostTime = (short)(UnityEngine.Time.time - fCurrentStepStartTime);
        mTeachInfo.JumpOver = 0;
        fCurrentStepStartTime = UnityEngine.Time.time;
        int iStep = MAX_TEACH_STEP + (int)step;
        mTeachInfo.TeachStep = (short)iStep;
        if (iStep > TSingleton<GameLogic.UILogic.GameHallLogic.NewComerSystem>.GetInstance().CurStep)
        {
            TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.SEND_NEWHANDSTEP, mTeachInfo);
        }
    }

    /// <summary>
    /// Each wave replaces actor1 to actor3 with team-2 soldiers, using each point as both spawn and
    /// respawn. If any creation fails, an error is logged and the soldiers that were created stay
    /// in the field.
    /// </summary>
    private void _CreateThreeSoldierForUseSkill(int RespawnPoint1, int RespawnPoint2, int RespawnPoint3)
    {
        actor1 = CreateSoldier(RespawnPoint1, 2, false);
        actor2 = CreateSoldier(RespawnPoint2, 2, false);
        actor3 = CreateSoldier(RespawnPoint3, 2, false);
        if (actor1 == null || actor2 == null || actor3 == null)
        {
            UnityEngine.Debug.LogError("The actor Create Error!!!");
            return;
        }
    }
    /// <summary>
    /// Needs mMyActor to be set, because the new soldier is turned toward it.
    /// </summary>
    private Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor CreateSoldier(int RespawnPoint, int teamID, bool bState)
    {
        Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor actor = _CreateCharactor(SOLDIER_ROLE_ID, RespawnPoint, RespawnPoint, teamID, 30);
        if (actor != null)
        {
            actor.transform.LookAt(mMyActor.transform.position);//修改士兵的朝向问题
            _SetCharactorState(actor, bState);
        }
        return actor;
    }
    /// <summary>
    /// Spawns the enemy hero at point 5 on team 2 with its own AI name. If creation succeeds, its
    /// hit-point percentage and experience are modified by 2 and 999999, and it is turned toward
    /// the player's hero.
    /// </summary>
    private void _CreateCharactorsForHero()
    {
        TSingleton<Project.Assets.Scripts.DataManager.Actor.ActorLevelDataManager>.GetInstance().LoadHerolLevel(ENEMY_HERO_ID);
        actor4 = _CreateHero(ENEMY_HERO_ID, 5, 5, 2, "211_Xinshou");
        if (actor4 == null)
        {
            UnityEngine.Debug.LogError("The actor Create Error!!!");
        }
        if (actor4 != null)
        {
            _SetCharactorState(actor4, false);
            actor4.DynamicData.ModifyCurrentValue(DynaAttributeType.maxhp_base_percent, 2);
            actor4.DynamicData.ModifyCurrentValue(DynaAttributeType.totalexp, 999999);
            actor4.transform.LookAt(mMyActor.transform.position);//修改士兵的朝向问题
        }
    }
    #endregion
}
