/*
 * Drives the beginner tutorial panel through five guide steps: lock, switch, normal attack, skill
 * and cancel skill. Awake copies references from an XDataTeachPanel and then calls Initialize,
 * which wires the button handlers and waits for the level's BattleStart event. That event runs
 * OnEnter, and for a player who has not finished the course this starts PlayStep at the lock step.
 * Each PlayStep highlights the step and brightens the left-hand labels up to it. It then waits for
 * the label animation, calls the step's handler to play the demo and reset the guide character,
 * and unlocks the Next button after a per-step delay. Next advances by enum order, and after the
 * last step it leaves for the hall. A hidden left/right click sequence toggles the return button.
 */
namespace selneRo.Project.UIScript
{
    using System.Collections;
    using System.Collections.Generic;
    using Assets.Scripts.DataManager;
    using Assets.Scripts.GameLogic.Helper;
    using Assets.Scripts.GameStates;
    using Assets.Scripts.LevelScript.LevelUtility;
    using UnityEngine;
    using selneRo.GameLogic.UILogic;
    using Assets.Scripts.RemoteScript;

    public class TeachPanel : MonoBehaviour
    {
        #region constants

		/// <summary>
		/// Count of left-hand step labels; SetLeftLabelsAlpha reads exactly this many entries from
		/// both the label array and the alpha array.
		/// </summary>
		private const int LeftLabelNum = 5;

	    /// <summary>
	    /// Alpha for labels of steps already reached; _g is the dimmed alpha for steps not yet
	    /// reached.
	    /// </summary>
	    private const float _n = 1.0f;
	    private const float _g = 0.45f;

	    public GameObject SuoDing;
        public GameObject QieHuna;
        public GameObject PuGong;
        public GameObject UseSkill;
        public GameObject CancelSkill;
        public GameObject Again;
        public GameObject Next;
		public GameObject objReturnButton;

        public string EnterAnim;
        public string SouDingAnim;
        public string QieHuanAnim;
        public string PuGongAnim;
        public string UseSkillAnim;
        public string CancelSillAnim;
        public Animation LabelAnim;

        public UILabel lbBeginTips;
        public UILabel DesLabel;

        public List<CommonTag_UI> highLights = new List<CommonTag_UI>();
        public UILabel[] leftLabels = new UILabel[LeftLabelNum];
        /// <summary>
        /// 进入战斗时覆盖 防误操作
        /// </summary>
        public GameObject objColliderMask;
		public UILabel lbNextStepText;
        /// <summary>
        /// 背后的灰色
        /// </summary>
        public UISprite sprDarkMask;


        #endregion

        #region fields

        private Animation _animation;
        private GuidePlayerStep _curStep;
        private Transform _nextButtonTrans;

        private string _curAnimStr = string.Empty;

		public GameObject objLeftButton;
		public GameObject objRightButton;

		/// <summary>
		/// Bit history of the hidden buttons, one bit per click with the newest click lowest: a
		/// left click adds 0 and a right click adds 1.
		/// </summary>
		private int clickCode = 0;

		private const int codeMask = 15;
		/// <summary>
		/// Only the low four bits are compared, so the sequence is right, right, right, then left;
		/// the check runs only on a left click, which must come last.
		/// </summary>
		private const int correctCode = 0b1110;

        #endregion

        #region mono methods

        /// <summary>
        /// Runs from Awake after the references are copied, so _nextButtonTrans exists before Start
        /// calls SetNextButtonEnabled.
        /// </summary>
        private void Initialize()
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            UIHelper.Register(this.SuoDing).onClick = OnSuoDing;
            UIHelper.Register(this.QieHuna).onClick = OnQieHuan;
            UIHelper.Register(this.PuGong).onClick = OnPuGong;
            UIHelper.Register(this.UseSkill).onClick = OnUseSkill;
            UIHelper.Register(this.CancelSkill).onClick = OnCancelSkill;
            UIHelper.Register(this.Again).onClick = OnPlayAgain;
            UIHelper.Register(this.Next).onClick = OnNext;
			UIHelper.Register (this.objReturnButton).onClick = OnClickReturn;

