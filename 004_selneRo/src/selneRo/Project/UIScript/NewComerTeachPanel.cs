/*
 * Runs the newcomer tutorial overlay: each teaching sequence is a coroutine that walks through
 * sub-steps and keeps the tutorial state in the shared NewComerSystem singleton. For each sub-step
 * a baseStep variant records the event type the panel now waits for and raises the step event. It
 * then waits until the public TargetButton is filled in before drawing the mask, arrow, dialogue
 * frame or text tip. The sequence then polls CurStepIsFinsh each frame and reports elapsed seconds
 * plus a step number through UILogicManager. Show, updateStep and ContinueTeachStep choose which
 * sequence to start, and they stop running coroutines first so two sequences do not drive the same
 * overlay at once.
 */
using System.Collections.Generic;
using UnityEngine;

using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.GameLogic.UILogic;
using PlayerUIManager;
using System.Collections;
using cybeZo;
using galvaTra.Audio;
namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Tutorial overlay panel. All state it reads and writes about progress lives in NewComerSystem
    /// (CurStep, CurStepIsFinsh, CurBigStepIsFinsh, CurStepPasue, CurWaittingEventType), so the
    /// panel itself only holds the UI references, the current click type and timing values.
    /// </summary>
    public class NewComerTeachPanel : NGUIBasePanel
    {
        /// <summary>
        /// Raised with each step event and activated whenever a highlight is shown; in the
        /// BEGIN_STEP_8 branch of showDialogueBoxAndArrow it is the only overlay element left
        /// visible.
        /// </summary>
        public GameObject TargetButtonRoot;     //提示框挂点//点击屏幕 功能按钮面板
        /// <summary>
        /// Full-screen mask whose UIWidget alpha tells the modes apart: 0 in hideMask, 0.1 in
        /// showMask, 1 in showUI.
        /// </summary>
        private GameObject MaskRoot;            //遮罩
        private GameObject Arrow;               //指示箭头
        private GameObject Tips;                //提示框
        private UILabel TipsLabel;              //提示框文字

        /// <summary>
        /// Parent of the top and bottom dialogue frames; moveDialogueBox positions it relative to
        /// TargetButton, and only ButLabel receives text in this class.
        /// </summary>
        private GameObject FrameRoot;
        private GameObject TopFrame;            //对话框
        private GameObject ButFrame;
        private UILabel TopLabel;
        private UILabel ButLabel;
        private GameObject ArrowRoot;                    //箭头挂点

        /// <summary>
        /// The button the current sub-step highlights. This class reads it but does not assign it,
        /// and every baseStep variant blocks until it is non-null, so something outside must set it
        /// after the step event is raised.
        /// </summary>
        public GameObject TargetButton = null;   //点击的按钮
        public Transform TargetButtonSourceParent = null;   //点击的按钮的原始挂点
        /// <summary>
        /// Shared by all teaching coroutines. Despite its name endTime holds a duration (Time.time
        /// minus startTime, in seconds), and startTime is reset after each report so the next
        /// sub-step is timed from there.
        /// </summary>
        private float startTime;
        private float endTime;

        /// <summary>
        /// The event type expected next, always the raised step plus one; it is what the arrow and
        /// tip clicks raise and what getTipByEvent looks up.
        /// </summary>
        public NewComerSystem.NewComerTeachEventType curClickType;
        /// <summary>
        /// One payload reused for every progress report; CostTime and TeachStep are overwritten
        /// right before each NewComerTeach event.
        /// </summary>
        private TeachParam mTeachInfo;

        public NewComerTeachPanel()
        {
        } 

        /// <summary>
        /// Copies every scene reference from an XDataNewComerTeachPanel on the same GameObject when
        /// one is present, wires the click handlers, hides the overlay and subscribes to
        /// COMPLETE_STEP_3, in that order, before base.Awake.
        /// </summary>
        protected override void Awake()
        {
            XDataNewComerTeachPanel Init = this.GetComponent<XDataNewComerTeachPanel>();
            if (Init != null)
            {
                this.enabled = Init.enabled;

                TargetButtonRoot = Init.TargetButtonRoot;
                MaskRoot = Init.MaskRoot;
                Arrow = Init.Arrow;
                Tips = Init.Tips;
                TipsLabel = Init.TipsLabel;
                FrameRoot = Init.FrameRoot;
                TopFrame = Init.TopFrame;
                ButFrame = Init.ButFrame;
                TopLabel = Init.TopLabel;
                ButLabel = Init.ButLabel;
                ArrowRoot = Init.ArrowRoot;
            }
            // Arrow and Tips come from the XData copy above, so the listeners can only be attached
            // after that copy.
            UIEventListener.Get(Arrow).onClick = ClickArrow;
            UIEventListener.Get(Tips).onClick = ClickTip;

            // hidePanel touches MaskRoot, TargetButtonRoot, Tips, Arrow and FrameRoot, so all five
            // must already be assigned here.
            hidePanel();

            // Pairs with removeEvent in OnDestroy.
            initEvent();
            base.Awake();
        }

        //显示文字对话点击
        void ClickTip(GameObject go)
        {
            // The tip click completes the waited-for event with the highlighted button, then
            // clears the whole overlay rather than switching back to the faint mask.
            TSingleton<NewComerSystem>.GetInstance().RaiseUIEvent(curClickType, TargetButton);
            hidePanel();
        }

        //指示箭头按钮点击
        void ClickArrow(GameObject go)
        {
            // Clicks are ignored until a step has supplied its target button.
            if (TargetButton != null)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(1131);
                // hideMask keeps the mask object active but sets its alpha to 0 and hides the
                // arrow, tips, frame and target root.
                hideMask();
                // Only for WAITING_HALL the faint 0.1-alpha mask is put back straight away; every
                // other type leaves the invisible mask until the next baseStep call.
                if (curClickType == NewComerSystem.NewComerTeachEventType.WAITING_HALL)
                    showMask();
                TSingleton<NewComerSystem>.GetInstance().RaiseUIEvent(curClickType, TargetButton);
            }
        }

        /// <summary>
        /// Showing the panel resumes teaching only when NewComerSystem reports a finished big step,
        /// a pause, or CurStep equal to BEGIN_STEP_8; otherwise running coroutines are left alone.
        /// </summary>
        public override void Show()
        {
            Debug.Log("Current Step :..........................." + TSingleton<NewComerSystem>.GetInstance().GetNextStep());
            // When the next step is C_COMPLETE_STEP_6 the method returns before base.Show, so the
            // panel is not shown at all.
            if (TSingleton<NewComerSystem>.GetInstance().GetNextStep() == (short)NewComerSystem.NewComerStep.C_COMPLETE_STEP_6)
                return;
            if (TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh || TSingleton<NewComerSystem>.GetInstance().CurStepPasue || TSingleton<NewComerSystem>.GetInstance().CurStep == (short)NewComerSystem.NewComerStep.BEGIN_STEP_8)
            {
                // Stops any sequence still running so the restarted one is the only coroutine
                // driving the overlay and the shared timing fields.
                StopAllCoroutines();
                ContinueTeachStep();
            }
            base.Show();
        }

        /// <summary>
        /// Fade-in used by showUI. The first TweenAlpha.Begin has zero duration and drops the panel
        /// to 0.01 alpha immediately; the second fades it to 1 over 0.2 seconds.
        /// </summary>
        IEnumerator showAnination()
        {
            TweenAlpha.Begin(gameObject, 0f, 0.01f);
            TweenAlpha.Begin(gameObject, 0.2f, 1f);
            // Only delays the end of the coroutine; nothing runs after it.
            yield return new WaitForSeconds(2);


        }

        /// <summary>
        /// Listens for COMPLETE_STEP_3 on NewComerSystem; updateStep is the handler.
        /// </summary>
        private void initEvent()
        {
            TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.COMPLETE_STEP_3, updateStep);
        }

        private void removeEvent()
        {
            TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.COMPLETE_STEP_3, updateStep);
        }

        /// <summary>
        /// Handler for COMPLETE_STEP_3. It always clears the pause flag and stops running
        /// coroutines, then restarts only for two CurStep values: BEGIN_STEP_5 starts
        /// continueTeach3v3 and BEGIN_STEP_8 starts teach5v5 with no delay. Any other CurStep
        /// leaves the panel idle.
        /// </summary>
        private void updateStep(object obj)
        {
            TSingleton<NewComerSystem>.GetInstance().CurStepPasue = false;
            StopAllCoroutines();
            if (TSingleton<NewComerSystem>.GetInstance().CurStep == (short)NewComerSystem.NewComerStep.BEGIN_STEP_5)
                StartCoroutine(continueTeach3v3());
            else if (TSingleton<NewComerSystem>.GetInstance().CurStep == (short)NewComerSystem.NewComerStep.BEGIN_STEP_8)
                StartCoroutine(teach5v5(0));
        }

        /// <summary>
        /// Removes the COMPLETE_STEP_3 listener added in Awake so NewComerSystem does not keep
        /// calling updateStep on a destroyed panel.
        /// </summary>
        protected override void OnDestroy()
        {
            removeEvent();
            base.OnDestroy();
        }

        public override bool Hide()
        {
            return base.Hide();
        }


        //继续上次被暂停的步骤
        private void ContinueTeachStep()
        {
            // Chooses the sequence from GetNextStep. C_COMPLETE_STEP_6 and values not listed start
            // nothing. teachSelectAbility calls this method again when it ends, so selecting an
            // ability flows straight into whatever step is next.
            switch (TSingleton<NewComerSystem>.GetInstance().GetNextStep())
            {
                case (short)NewComerSystem.NewComerStep.C_COMPLETE_STEP_6:
                    break;
                case (short)NewComerSystem.NewComerStep.BEGIN_STEP_4:
                    StartCoroutine(teachHightBattle());
                    break;
                case (short)NewComerSystem.NewComerStep.BEGIN_STEP_5:
                    StartCoroutine(teachSelectAbility());
                    break;
                case (short)NewComerSystem.NewComerStep.BEGIN_STEP_6:
                    StartCoroutine(teach3v3());
                    break;
                case (short)NewComerSystem.NewComerStep.BEGIN_STEP_7:
                    StartCoroutine(teachGem());
                    break;
                case (short)NewComerSystem.NewComerStep.BEGIN_STEP_8:
                    StartCoroutine(teachSettingPlayerInfo());
                    break;
                // Resuming the 5v5 part waits 0.4 seconds before raising its first event, whereas
                // updateStep starts it with no wait.
                case (short)NewComerSystem.NewComerStep.C_BEGIN_STEP_8:
                    StartCoroutine(teach5v5(0.4f));
                    break;
            }
        }

        /// <summary>
        /// 精英本
        /// </summary>
        /// <returns></returns>
        IEnumerator teachHightBattle()
        {
            // Elite-battle sequence with three sub-steps of delay 0.3, 0.4 and 0.1 seconds. It
            // sends no NewComerTeach report and does not mark the big step finished, so it only
            // computes endTime.
            startTime = Time.time;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = false;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            // Started as a separate coroutine so this one can poll CurStepIsFinsh while baseStep2
            // waits for the target button.
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.BEGIN_STEP_4, 0.3f));   //战斗      
            // yield return 0 resumes on the next frame, so this checks the flag once per frame
            // until it is set elsewhere.
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)                        //精英副本
                yield return 0;

            // Putting the waited type back to WAITING_UI between sub-steps means no specific
            // tutorial event is expected until the next baseStep2 sets one.
            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.WAITING_ROOM_CLICK_ENTER_GAME_BTN, 0.4f));  //战斗月俭
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.WAITING_TIMER_CLICK_START_GAME_BTN, 0.1f));  //战斗倒计时
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            endTime = Time.time - startTime;
        }
        /// <summary>
        /// 选择天赋
        /// </summary>
        /// <returns></returns>
        IEnumerator teachSelectAbility()
        {
            // Hides the overlay and opens PlayerChoicePanel, creating it through UIManager if
            // needed. The step ends when CurStepIsFinsh is set, not by a click handled here.
            startTime = Time.time;
            hidePanel();
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = false;
            PlayerChoicePanel choicePanel = UIManager.Instance.GetPanel<PlayerChoicePanel>(UIPrefabManager.UIDefine["PlayerChoicePanel"], true);
            choicePanel.Show();
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            // Records BEGIN_STEP_5 as reached before reporting, so the ContinueTeachStep call
            // below decides the next sequence from the updated state.
            TSingleton<NewComerSystem>.GetInstance().CurStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_5;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            // Unlike other reports, the step number here is the level chosen in NewComerSystem
            // (SelectLv), not a value derived from the step enum.
            mTeachInfo.TeachStep = (short)TSingleton<NewComerSystem>.GetInstance().SelectLv;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);
            ContinueTeachStep();
        }

        /// <summary>
        /// 3v3对战
        /// </summary>
        /// <returns></returns>
        IEnumerator teach3v3()
        {
            // 3v3 sequence with three sub-steps, each reported with a step number counting up to
            // BEGIN_STEP_6. For example, if BEGIN_STEP_6 were 6, the reports would be 4, 5 and
            // then 6 from CurStep.
            startTime = Time.time;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = false;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.BEGIN_STEP_4, 0.5f));            //战斗

            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            // The cast applies before the subtraction, so the value is the numeric value of
            // BEGIN_STEP_6 minus 2.
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_6 - 2;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.COMPLETE_BATTLE, 0.5f));          //战斗完成

            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_6 - 1;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            // The last sub-step uses baseStep, which raises C_CLICK_RETURN right away without
            // first showing the faint mask or waiting.
            StartCoroutine(baseStep(NewComerSystem.NewComerTeachEventType.C_CLICK_RETURN));       //继续训练
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            // CurStep and CurBigStepIsFinsh are only updated after every sub-step is done, so a
            // paused or stopped run is picked up again by Show.
            TSingleton<NewComerSystem>.GetInstance().CurStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_6;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = TSingleton<NewComerSystem>.GetInstance().CurStep;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);
        }

        /// <summary>
        /// 3v3对战
        /// </summary>
        /// <returns></returns>
        IEnumerator continueTeach3v3()
        {
            // Same three sub-steps as teach3v3, started from updateStep. The first event is raised
            // with no delay, and the final sub-step uses baseStep3, which raises nothing and only
            // waits for a target button and the finish flag.
            startTime = Time.time;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = false;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.BEGIN_STEP_4, 0f));            //战斗

            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_6 - 2;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.COMPLETE_BATTLE, 0.5f));          //战斗完成

            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_6 - 1;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            // baseStep3 sets the waited type to C_CLICK_RETURN + 1 but raises no event itself.
            StartCoroutine(baseStep3(NewComerSystem.NewComerTeachEventType.C_CLICK_RETURN));       //继续训练
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            TSingleton<NewComerSystem>.GetInstance().CurStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_6;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = TSingleton<NewComerSystem>.GetInstance().CurStep;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);
        }

        /// <summary>
        /// 注能
        /// </summary>
        /// <returns></returns>
        IEnumerator teachGem() //7
        {
            //7.4 升级界面
            //7.6 升级注能
            startTime = Time.time;
            // Gem sequence with six sub-steps. Reported step numbers run from BEGIN_STEP_7 minus 5
            // up to minus 1, and then BEGIN_STEP_7 itself once the final sub-step is done.
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = false;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.BEGIN_STEP_7, 0.4f));  //升级界面
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            // Sub-step numbers are offsets from BEGIN_STEP_7 in the same way as the 3v3 reports,
            // here counting from minus 5.
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_7 - 5;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_CLICK_POINT_GEM, 0.5f));  //升级注能
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_7 - 4;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            // A delay of 0 still makes baseStep2 yield once before raising the event.
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_GEMMENU_SELECT_FIRST, 0)); //升级注能第一个
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_7 - 3;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_GEMMENU_SUPPORT, 0.2f)); //注能支援
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_7 - 2;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_GEMMENU_SELECT_MAT, 0)); //注能材料
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_7 - 1;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_GEMMENU_NURTRUE, 0.5f)); //开始注能
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            TSingleton<NewComerSystem>.GetInstance().CurStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_7;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
            // No new duration is computed after the last sub-step, so the final report carries the
            // endTime of the sub-step before it.
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = TSingleton<NewComerSystem>.GetInstance().CurStep;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);
        }

        /// <summary>
        /// 完善玩家信息
        /// </summary>
        /// <returns></returns>
        IEnumerator teachSettingPlayerInfo()
        {
            // Half-step pause before the player-info sequence begins. startTime is not reset in
            // this method before the first duration is taken.
            yield return new WaitForSeconds(0.3f);
            //省略8.1 升级界面
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = false;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep(NewComerSystem.NewComerTeachEventType.BEGIN_STEP_8)); //升级界面          
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_8 - 5;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            //8.2 国家选择
            if (!TSingleton<UserData>.GetInstance().COUNTRY)
            {
                // The country sub-steps, reported as BEGIN_STEP_8 minus 4 and minus 3, run only
                // when the COUNTRY flag is false and charCountry is 1. Otherwise the sequence goes
                // straight to naming.
                if (TSingleton<UserData>.GetInstance().charCountry == 1)
                {
                    TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
                    StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_USERDATA_SELECT_COUNTRY, 0.2f)); //国家选择
                    while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                        yield return 0;
                    endTime = Time.time - startTime;
                    mTeachInfo.CostTime = (int)endTime;
                    mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_8 - 4;
                    startTime = Time.time;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

                    TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

                    TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
                    StartCoroutine(baseStep(NewComerSystem.NewComerTeachEventType.C_USERDATA_COUNTRY_1));   //确定国家
                    while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                        yield return 0;
                    endTime = Time.time - startTime;
                    mTeachInfo.CostTime = (int)endTime;
                    mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_8 - 3;
                    startTime = Time.time;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

                    TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
                    // Waits 0.65 seconds after the country is confirmed before the naming
                    // highlight is requested.
                    yield return new WaitForSeconds(0.65f);
                }
            }
            //8.3 取名

            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            // Naming starts with the faint mask and a 0.5 second delay, then the screen-tap
            // sub-step and the completion sub-step use baseStep with no delay.
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_RANDFNAME_HOLDER, 0.5f));  //点击取名
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;


            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_8 - 2;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep(NewComerSystem.NewComerTeachEventType.RANDOM_NAME1));       //屏幕点击
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_8 - 1;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            // The last sub-step raises COMPLETE_STEP_8 and waits for its +1 type; its time is not
            // added to endTime before the final report.
            StartCoroutine(baseStep(NewComerSystem.NewComerTeachEventType.COMPLETE_STEP_8));         //完成
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            // Records BEGIN_STEP_8, which changes later behaviour: Show resumes on this CurStep,
            // showDialogueBoxAndArrow shows only the target root, and updateStep starts teach5v5
            // on it.
            TSingleton<NewComerSystem>.GetInstance().CurStep = (short)NewComerSystem.NewComerStep.BEGIN_STEP_8;
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = TSingleton<NewComerSystem>.GetInstance().CurStep;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);
        }

        /// <summary>
        /// 5v5开始游戏
        /// </summary>
        /// <param name="getStartButtonTime">获取按钮前的时间</param>
        /// <returns></returns>
        IEnumerator teach5v5(float getStartButtonTime)
        {
            //8.4显示拜访好友界面
            TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = false;
            // The 5v5 part of step 8. getStartButtonTime is the delay baseStep2 waits before
            // raising the first event: 0.4 seconds from ContinueTeachStep and 0 from updateStep.
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.BEGIN_STEP_4, getStartButtonTime));  //显示拜访好友界面
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;
            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            // Sub-steps are reported as C_BEGIN_STEP_8 minus 2 and minus 1. After the second
            // report only the waited type is reset; CurStep and CurBigStepIsFinsh are left as they
            // were.
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.C_BEGIN_STEP_8 - 2;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;

            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = false;
            StartCoroutine(baseStep2(NewComerSystem.NewComerTeachEventType.C_HALL_GO_TO_RANK_BAR, 0.4f));     //点击排名按钮           
            while (!TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh)
                yield return 0;

            endTime = Time.time - startTime;
            mTeachInfo.CostTime = (int)endTime;
            mTeachInfo.TeachStep = (short)NewComerSystem.NewComerStep.C_BEGIN_STEP_8 - 1;
            startTime = Time.time;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewComerTeach, mTeachInfo);

            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = NewComerSystem.NewComerTeachEventType.WAITING_UI;
        }

        /// <summary>
        /// Immediate variant: it sets the waited type, raises the step event with TargetButtonRoot
        /// as the argument, and waits for TargetButton before drawing the overlay, without showing
        /// the faint mask first.
        /// </summary>
        IEnumerator baseStep(NewComerSystem.NewComerTeachEventType step)
        {
            // Event types are arranged so that the one a step waits for follows the step itself.
            // For example, raising C_GEMMENU_SUPPORT waits for C_GEMMENU_SUPPORT + 1, which
            // getTipByEvent maps to its own tip.
            curClickType = step + 1;
            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = curClickType;
            TSingleton<NewComerSystem>.GetInstance().RaiseUIEvent(step, TargetButtonRoot);
            Debug.Log("RaiseEvent******************** " + step);
            // If TargetButton is already non-null from an earlier step, this check passes on the
            // first try and showUI runs in the same frame.
            while (TargetButton == null)
                yield return 0;
            showUI();
        }

        /// <summary>
        /// Delayed variant. The faint 0.1-alpha mask covers the screen while it waits waitime
        /// seconds, then the event is raised and the overlay is drawn once TargetButton is set.
        /// </summary>
        IEnumerator baseStep2(NewComerSystem.NewComerTeachEventType step, float waitime)
        {
            curClickType = step + 1;
            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = curClickType;
            showMask();
            yield return new WaitForSeconds(waitime);
            TSingleton<NewComerSystem>.GetInstance().RaiseUIEvent(step, TargetButtonRoot);
            Debug.Log("RaiseEvent******************** " + step);
            while (TargetButton == null)
                yield return 0;
            showUI();
        }

        /// <summary>
        /// Wait-only variant. It expects the step event to be raised by some other code, so it only
        /// records the waited type and draws the overlay when a target button appears.
        /// </summary>
        IEnumerator baseStep3(NewComerSystem.NewComerTeachEventType step)
        {
            curClickType = step + 1;
            TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType = curClickType;
            Debug.Log("RaiseEvent******************** " + step);
            while (TargetButton == null)
                yield return 0;
            showUI();
        }

        //隐藏教学主要UI
        public void hidePanel()
        {
            // Deactivates all five overlay parts, including the mask, so nothing is drawn.
            MaskRoot.SetActive(false);
            TargetButtonRoot.SetActive(false);
            Tips.SetActive(false);
            Arrow.SetActive(false);
            FrameRoot.SetActive(false);
        }

        //显示教学界面 遮罩 or 文字对话或指示箭头
        void showUI()
        {
            // Sets full mask opacity and starts the panel fade-in before picking a layout from the
            // waited type.
            MaskRoot.GetComponent<UIWidget>().alpha = 1f;
            StartCoroutine(showAnination());
            NewComerSystem.NewComerTeachEventType type = TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType;
            // Compares the waited event type by number with the NewComerStep value C_BEGIN_STEP_8.
            // Types numbered above it get the text-tip layout, and all others get the frame and
            // arrow.
            if ((int)type > (int)NewComerSystem.NewComerStep.C_BEGIN_STEP_8)
                showDialoguePanel();
            else
                showDialogueBoxAndArrow();
        }

        //隐藏遮罩
        void hideMask()
        {
            // Unlike hidePanel, the mask stays active here, only at alpha 0.
            MaskRoot.SetActive(true);
            MaskRoot.GetComponent<UIWidget>().alpha = 0;
            Arrow.SetActive(false);
            Tips.SetActive(false);
            TargetButtonRoot.SetActive(false);
            FrameRoot.SetActive(false);
            TipsLabel.text = string.Empty;
        }

        //显示半透明遮罩
        void showMask()
        {
            // Same layout as hideMask except for the 0.1 alpha, used while a baseStep2 delay runs
            // and after WAITING_HALL arrow clicks.
            MaskRoot.SetActive(true);
            MaskRoot.GetComponent<UIWidget>().alpha = 0.1f;
            Arrow.SetActive(false);
            Tips.SetActive(false);
            TargetButtonRoot.SetActive(false);
            FrameRoot.SetActive(false);
            TipsLabel.text = string.Empty;
        }

        //显示教学文字对话框
        void showDialoguePanel()
        {
            // Text-tip layout: mask, Tips and the target root are shown, the arrow and frame are
            // hidden, and TipsLabel gets the text for the waited type.
            MaskRoot.SetActive(true);
            Arrow.SetActive(false);
            Tips.SetActive(true);
            TargetButtonRoot.SetActive(true);
            FrameRoot.SetActive(false);
            TipsLabel.text = getTipByEvent(curClickType);
        }

        //显示对话框和指示箭头
        void showDialogueBoxAndArrow()
        {
            // While CurStep is BEGIN_STEP_8, only the target root is shown, with no mask, arrow or
            // frame text.
            if(TSingleton<NewComerSystem>.GetInstance().CurStep==(short)NewComerSystem.NewComerStep.BEGIN_STEP_8)
            {
                MaskRoot.SetActive(false);
                FrameRoot.SetActive(false);
                Arrow.SetActive(false);
                TargetButtonRoot.SetActive(true);
                FrameRoot.SetActive(false);
            }
            else
            {
                MaskRoot.SetActive(true);
                Arrow.SetActive(true);
                Tips.SetActive(false);
                TargetButtonRoot.SetActive(true);
                FrameRoot.SetActive(true);
                // Both moves read TargetButton, which is non-null here because showUI is reached
                // only after a baseStep wait loop.
                moveArrow();
                moveDialogueBox();
                ButLabel.text = getTipByEvent(curClickType);
            }
          
        }

        //隐藏教学文字对话框
        void hideDialoguePanel()
        {
            // Turns off only the Tips object and leaves the other overlay parts as they are.
            Tips.SetActive(false);
        }

        //移动指示箭头到目标按钮
        void moveArrow()
        {
            // Uses the world position, so the arrow lands on the button whatever parent each of
            // them has.
            Arrow.transform.position = TargetButton.transform.position;
        }

        //正确的教学文字对话框位置
        void moveDialogueBox()
        {
            // Offsets the frame away from the target's local-position quadrant. x at or above 0
            // moves it 300 left, x below 0 moves it 150 right; y above 0 moves it 115 down,
            // otherwise 55 up. Example: a target at (200, 150) puts the frame at (-100, 35), and
            // (-200, -100) gives (-50, -45).
            Vector3 tarPos = TargetButton.transform.localPosition;
            // The y boundary depends on x: with x at or above 0, y equal to 0 uses the +55 branch,
            // and with x below 0 it uses the -115 branch. Every point matches exactly one branch.
            if (tarPos.x >= 0 && tarPos.y > 0)
                FrameRoot.transform.localPosition = new Vector3(tarPos.x - 300, tarPos.y - 115, tarPos.z);
            else if (tarPos.x >= 0 && tarPos.y <= 0)
                FrameRoot.transform.localPosition = new Vector3(tarPos.x - 300, tarPos.y + 55, tarPos.z);
            else if (tarPos.x < 0 && tarPos.y >= 0)
                FrameRoot.transform.localPosition = new Vector3(tarPos.x + 150, tarPos.y - 115, tarPos.z);
            else if (tarPos.x < 0 && tarPos.y < 0)
                FrameRoot.transform.localPosition = new Vector3(tarPos.x + 150, tarPos.y + 55, tarPos.z);
        }

        //根据教学事件获取教学提示语
        string getTipByEvent(NewComerSystem.NewComerTeachEventType type)
        {
            // Turns the waited event type into tip text by passing a UI string id to
            // UIStringHelper. Several cases are written as a step event plus one because
            // curClickType always holds the step value plus one.
            switch (type)
            {
                case NewComerSystem.NewComerTeachEventType.WAITING_HALL:
                    return UIStringHelper.GetUIStringInfo(3601);
                case NewComerSystem.NewComerTeachEventType.WAITING_CHOOSE_GAME:
                    return UIStringHelper.GetUIStringInfo(3602);
                case NewComerSystem.NewComerTeachEventType.WAITING_CHOOSE_GAMELV:
                    return UIStringHelper.GetUIStringInfo(3603);
                case NewComerSystem.NewComerTeachEventType.WAITING_CHOOSE_GAMEMODEL:
                    return UIStringHelper.GetUIStringInfo(3604);
                case NewComerSystem.NewComerTeachEventType.WAITING_CHOOSE_TEAM:
                    return UIStringHelper.GetUIStringInfo(3605);
                case NewComerSystem.NewComerTeachEventType.WAITING_CREATE_BAR:
                    return UIStringHelper.GetUIStringInfo(3606);
                case NewComerSystem.NewComerTeachEventType.WAITING_START_GAME:
                    return UIStringHelper.GetUIStringInfo(3607);
                case NewComerSystem.NewComerTeachEventType.WAITING_ROOM_START_GAME:
                    return UIStringHelper.GetUIStringInfo(3608);
                case NewComerSystem.NewComerTeachEventType.C_BEGIN_STEP_8:
                    return UIStringHelper.GetUIStringInfo(3613);
                case NewComerSystem.NewComerTeachEventType.C_GEMMENU_SUPPORT + 1:
                    return UIStringHelper.GetUIStringInfo(3612);
                case NewComerSystem.NewComerTeachEventType.WAITING_GET_REWARD:
                    return UIStringHelper.GetUIStringInfo(3611);
                case NewComerSystem.NewComerTeachEventType.JUMP:
                    return UIStringHelper.GetUIStringInfo(3347);
                case NewComerSystem.NewComerTeachEventType.COMPLETE_STEP_6:
                    return UIStringHelper.GetUIStringInfo(3614);
                case NewComerSystem.NewComerTeachEventType.C_USERDATA_SELECT_COUNTRY + 1:
                    return UIStringHelper.GetUIStringInfo(3615);
                case NewComerSystem.NewComerTeachEventType.C_USERDATA_COUNTRY_1 + 1:
                    return UIStringHelper.GetUIStringInfo(3344);
                case NewComerSystem.NewComerTeachEventType.C_RANDFNAME_HOLDER + 1:
                    return UIStringHelper.GetUIStringInfo(3616);
                case NewComerSystem.NewComerTeachEventType.RANDOM_NAME2:
                    return UIStringHelper.GetUIStringInfo(3345);
                case NewComerSystem.NewComerTeachEventType.COMPLETE_STEP_8 + 1:
                    return UIStringHelper.GetUIStringInfo(3346);
                // Any type not listed shows the same text as WAITING_HALL.
                default:
                    return UIStringHelper.GetUIStringInfo(3601);
            }
        }
    }
}
