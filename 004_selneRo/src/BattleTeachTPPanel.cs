/*
 * Runs two in-battle tutorial sequences for a new player: one for the teleport skill and minimap,
 * and one for returning home. Each sequence keeps a current and a next step. A start handler plays
 * a voice line and shows a tip and an arrow; a finish handler moves current to next, reports
 * progress and starts the following step. Steps finish on events (button visibility, minimap,
 * skill success or end, battle gold) or after maxShowTipsTime through a coroutine.
 * NewComerSystem.CurStep at Awake decides which sequences subscribe, and OnDestroy unsubscribes.
 */
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using galvaTra.Audio;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;


public class BattleTeachTPPanel : MonoBehaviour {
    /// <summary>
    /// Copies settings from an XDataBattleTeachTPPanel on the same object when one is present,
    /// including the enabled flag, before Init runs, so Init sees the copied panel references.
    /// </summary>
    void Awake()
    {
        XDataBattleTeachTPPanel data = this.GetComponent<XDataBattleTeachTPPanel>();	
		if (data != null)
		{
			enabled = data.enabled;
            objArrowPanel = data.objArrowPanel;
            objBoxCollider = data.objBoxCollider;
		}
        
        Init();
    }

    #region Member
    /// <summary>
    /// Shared arrow UI that each step moves next to its target; most step changes hide it first.
    /// </summary>
    public GameObject objArrowPanel;
    /// <summary>
    /// Activated while a tutorial skill is in use, through SetUseSkillState, and hidden otherwise.
    /// </summary>
    public GameObject objBoxCollider;

    private GameObject mArrowObject;
    private GameObject mMarkObject;

    /// <summary>
    /// Holds a lookup key until InitComponent swaps it for the resolved path from
    /// UIPrefabManager.UIDefine; every later GetPanel call uses the resolved value.
    /// </summary>
    private string teachTipsPrefabPath = "BattleTipsPanel";

    private string mArrowPrefabPath = "Effect/Common/newplayer_arrow";
    private string MarkPrefabPath = "Effect/Common/newplayer_arrow2";

    /// <summary>
    /// Fixed world point where the mark effect is placed and toward which the world arrow turns in
    /// Update.
    /// </summary>
    private Vector3 mMarkPosition = new Vector3(3.35f, 0, -12.8f);

    private string contentStr;
    private int voiceID;
    /// <summary>
    /// Reused for every progress report; CostTime and TeachStep are overwritten before each
    /// TEACH_UPDATA event.
    /// </summary>
    private TeachParam mTeachInfo;
    private BattleTeachTPSys.TeachTpStep currentTPStep;
    private BattleTeachTPSys.TeachTpStep nextTpStep;

    private BattleTeachTPSys.TeachBackHomeStep currentBackHomeStep;
    private BattleTeachTPSys.TeachBackHomeStep nextBackHomeStep;

    /// <summary>
    /// Seconds used both as the tip display time and as the delay before DelayFinishStep
    /// auto-finishes a step.
    /// </summary>
    private float maxShowTipsTime = 5;
    /// <summary>
    /// Start of the current timing window; _OnSendTeachStep measures CostTime from it and then
    /// resets it.
    /// </summary>
    private float fCurrentStepStartTime;

    private DynamicCharactor m_actor;

    /// <summary>
    /// Compared with UseSkillSuccessArgs.SkillID to spot the teleport and back-home skill events;
    /// checkState rejects any other ID.
    /// </summary>
    private int transSkillID = 1030001;
    private int backHomeSkillID = 1030000;

    /// <summary>
    /// Set once battle gold reaches 600 at CurStep 970; afterwards, hiding the back-home button can
    /// show the in-grass prompt.
    /// </summary>
    private bool bStartRemindGlass;

    #endregion

    /// <summary>
    /// Order matters: listeners are attached last, so no event can reach a step before the prefabs
    /// and starting steps are in place.
    /// </summary>
    private void Init()
    {
        InitComponent();
        InitData();
        InitListener();
    }