            _nextButtonTrans = Next.transform;

			FastExitInit ();
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BattleStart, _OnBattleStart);
        }

        /// <summary>
        /// Removes the BattleStart listener so the level event manager keeps no callback to a
        /// destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BattleStart, _OnBattleStart);
        }

        private void _OnBattleStart(object sender, System.EventArgs e)
        {
            // Started by name so it runs as a separate coroutine from the event callback.
            StartCoroutine("OnEnter");
        }

        protected void Start()
        {
            _animation = GetComponent<Animation>();
		    
			objReturnButton.SetActive(true);
            // A player who has not finished the course sees the start tips and a locked Next
            // button with all labels dimmed; a player who has finished gets the lock step ready so
            // Again replays it.
            if (!UserData.GetInstance().LoginData.HasFinishedNewPlayerCourse)
            {
                // 隐藏暗色背景色 屏蔽所有说明文字 显示开始按钮
                objColliderMask.SetActive(true);
                lbBeginTips.enabled = true;
                Next.SetActive(true);
                SetNextButtonEnabled(false);

                //左侧说明设置
                SetLeftLabelsAlpha(new float[] { _g, _g, _g, _g, _g });
            }
            else
            {
                objColliderMask.SetActive(false);
                lbBeginTips.enabled = false;
                Next.SetActive(false);
                SetHighLight(0);
                _curAnimStr = SouDingAnim;
                _curStep = GuidePlayerStep.PlayerAction_SuoDing;
                DesLabel.text = UIHelper.getString(165);
            }

            //Auditing 要求 中心出画面
            if (cybeZo.FS.IS_AB)
            {
                var main_camera = transform.FindChild("TuTexture").GetComponent<UITexture>();
                main_camera.mainTexture = Camera.main.targetTexture;
            }
        }

        IEnumerator OnEnter()
        {
            this._animation.Play(this.EnterAnim);
            // Waits out the full entry animation plus one more second before the first step
            // begins.
            yield return new WaitForSeconds(this._animation[this.EnterAnim].length);
            yield return new WaitForSeconds(1f);
            //入场完毕时 如果还在新手引导状态 从Step.Suoding开始 按下一步继续
            if (!UserData.GetInstance().LoginData.HasFinishedNewPlayerCourse)
            {
                StartCoroutine("PlayStep",GuidePlayerStep.PlayerAction_SuoDing);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Plays one guide step; a step without parameters, such as None, ends the coroutine at
        /// once.
        /// </summary>
        private IEnumerator PlayStep(GuidePlayerStep step)
        {
            PlayParam param;
            if (!GetPlayStepParam(step, out param))
            {
                yield break;
            }

            LabelAnim.Stop();
            _animation.Stop();
            // Stops running animations and resets the Next button, Again button, description and
            // dark mask before the new step is shown.
            ResetToBeginning();
            
            SetHighLight(param.HightLightIndex);
			if (step == GuidePlayerStep.PlayerAction_CancelSkill && lbNextStepText)
			{
				lbNextStepText.text = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(336);
			}

            // Highlight index k brightens the first k + 1 labels; for example index 2 gives { 1,
            // 1, 1, 0.45, 0.45 }.
            switch (param.HightLightIndex)
            {
                case 0: SetLeftLabelsAlpha(new float[] { _n, _g, _g, _g, _g }); break;
                case 1: SetLeftLabelsAlpha(new float[] { _n, _n, _g, _g, _g }); break;
                case 2: SetLeftLabelsAlpha(new float[] { _n, _n, _n, _g, _g }); break;
                case 3: SetLeftLabelsAlpha(new float[] { _n, _n, _n, _n, _g }); break;
                case 4: SetLeftLabelsAlpha(new float[] { _n, _n, _n, _n, _n }); break;
            }

            lbBeginTips.text = param.BeginTips;
            LabelAnim.Play();
            // Yields one frame at a time until the label animation ends, so the demo starts only
            // after the tip text has animated in.
            while (LabelAnim.isPlaying)//等待动画播完
            {
                yield return 0;
            }

            switch (step)
            {
                // Calls the button handler with no sender; if CheckCanGuideStart fails, the
                // handler returns and _curStep keeps its old value.
                case GuidePlayerStep.PlayerAction_SuoDing: OnSuoDing(null); break;
                case GuidePlayerStep.PlayerAction_QieHuan: OnQieHuan(null); break;
                case GuidePlayerStep.PlayerAction_PuGong: OnPuGong(null); break;
                case GuidePlayerStep.PlayerAction_Skill: OnUseSkill(null); break;
                case GuidePlayerStep.PlayerAction_CancelSkill: OnCancelSkill(null); break;
            }

            //显示下一步按钮
            StartCoroutine("ShowNextStepButton", step);
        }

        /// <summary>
        /// Seconds before Next unlocks for each step, in step order: 5, 8, 7, 9 and 5.
        /// </summary>
        private float showNextStepButtonTime_1 = 5f;
        private float showNextStepButtonTime_2 = 8f;
        private float showNextStepButtonTime_3 = 7f;
        private float showNextStepButtonTime_4 = 9f;
        private float showNextStepButtonTime_5 = 5f;
       
       

        private IEnumerator ShowNextStepButton(GuidePlayerStep step)
        {
            SetNextButtonEnabled(false);

            float delayTime = 0;

            // Any step not listed keeps a delay of 0, so Next unlocks on the next frame.
            switch (step)
            {
                case GuidePlayerStep.PlayerAction_SuoDing: delayTime = showNextStepButtonTime_1; break;
                case GuidePlayerStep.PlayerAction_QieHuan: delayTime = showNextStepButtonTime_2; break;
                case GuidePlayerStep.PlayerAction_PuGong: delayTime = showNextStepButtonTime_3; break;
                case GuidePlayerStep.PlayerAction_Skill: delayTime = showNextStepButtonTime_4; break;
                case GuidePlayerStep.PlayerAction_CancelSkill: delayTime = showNextStepButtonTime_5; break;
            }

            yield return new WaitForSeconds(delayTime);
            SetNextButtonEnabled(true);
        }

        /// <summary>
        /// Advances to the step after _curStep, which the handlers set; after the cancel-skill step
        /// the next step stays None and the panel leaves for the hall.
        /// </summary>
        private void PlayNextStep()
        {
            GuidePlayerStep nextStep = GuidePlayerStep.PlayerAction_None;

            //在枚举开始定义的数值正好满足从小到大的顺序
            if (_curStep < GuidePlayerStep.PlayerAction_CancelSkill)
            {
                nextStep = _curStep + 1;
            }

            if (nextStep != GuidePlayerStep.PlayerAction_None)
            {
                // Stopping by name ends any PlayStep still waiting on its label animation before
                // the next one starts, since both were started with that string.
                StopCoroutine("PlayStep");
                StartCoroutine("PlayStep", nextStep);
            }
            else
            {
                GoBackToHall();
            }
        }

        #region help methods

        /// <summary>
        /// Maps a step to its highlight index and tip string, returning false for any step outside
        /// the five guide steps.
        /// </summary>
        private bool GetPlayStepParam(GuidePlayerStep step, out PlayParam param)
        {
            param = new PlayParam();

            switch (step)
            {
                case GuidePlayerStep.PlayerAction_SuoDing:
                    param.HightLightIndex = 0;
                    param.BeginTips = UIHelper.getString(337);
                    break;
                case GuidePlayerStep.PlayerAction_QieHuan:
                    param.HightLightIndex = 1;
                    param.BeginTips = UIHelper.getString(338);
                    break;
                case GuidePlayerStep.PlayerAction_PuGong:
                    param.HightLightIndex = 2;
                    param.BeginTips = UIHelper.getString(339);
                    break;
                case GuidePlayerStep.PlayerAction_Skill:
                    param.HightLightIndex = 3;
                    param.BeginTips = UIHelper.getString(340);
                    break;
                case GuidePlayerStep.PlayerAction_CancelSkill:
                    param.HightLightIndex = 4;
                    param.BeginTips = UIHelper.getString(341);
                    break;
                default:
                    return false;
            }
            return true;
        }

        private void SetHighLight(int index)
        {
            // An index past the end of the list is ignored, so fewer highlight tags than steps is
            // tolerated.
            if (highLights.Count > index)
            {
                highLights[index].SetSelected();
            }
        }

        private void SetLeftLabelsAlpha(float[] arrayAlpha)
        {
            // Arrays shorter than LeftLabelNum are ignored as a whole; missing labels are skipped
            // one by one, and only alpha changes while RGB is kept.
            if (arrayAlpha == null || arrayAlpha.Length < LeftLabelNum)
            {
                return;
            }
            for (int i = 0; i < LeftLabelNum; i++)
            {
                if (this.leftLabels[i])
                {
                    this.leftLabels[i].color = new Color(leftLabels[i].color.r, leftLabels[i].color.g, leftLabels[i].color.b, arrayAlpha[i]);
                }
            }
        }


        #endregion



        #endregion

        #region ui event handlers

        private void OnNext(GameObject go)
        {
            PlayNextStep();
        }


        #endregion

        #region test

        private void ResetToBeginning()
        {

            // Sets the description to a near-invisible alpha and the dark mask to full opacity.
            this.SetNextButtonEnabled(false);
            this.Again.SetActive(false);
            DesLabel.color = new Color(DesLabel.color.r, DesLabel.color.g, DesLabel.color.b, 0.01f);
            this.sprDarkMask.color = new Color(sprDarkMask.color.r, sprDarkMask.color.g, sprDarkMask.color.b, 1f);
        }


        private void SetNextButtonEnabled(bool enabled)
        {
            // The collider is toggled so a locked button cannot be clicked, and its widgets are
            // dimmed to 0.28 alpha as the visual cue.
            var collider = _nextButtonTrans.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = enabled;
            }
            var allWidget = _nextButtonTrans.GetComponentsInChildren<UIWidget>();
            if (allWidget != null)
            {
                var alpha = enabled ? 1 : 0.28f;
                for (var i = 0; i < allWidget.Length; i++)
                {
                    allWidget[i].alpha = alpha;
                }
            }

            if (enabled)
            {
                var nextEffect = _nextButtonTrans.Find("tianfu_jihuo");
                if (nextEffect)
                {
                    // Turning the effect object off and then on restarts it each time the button
                    // unlocks.
                    nextEffect.gameObject.SetActive(false);
                    nextEffect.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 锁定按钮
        /// </summary>
        private void OnSuoDing(GameObject go)
        {
			// Each step handler follows the same pattern: it bails out while the guide character
			// cannot start, then sets the highlight and description. It rewinds the step animation
			// to 0 so it always plays from the start, and records the step and animation for
			// PlayNextStep and OnPlayAgain. Finally it resets the guide character to that step.
			if (!GuideCharactorHelper.CheckCanGuideStart ())
			{
				return;
			}

            SetHighLight(0);
            DesLabel.text = UIHelper.getString(165);
            _curAnimStr = SouDingAnim;
            _animation[SouDingAnim].time = 0;
            _animation.Play(SouDingAnim);
            _curStep = GuidePlayerStep.PlayerAction_SuoDing;
            GuideCharactorHelper.ResetGuideStep(1, 1, 0, GuidePlayerStep.PlayerAction_SuoDing);
        }
        /// <summary>
        /// 平砍切换按钮
        /// </summary>
        private void OnQieHuan(GameObject go)
        {
			if (!GuideCharactorHelper.CheckCanGuideStart ())
			{
				return;
			}

            SetHighLight(1);
            DesLabel.text = UIHelper.getString(166);
            _curAnimStr = QieHuanAnim;
            _animation[QieHuanAnim].time = 0;
            _animation.Play(QieHuanAnim);
            _curStep = GuidePlayerStep.PlayerAction_QieHuan;
            GuideCharactorHelper.ResetGuideStep(1, 1, 0, GuidePlayerStep.PlayerAction_QieHuan);
        }
        /// <summary>
        /// 普攻按钮
        /// </summary>
        private void OnPuGong(GameObject go)
        {
			if (!GuideCharactorHelper.CheckCanGuideStart ())
			{
				return;
			}
            
            SetHighLight(2);
            DesLabel.text = UIHelper.getString(167);
            _curAnimStr = PuGongAnim;
            _animation[PuGongAnim].time = 0;
            _animation.Play(PuGongAnim);
            _curStep = GuidePlayerStep.PlayerAction_PuGong;
            GuideCharactorHelper.ResetGuideStep(1, 1, 0, GuidePlayerStep.PlayerAction_PuGong);
        }
        /// <summary>
        /// 长按技能和圆环按钮的测试
        /// </summary>
        private void OnUseSkill(GameObject go)
        {
			if (!GuideCharactorHelper.CheckCanGuideStart ())
			{
				return;
			}

            SetHighLight(3);
            DesLabel.text = UIHelper.getString(168);
            _curAnimStr = UseSkillAnim;
            _animation[UseSkillAnim].time = 0;
            _animation.Play(UseSkillAnim);
            _curStep = GuidePlayerStep.PlayerAction_Skill;
            GuideCharactorHelper.ResetGuideStep(1, 1, 0, GuidePlayerStep.PlayerAction_Skill);
        }
        /// <summary>
        /// 取消技能按钮
        /// </summary>
        private void OnCancelSkill(GameObject go)
        {
			if (!GuideCharactorHelper.CheckCanGuideStart ())
            {
                return;
            }
            
            SetHighLight(4);
            DesLabel.text = UIHelper.getString(169);
            _curAnimStr = CancelSillAnim;
            _animation[CancelSillAnim].time = 0;
            _animation.Play(CancelSillAnim);
            _curStep = GuidePlayerStep.PlayerAction_CancelSkill;
            GuideCharactorHelper.ResetGuideStep(1, 1, 0, GuidePlayerStep.PlayerAction_CancelSkill);
        }

        /// <summary>
        /// 再玩一次
        /// </summary>
        private void OnPlayAgain(GameObject go)
        {
			if (!GuideCharactorHelper.CheckCanGuideStart ())
			{
				return;
			}

            // _curAnimStr stays empty until a step handler runs, or until Start takes the
            // finished-course branch, so Again does nothing before then.
            if (_curAnimStr != string.Empty)
            {
                // Stop rewinds the current animation, so the replay starts from the beginning
                // together with the reset guide step.
                _animation.Stop();
                _animation.Play(_curAnimStr);
                GuideCharactorHelper.ResetGuideStep(1, 1, 0, _curStep);
            }
        }
        /// <summary>
        /// 返回主页面
        /// </summary>
        private void Update()
        {
            // Escape counts as the return button only while ThirdPtfMgr reports back-key support
            // for this panel's instance ID.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        private void OnClickReturn(GameObject go)
        {
            // Offline play always returns to the scene view after ending the guide; online play
            // releases the back-key check and goes through GoBackToHall.
            if (RemoteManager.GetInstance().OffLine)
            {
                var root = GameObject.Find("camera_root");
                DestroyImmediate(root);
                GuideCharactorHelper.GuideEndSet();
                LoadingLevelConfig.to_view = GameState.GS_Changjing_URL;
                GameStateManager.GetInstance().ChangeState(GameState.GS_StartFuben);
            }
            else
            {
                ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
                GoBackToHall();
            }
        }

        /// <summary>
        /// Destroys the tutorial camera root and ends the guide. It raises the exit-instance event
        /// only when the course is unfinished, then switches state with the offline or hall view as
        /// the target.
        /// </summary>
        private static void GoBackToHall()
        {
            var root = GameObject.Find("camera_root");
            DestroyImmediate(root);
            if (!UserData.GetInstance().LoginData.HasFinishedNewPlayerCourse)
            {
                UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NewEvent_ExitFuBen, null);
            }
            GuideCharactorHelper.GuideEndSet();
            if (RemoteManager.GetInstance().OffLine)
            {
                LoadingLevelConfig.to_view = GameState.GS_Changjing_URL;
            }
            else
            {
                LoadingLevelConfig.to_view = GameState.GS_GameHall;
            }
            GameStateManager.GetInstance().ChangeState(GameState.GS_StartFuben);
        }

        #endregion

		#region fjsdk

		private void FastExitInit()
		{
			if (this.objLeftButton)
			{
				// The hidden buttons are optional, and each one is wired only when assigned.
				UIEventListener.Get (this.objLeftButton).onClick = OnClickLeft;
			}

			if (this.objRightButton)
			{
				UIEventListener.Get (objRightButton).onClick = OnClickRight;
			}
		}


		void OnClickLeft(GameObject go)
		{
			// The left shift drops the high bits once more than 32 clicks are stored, which is
			// harmless because only the low four bits are compared.
			clickCode = (clickCode << 1);

			CheckCode ();
		}

		void OnClickRight(GameObject go)
		{
			clickCode = (clickCode << 1) + 1;
		}

		void CheckCode()
		{
			if ((clickCode & codeMask) == correctCode)
			{
				_ExecuteFunc ();
			}
		}

		void _ExecuteFunc()
		{
			if (this.objReturnButton)
			{
				// A matching sequence toggles the return button between shown and hidden.
				this.objReturnButton.SetActive (!this.objReturnButton.activeSelf);
			}
		}

		#endregion

        #region Nested type: PlayParam

        /// <summary>
        /// Step parameters filled by GetPlayStepParam: the index used for both the highlight and
        /// the label alphas, and the tip text.
        /// </summary>
        public struct PlayParam
        {
            public int HightLightIndex;
            public string BeginTips;
            public string AnimName;
        }

        #endregion

        private void Awake()
        {
            var data = GetComponent<XDataTeachPanel>();
            if(data != null)
            {
                enabled = data.enabled;
                SuoDing = data.SuoDing;
                QieHuna = data.QieHuna;
                PuGong = data.PuGong;
                UseSkill = data.UseSkill;
                CancelSkill = data.CancelSkill;
                Again = data.Again;
                Next = data.Next;
                objReturnButton = data.objReturnButton;

                EnterAnim = data.EnterAnim;
                SouDingAnim = data.SouDingAnim;
                QieHuanAnim = data.QieHuanAnim;
                PuGongAnim = data.PuGongAnim;
                UseSkillAnim = data.UseSkillAnim;
                CancelSillAnim = data.CancelSillAnim;
                LabelAnim = data.LabelAnim;

                lbBeginTips = data.lbBeginTips;
                DesLabel = data.DesLabel;
                objColliderMask = data.objColliderMask;

                // Null highlight entries are skipped, so every entry after a null one moves down
                // by one index. A CommonTag_UI is added to any entry that lacks one, so
                // SetHighLight can always call SetSelected.
                highLights = new List<CommonTag_UI>(data.highLights.Count);
                for(int i = 0; i < data.highLights.Count; ++i)
                {
                    if (data.highLights[i] == null) continue;

                    var tag = data.highLights[i].gameObject.GetComponent<CommonTag_UI>();
                    if(tag == null)
                    {
                        tag = data.highLights[i].gameObject.AddComponent<CommonTag_UI>();
                    }
                    highLights.Add(tag);
                }

                lbNextStepText = data.lbNextStepText;
                sprDarkMask = data.sprDarkMask;
                leftLabels = data.leftLabels;

                objLeftButton = data.objLeftButton;
                objRightButton = data.objRightButton;
            }
            // Runs after the copy, whether or not data was present, so the handlers are registered
            // on the final references.
            Initialize();
        }
    }

}