    /// <summary>
    /// Takes the world arrow and mark effects from the object cache pool and hides them until the
    /// in-grass step shows them.
    /// </summary>
    private void InitComponent()
    {
        if (objArrowPanel)
        {
            objArrowPanel.SetActive(false);
        }
        if (mArrowObject == null)
        {
            mArrowObject = GameObjectCacheMgr.GetInstance().GetObject(mArrowPrefabPath, Vector3.zero, true) as GameObject;
        }
        if (mArrowObject != null)
        {
            mArrowObject.SetActive(false);
        }

        if (mMarkObject == null)
        {
            mMarkObject = GameObjectCacheMgr.GetInstance().GetObject(MarkPrefabPath, Vector3.zero, true) as GameObject;
        }
        if (mMarkObject != null)
        {
            mMarkObject.SetActive(false);
        }

        teachTipsPrefabPath = UIPrefabManager.UIDefine[teachTipsPrefabPath];

    }

    /// <summary>
    /// A player past CurStep 970 does not get the teleport sequence, and one past 1000 does not get
    /// the back-home sequence. A skipped sequence keeps its enum fields at their default values.
    /// </summary>
    private void InitData()
    {
        if (NewComerSystem.GetInstance().CurStep <= 970)
        {
            currentTPStep = BattleTeachTPSys.TeachTpStep.IntroBattle;
            nextTpStep = currentTPStep + 1;
        }
        if (NewComerSystem.GetInstance().CurStep <= 1000)
        {
            currentBackHomeStep = BattleTeachTPSys.TeachBackHomeStep.RemindBackHome;
            nextBackHomeStep = currentBackHomeStep + 1;
        }

        if (objBoxCollider)
        {
            objBoxCollider.SetActive(false);
        }
        // Starts the timer used by the first reported CostTime.
        fCurrentStepStartTime = Time.time;

    }

    /// <summary>
    /// Each sequence subscribes under the same CurStep limits used in InitData. The two skill
    /// events are always subscribed, because checkState and the step checks in the handlers filter
    /// them.
    /// </summary>
    private void InitListener()
    {
        if (NewComerSystem.GetInstance().CurStep <= 970)
        {
            BattleTeachTPSys.GetInstance().IsShowTPButton.AddListener(NotifyShowTPButton);
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.展示战斗开始, _OnBattleOpen);
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.移动小地图, _OnMoveMiniMap);
        }
        if (NewComerSystem.GetInstance().CurStep <= 1000)
        {
            BattleTeachTPSys.GetInstance().IsShowBackHomeButton.AddListener(NotifyShowBackHomeButton);
            LevelInfoManager.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
        }

        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.技能结束, _OnSkillUseEnd);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.技能释放成功, OnUseSkillSuccess);
    }

    /// <summary>
    /// Removes every listener whether or not InitListener added it, including the gold listener
    /// that _OnBattleStartStateChanged may have added later.
    /// </summary>
    private void RemoveListener()
    {
        BattleTeachTPSys.GetInstance().IsShowTPButton.RemoveListener(NotifyShowTPButton);
        BattleTeachTPSys.GetInstance().IsShowBackHomeButton.RemoveListener(NotifyShowBackHomeButton);

        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.展示战斗开始, _OnBattleOpen);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.移动小地图, _OnMoveMiniMap);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.技能结束, _OnSkillUseEnd);
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.技能释放成功, OnUseSkillSuccess);

        LevelEventManager.GetInstance().RemoveBattleGoldListener(OnBattleGoldChanged);
    }

    /// <summary>
    /// While the world arrow is shown (the in-grass step), it stays on the active hero and keeps
    /// facing the fixed mark position.
    /// </summary>
    void Update()
    {
        if (mArrowObject != null && mArrowObject.activeSelf)
        {
            mArrowObject.transform.position = m_actor.transform.position;
            mArrowObject.transform.LookAt(mMarkPosition);
        }
    }

    void OnDestroy()
    {
        RemoveListener();
    }



    #region 教学流程1

    /// <summary>
    /// When the teleport button appears during ClickMiniMap, that step counts as done and the flow
    /// advances. When it appears again during ShowTPButton, that step's start handler runs again to
    /// re-point the arrow. When the button hides during ShowTPButton, only the arrow is hidden.
    /// </summary>
    private void NotifyShowTPButton(bool cur, bool last)
    {
        if (cur)
        {
            if (currentTPStep == BattleTeachTPSys.TeachTpStep.ClickMiniMap)
            {
                _OnFinishTPStep(currentTPStep);
            }
            else if (currentTPStep == BattleTeachTPSys.TeachTpStep.ShowTPButton)
            {
                _OnSelectCurrentTPStep(BattleTeachTPSys.TeachTpStep.ShowTPButton);
            }
        }
        else
        {
            if (currentTPStep == BattleTeachTPSys.TeachTpStep.ShowTPButton && objArrowPanel)
            {
                objArrowPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stores the active hero for later skill checks, starts the intro step, and places the special
    /// joystick "2" over the minimap centre. The offset is chosen by aspect ratio: 960x720 gives
    /// 1.33, which is at most 1.4 and uses (-0.05, -0.03); 960x540 gives 1.78 and uses (-0.06,
    /// -0.04). The world point is converted to screen space with the camera that renders this
    /// panel's layer.
    /// </summary>
    private void _OnBattleOpen(object sender, System.EventArgs e)
    {
        m_actor = BvEventProcess.Instance.CurActiveHero  ;
        _OnSelectCurrentTPStep(BattleTeachTPSys.TeachTpStep.IntroBattle);

        Vector3 pos = BattleTeachTPSys.GetInstance().transMiniMapCenter.position;
        float ratio = Screen.width / (float)UnityEngine.Screen.height;
        //2:1.46 -- 1280x910
        //2:1.33 -- 960x720
        if (ratio <= 1.4f) 
        {
            pos = pos + new Vector3(-0.05f, -0.03f, 0);
        }
        else
        {
            //2:1.75 -- 960x540
            pos = pos + new Vector3(-0.06f, -0.04f, 0);
        }
        Camera mCamera = NGUITools.FindCameraForLayer(gameObject.layer); 
        EasyJoystickNGUI.Instance("2").specialJoystickPos = mCamera.WorldToScreenPoint(pos);
    }
    private void _OnMoveMiniMap(object sender, System.EventArgs e)
    {
        // The event carries the open state of the minimap as a boolean in the sender argument.
        bool isOpen = (bool)sender;
        if (isOpen)
        {

        }
        else
        {
            // Closing the minimap during ShowTPButton shows the ClickMiniMap prompt again, but
            // currentTPStep stays at ShowTPButton.
            if (currentTPStep == BattleTeachTPSys.TeachTpStep.ShowTPButton)
            {
                _OnSelectCurrentTPStep(BattleTeachTPSys.TeachTpStep.ClickMiniMap);
            }
        }
    }

    #endregion

    #region 教学流程2

    /// <summary>
    /// Only runs while CurStep is in [970, 1000), that is, after the teleport sequence and before
    /// the back-home one is recorded as done.
    /// </summary>
    private void NotifyShowBackHomeButton(bool cur, bool last)
    {
        if (cur)
        {
            if (NewComerSystem.GetInstance().CurStep >= 970
                && NewComerSystem.GetInstance().CurStep < 1000)
            {
                // Outside the in-grass step, showing the button jumps the flow straight to
                // ClickBackHomeButton. The prompt is shown first; then current and next are set by
                // hand rather than through _OnFinishBackHomeStep, so no progress is reported.
                if (currentBackHomeStep != BattleTeachTPSys.TeachBackHomeStep.RemindInGrass)
                {
                    _OnSelectCurrentBackHomeStep(BattleTeachTPSys.TeachBackHomeStep.ClickBackHomeButton);
                    currentBackHomeStep = BattleTeachTPSys.TeachBackHomeStep.ClickBackHomeButton;
                    nextBackHomeStep = currentBackHomeStep + 1;
                }
                else
                {
                    _OnFinishBackHomeStep(currentBackHomeStep);
                }
            }
        }
        else
        {

            if (NewComerSystem.GetInstance().CurStep >= 970)
            {
                if (currentBackHomeStep == BattleTeachTPSys.TeachBackHomeStep.ClickBackHomeButton && bStartRemindGlass == true)
                {
                    // This shows the in-grass prompt and world arrow but leaves
                    // currentBackHomeStep at ClickBackHomeButton, so the next time the button
                    // appears, ClickBackHomeButton starts again.
                    _OnSelectCurrentBackHomeStep(BattleTeachTPSys.TeachBackHomeStep.RemindInGrass);
                }
                if (objArrowPanel)
                {
                    objArrowPanel.SetActive(false);
                }

            }

        }
    }

    /// <summary>
    /// Waits for the battle to start, unsubscribes itself so this runs once, and only then begins
    /// watching battle gold.
    /// </summary>
    private void _OnBattleStartStateChanged(bool cur, bool last)
    {

        if (cur)
        {
            LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
            LevelEventManager.GetInstance().AddBattleGoldListener(OnBattleGoldChanged);
        }
		
	}

    /// <summary>
    /// One-shot trigger: at 600 or more gold while CurStep is exactly 970, it starts the reminder
    /// and unsubscribes. At any other CurStep the listener stays attached. The reminder is skipped
    /// if the arrow panel is already shown for another step.
    /// </summary>
    private void OnBattleGoldChanged(int cur, int last)
    {
        if (cur >= 600 && NewComerSystem.GetInstance().CurStep == 970)
        {
            bStartRemindGlass = true;
            if (!objArrowPanel.activeSelf)
            {
                _OnSelectCurrentBackHomeStep(BattleTeachTPSys.TeachBackHomeStep.RemindBackHome);
            }
			LevelEventManager.GetInstance().RemoveBattleGoldListener(OnBattleGoldChanged);
        }
    }

    #endregion

    #region 使用技能成功
    /// <summary>
    /// The teleport cast finishes ShowTPButton only when the hero has a current transmit target.
    /// Either skill, cast at its awaited step, locks joystick input until _OnSkillUseEnd.
    /// </summary>
    private void OnUseSkillSuccess(object raiser, System.EventArgs e)
    {
        if (!checkState(raiser, e))
        {
            return;
        }
		UseSkillSuccessArgs uArg = e as UseSkillSuccessArgs;
        if (uArg.SkillID == transSkillID)
        {
            if (m_actor.CurrentTransmits == null)
            {
                return;
            }
            if (currentTPStep == BattleTeachTPSys.TeachTpStep.ShowTPButton)
            {
                SetUseSkillState(true);
                _OnFinishTPStep(currentTPStep);
            }
        }
        if (uArg.SkillID == backHomeSkillID)
        {
            if (currentBackHomeStep == BattleTeachTPSys.TeachBackHomeStep.ClickBackHomeButton)
            {
                SetUseSkillState(true);
                _OnFinishBackHomeStep(currentBackHomeStep);
            }

        }
    }

    /// <summary>
    /// Skill end arrives after the finish handler of OnUseSkillSuccess has advanced the step, so it
    /// is matched against the following step (ShowFinishTips or FinishBackHome). It then unlocks
    /// input and finishes that step too.
    /// </summary>
    private void _OnSkillUseEnd(object raiser, System.EventArgs e)
    {
        if (!checkState(raiser, e))
        {
            return;
        }
        UseSkillSuccessArgs uArg = e as UseSkillSuccessArgs;
        if (uArg.SkillID == transSkillID)
        {
            if (currentTPStep == BattleTeachTPSys.TeachTpStep.ShowFinishTips)
            {
                SetUseSkillState(false);
                _OnFinishTPStep(currentTPStep);
            }
        }
        if (uArg.SkillID == backHomeSkillID)
        {
            if (currentBackHomeStep == BattleTeachTPSys.TeachBackHomeStep.FinishBackHome)
            {
                SetUseSkillState(false);
                _OnFinishBackHomeStep(currentBackHomeStep);
            }
        }

    }

    #endregion

    #region 教学流程1---逻辑处理
    /// <summary>
    /// Enum values of 6 or more are ignored; only the start handler runs, and current and next are
    /// not changed.
    /// </summary>
    private void _OnSelectCurrentTPStep(BattleTeachTPSys.TeachTpStep step)
    {
        if ((int)step >= 6)
        {
            return;
        }
        SelectTPStep(step, false);
    }
    /// <summary>
    /// Ignores requests for any step other than the current one. Joystick "2" leaves TP-teach mode
    /// on every finish except ClickMiniMap's, so that mode lasts through the following ShowTPButton
    /// step.
    /// </summary>
    private void _OnFinishTPStep(BattleTeachTPSys.TeachTpStep step)
    {
        if (step != currentTPStep)
        {
            return;
        }
        if (objArrowPanel)
        {
            objArrowPanel.SetActive(false);
        }

        if (EasyJoystickNGUI.Instance("2") != null && step != BattleTeachTPSys.TeachTpStep.ClickMiniMap)
        {
            EasyJoystickNGUI.Instance("2").bTPTeachState = false;
        }

        if ((int)step >= 6)
        {
            return;
        }

        // Steps advance strictly in enum order through nextTpStep. A stale DelayFinishStep
        // coroutine firing late for an earlier step returns above, so it never moves the flow.
        currentTPStep = nextTpStep;
        nextTpStep = currentTPStep + 1;
        if (currentTPStep != BattleTeachTPSys.TeachTpStep.FinishTP)
        {
            // The reported number is 920 plus the finished step's enum value; for example, a
            // finished step with value 2 reports 922. The report is skipped when the new step is
            // FinishTP, which sends its own 970.
            int step2 = 920 + (int)step;
            _OnSendTeachStep(step2);
        }

        // The finish handler of the old step runs after currentTPStep has advanced, so any
        // coroutine it schedules with currentTPStep targets the new step.
        SelectTPStep(step, true);
        SelectTPStep(currentTPStep, false);
    }

    /// <summary>
    /// Routes a step to its handler; bFinish chooses between the finishing and starting branch of
    /// that handler. Unlisted values do nothing.
    /// </summary>
    private void SelectTPStep(BattleTeachTPSys.TeachTpStep step, bool bFinish)
    {
        switch (step)
        {
            case BattleTeachTPSys.TeachTpStep.IntroBattle:
                TeachTPStepIntro(bFinish);
                break;
            case BattleTeachTPSys.TeachTpStep.ClickMiniMap:
                TeachTPStepClickMiniMap(bFinish);
                break;
            case BattleTeachTPSys.TeachTpStep.ShowTPButton:
                TeachTPStepShowTPButton(bFinish);
                break;
            case BattleTeachTPSys.TeachTpStep.ShowFinishTips:
                TeachTPStepShowFinishTip(bFinish);
                break;
            case BattleTeachTPSys.TeachTpStep.FinishTP:
                TeachTPStepFinishTP(bFinish);
                break;
            default:
                break;
        }
    }
    private void TeachTPStepIntro(bool bFinish)
    {
        if (!bFinish)
        {
            voiceID = 5073;
            _PlayTeachAudio(voiceID);
            contentStr = UIStringHelper.GetUIStringInfo(3662);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, maxShowTipsTime);
            // Auto-finishes the intro after the tip time, using the step value captured now. If
            // the flow has moved on by then, _OnFinishTPStep ignores it.
            StartCoroutine(DelayFinishStep(maxShowTipsTime, BattleTeachSys.BattleTeachType.battle_TP, (int)currentTPStep));
        }
        else
        {

        }
    }

    private void TeachTPStepClickMiniMap(bool bFinish)
    {
        if (!bFinish)
        {
            voiceID = 5074;
            _PlayTeachAudio(voiceID);
            contentStr = UIStringHelper.GetUIStringInfo(3663);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, 0);

            if (objArrowPanel)
            {
                // Shows the arrow half a second later at the minimap centre with the same offset
                // as a ratio of 1.4 or less in _OnBattleOpen.
                StartCoroutine(DelaySetPosition(0.5f, objArrowPanel.transform, BattleTeachTPSys.GetInstance().transMiniMapCenter.position
                    + new Vector3(-0.05f, -0.03f, 0)));
                if (EasyJoystickNGUI.Instance("2") != null)
                {
                    EasyJoystickNGUI.Instance("2").bTPTeachState = true;
                }
            }
        }
        else
        {

        }
    }

    private void TeachTPStepShowTPButton(bool bFinish)
    {
        if (!bFinish)
        {
            voiceID = 5075;
            _PlayTeachAudio(voiceID);
            contentStr = UIStringHelper.GetUIStringInfo(3664);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, 0);

            if (objArrowPanel)
            {
                objArrowPanel.SetActive(false);
                // The arrow appears only if the teleport button object is active after the delay;
                // it lands on that button's first child.
                StartCoroutine(DelaySetPosition(0.5f, objArrowPanel.transform, BattleTeachTPSys.GetInstance().transTPButton));
            }
        }
        else
        {
            // Finish branch: plays the confirmation line after the teleport cast succeeds.
            voiceID = 5076;
            _PlayTeachAudio(voiceID);
            contentStr = UIStringHelper.GetUIStringInfo(3665);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, 0);
        }
    }

    private void TeachTPStepShowFinishTip(bool bFinish)
    {
        if (!bFinish)
        {

        }
        else
        {
            // This runs while finishing ShowTPButton, after the advance to ShowFinishTips. The
            // coroutine therefore captures ShowFinishTips and will finish it after the tip time,
            // unless _OnSkillUseEnd finishes it first.
            contentStr = UIStringHelper.GetUIStringInfo(3666);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, maxShowTipsTime);
            StartCoroutine(DelayFinishStep(maxShowTipsTime, BattleTeachSys.BattleTeachType.battle_TP, (int)currentTPStep));
        }
    }

    private void TeachTPStepFinishTP(bool bFinish)
    {
        if (!bFinish)
        {
            // Records completion only if the player has not gone past 970. CostTime covers the
            // time since the last report, and the timer is not reset here. The battle teach state
            // then moves to battle_BackHome.
            if (NewComerSystem.GetInstance().CurStep <= 970)
            {
                mTeachInfo.CostTime = (int)(Time.time - fCurrentStepStartTime);
                mTeachInfo.TeachStep = 970;
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.TEACH_UPDATA, mTeachInfo);
                NewComerSystem.GetInstance().CurStep = 970;
                NewComerSystem.GetInstance().CurBigStepIsFinsh = true;
                BattleTeachSys.GetInstance().CurBattleTeachState.Value = BattleTeachSys.BattleTeachType.battle_BackHome;

            }
        }
        else
        {

        }
    }

    #endregion

    #region 教学流程2---逻辑处理
    /// <summary>
    /// Enum values of 4 or more are not started, while _OnFinishBackHomeStep accepts values up to
    /// 4.
    /// </summary>
    private void _OnSelectCurrentBackHomeStep(BattleTeachTPSys.TeachBackHomeStep step)
    {
        if ((int)step >= 4)
        {
            return;
        }
        SelectBackHomeStep(step, false);
    }
    private void _OnFinishBackHomeStep(BattleTeachTPSys.TeachBackHomeStep step)
    {
        if (step != currentBackHomeStep)
        {
            return;
        }
        if (objArrowPanel)
        {
            objArrowPanel.SetActive(false);
        }

        if ((int)step >= 5)
        {
            return;
        }

        currentBackHomeStep = nextBackHomeStep;
        nextBackHomeStep = currentBackHomeStep + 1;

        if (currentBackHomeStep != BattleTeachTPSys.TeachBackHomeStep.FinishBackHome)
        {
            // The report is 950 plus the finished step's enum value, for example value 1 reports
            // 951. It is skipped when the new step is FinishBackHome, which records 1000 itself.
            int step2 = 950 + (int)step;
            _OnSendTeachStep(step2);
        }

        SelectBackHomeStep(step, true);
        SelectBackHomeStep(currentBackHomeStep, false);
    }

    private void SelectBackHomeStep(BattleTeachTPSys.TeachBackHomeStep step, bool bFinish)
    {
        switch (step)
        {
            case BattleTeachTPSys.TeachBackHomeStep.RemindBackHome:
                TeachBackHomeStepRemindBackHome(bFinish);
                break;
            case BattleTeachTPSys.TeachBackHomeStep.RemindInGrass:
                TeachBackHomeStepRemindInGrass(bFinish);
                break;
            case BattleTeachTPSys.TeachBackHomeStep.ClickBackHomeButton:
                TeachBackHomeStepClickBackHomeButton(bFinish);
                break;
            case BattleTeachTPSys.TeachBackHomeStep.FinishBackHome:
                TeachBackHomeStepFinishBackHome(bFinish);
                break;
            default:
                break;
        }
    }

    private void TeachBackHomeStepRemindBackHome(bool bFinish)
    {
        if (!bFinish)
        {
            voiceID = 5078;
            _PlayTeachAudio(voiceID);
            contentStr = UIStringHelper.GetUIStringInfo(3667);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, maxShowTipsTime);
            // Captures the current back-home step for the auto-finish; it matches when this runs
            // from OnBattleGoldChanged with the flow still at RemindBackHome.
            StartCoroutine(DelayFinishStep(maxShowTipsTime, BattleTeachSys.BattleTeachType.battle_BackHome, (int)currentBackHomeStep));
        }
        else
        {

        }
    }
    private void TeachBackHomeStepRemindInGrass(bool bFinish)
    {
        if (!bFinish)
        {
            voiceID = 5079;
            _PlayTeachAudio(voiceID);
            contentStr = UIStringHelper.GetUIStringInfo(3668);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, 0);

            // Turns on the world arrow that Update keeps on the hero and the mark at
            // mMarkPosition; ClickBackHomeButton hides both again.
            if (mArrowObject)
            {
                mArrowObject.SetActive(true);
            }
            if (mMarkObject)
            {
                mMarkObject.transform.position = mMarkPosition;
                mMarkObject.SetActive(true);
            }
        }
        else
        {

        }
    }
    private void TeachBackHomeStepClickBackHomeButton(bool bFinish)
    {
        if (!bFinish)
        {
            voiceID = 5080;
            _PlayTeachAudio(voiceID);
            contentStr = UIStringHelper.GetUIStringInfo(3669);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, 0);

            if (objArrowPanel)
            {
                StartCoroutine(DelaySetPosition(0.5f, objArrowPanel.transform, 
                    BattleTeachTPSys.GetInstance().transBackHomeButton));
            }
            if (mArrowObject)
            {
                mArrowObject.SetActive(false);
            }
            if (mMarkObject)
            {
                mMarkObject.SetActive(false);
            }
        }
        else
        {

        }
    }
    private void TeachBackHomeStepFinishBackHome(bool bFinish)
    {
        if (!bFinish)
        {

        }
        else
        {
            // Records 1000 only if the player has not gone past it; the closing tip is shown in
            // every case.
            if (NewComerSystem.GetInstance().CurStep <= 1000)
            {
                mTeachInfo.CostTime = (int)(Time.time - fCurrentStepStartTime);
                mTeachInfo.TeachStep = 1000;
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.TEACH_UPDATA, mTeachInfo);
                NewComerSystem.GetInstance().CurStep = 1000;
                NewComerSystem.GetInstance().CurBigStepIsFinsh = true;
                BattleTeachSys.GetInstance().CurBattleTeachState.Value = BattleTeachSys.BattleTeachType.battle_None;
            }
            contentStr = UIStringHelper.GetUIStringInfo(3670);
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath, true).Show(contentStr, maxShowTipsTime);
        }
    }

    #endregion

    #region 封装

    /// <summary>
    /// Accepts only events raised by the stored active hero, for one of the two tutorial skills,
    /// with UseSkillSuccessArgs data. Outside observer mode, the hero must also be on the player's
    /// team. It rejects everything before a battle has opened, because m_actor is still null then.
    /// </summary>
    bool checkState(object raiser, System.EventArgs e)
    {
        if (m_actor == null)
        {
            return false;
        }
        if (LevelInfoManager.GetInstance().m_bObserverMode == false && m_actor.TeamID != LevelInfoManager.GetInstance().PlayerTeamID)
        {
            return false;
        }

        DynamicCharactor sender = raiser as DynamicCharactor;
        if (sender == null)
        {
            return false;
        }
        if (sender != m_actor)
        {
            return false;
        }

        UseSkillSuccessArgs uArg = e as UseSkillSuccessArgs;
        if (uArg == null)
        {
            return false;
        }
        if (uArg.SkillID != transSkillID && uArg.SkillID != backHomeSkillID)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Locks or unlocks input while a tutorial skill runs: the collider object plus joysticks "0"
    /// and "2".
    /// </summary>
    void SetUseSkillState(bool bUse)
    {
        if (objBoxCollider)
        {
            objBoxCollider.SetActive(bUse);
        }
        SetEasyJoystickNGUIState(0, bUse);
        SetEasyJoystickNGUIState(2, bUse);
    }

    /// <summary>
    /// A missing joystick instance is skipped. When locking, the receiver gets an
    /// On_JoystickTouchUp message with a synthetic joystick: axis (sin 0, cos 0) = (0, 1), value
    /// (0.5, 0), no source joystick. Only then is the joystick disabled.
    /// </summary>
    void SetEasyJoystickNGUIState(int index, bool bUse)
    {
        if (EasyJoystickNGUI.Instance(index.ToString()) == null)
        {   
            return;
        }
        if (bUse)
        {
            MovingJoystick move = new MovingJoystick();
            float direction = 0.0f * Mathf.Deg2Rad;
            move.joystickAxis = new Vector2(Mathf.Sin(direction), Mathf.Cos(direction));
            move.joystickValue = new Vector2(0.5f, 0f);
            move.joystick = null;
            EasyJoystickNGUI.Instance(index.ToString()).receiverGameObject.SendMessage("On_JoystickTouchUp", move);
        }
        if (index == 0)
        {
            HideDirectionTouch(bUse);
        }
        EasyJoystickNGUI.Instance(index.ToString()).enable = !bUse;

    }

    /// <summary>
    /// Hides joystick "0"'s widget with alpha 0 while locked and restores alpha 1 when unlocked;
    /// nothing happens if the joystick has no UIWidget.
    /// </summary>
    void HideDirectionTouch(bool mIsOpen)
    {
        var objTouch = EasyJoystickNGUI.Instance("0").GetComponent<UIWidget>();
        if (objTouch != null)
        {
            if (!mIsOpen)
            {
                objTouch.alpha = 1f;
            }
            else if (mIsOpen)
            {
                objTouch.alpha = 0.0f;
            }
        }
    }

    /// <summary>
    /// Always restarts the timer, but raises TEACH_UPDATA only when the step is beyond the player's
    /// stored CurStep. For example, 922 is reported at CurStep 900 and dropped at 970. CostTime is
    /// whole seconds, cast to short.
    /// </summary>
    private void _OnSendTeachStep(int step)
    {
        mTeachInfo.CostTime = (short)(Time.time - fCurrentStepStartTime);
        mTeachInfo.JumpOver = 0;
        fCurrentStepStartTime = Time.time;
        mTeachInfo.TeachStep = (short)step;
        if (step > NewComerSystem.GetInstance().CurStep)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.TEACH_UPDATA, mTeachInfo);
        }

    }

    private void _PlayTeachAudio(int audioId)
    {
        // Stops the previous sound first, so voice lines from quick step changes do not overlap.
        AudioController.GetInstance().StopAudioSound();
        AudioController.GetInstance().PlayAudio(audioId);
    }

    /// <summary>
    /// Finishes the given step after the delay. Because the finish handlers ignore any step other
    /// than the current one, a late run after the flow has moved on does nothing.
    /// </summary>
    IEnumerator DelayFinishStep(float delayTime, BattleTeachSys.BattleTeachType mBattleTeachType,int step)
    {
        yield return new WaitForSeconds(delayTime);
        switch (mBattleTeachType)
        {
            case BattleTeachSys.BattleTeachType.battle_TP:
                _OnFinishTPStep((BattleTeachTPSys.TeachTpStep)step);
                break;
            case BattleTeachSys.BattleTeachType.battle_BackHome:
                _OnFinishBackHomeStep((BattleTeachTPSys.TeachBackHomeStep)step);
                break;
            default:
                break;

        }
    }

    IEnumerator DelaySetPosition(float delayTime, Transform currTrans, Transform targetParent)
    {
        yield return new WaitForSeconds(delayTime);

        // After the delay, the arrow is shown only if the target is still active. It moves to the
        // target's first child, so the target needs at least one child.
        if (targetParent != null && targetParent.gameObject.activeSelf)
        {
            currTrans.gameObject.SetActive(true);
            currTrans.position = targetParent.GetChild(0).position;
        }
    }

    /// <summary>
    /// Unlike the Transform overload, this always shows the arrow at the fixed world position after
    /// the delay.
    /// </summary>
    IEnumerator DelaySetPosition(float delayTime, Transform currTrans, Vector3 targetPos)
    {
        yield return new WaitForSeconds(delayTime);

        currTrans.gameObject.SetActive(true);
        currTrans.position = targetPos;
    }

    #endregion
}
