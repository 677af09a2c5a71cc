/*
 * Runs the mode-selection screen: it wires its buttons in Awake, plays an enter animation on Show,
 * and after that animation has run it fetches the 3v3 and 5v5 ranked chooser components and
 * registers static click callbacks. Clicks go through a shared 0.3-second throttle and then open
 * the teaching popup, start a story-mode load, open a ranked chooser or offer an external story
 * link. Return (button or Escape) closes the open chooser first and only then switches the game
 * state to the hall. The newcomer tutorial borrows the teach button through two events: getButton
 * must run before clickButton, which hands it back.
 */
using System.Collections;
using selneRo;
using cybeZo;
using PlayerUIManager;
using selneRo.GameLogic.Others.PackageSystem;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
	//-------------------------------------------------------
	public class ModePanel : NGUIBasePanel
	{
		/// <summary>
		/// Static, so it is shared by every ModePanel; Show sets it to true and it is never cleared
		/// here.
		/// </summary>
		public static bool isLockWarn = false;
        private ModeType[] mModeTypes;

        private float mLastClickTime;

        private Animation mAnimation;

        private int LongSoundId;
		
		private GameObject objChoosingRank;
		private GameObject objChoosing5v5;
		private GameObject objModeCenter;

        /// <summary>
        /// Both choosers are null until DelayInit has run after the first Show.
        /// </summary>
        private ChoosingRankBattlePanel mChooseTianTi;
        private ChoosingRankBattlePanel mChoose5v5;
		
		/// <summary>
		/// True while the matching chooser is open; OnClickReturn uses these flags to decide what
		/// Return closes.
		/// </summary>
		private bool mTianTiShow = false;
		private bool m5v5Show = false;
		
		private string mEnterAnim = "Moderuchang";
		private string mExitAnim = "Modetuichang";

		protected override void Awake()
		{	
			// Optional component holding the scene references; without it the three objects stay
			// null and every use below checks for that.
			XDataModePanel _xdata = GetComponent<XDataModePanel>();
			if (_xdata != null) 
			{
				enabled = _xdata.enabled;
				
				objChoosingRank = _xdata.objChoosingRank;
				objChoosing5v5 = _xdata.objChoosing5v5;
				objModeCenter = _xdata.objModeCenter;
			}
            // The tutorial listeners are added before base.Awake and are removed only in OnDestroy
            // through RemoveListener.
            addNewTeachEvent();
			base.Awake();
			Init();
		}
		
		/// <summary>
		/// Static battle count shared across instances; -1 means it has not been read from UserData
		/// yet.
		/// </summary>
		private static int mCurBattleCount = -1;
		public override void Show()
		{
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
			// A chooser object is turned on only while its component has not been fetched yet;
			// both are then turned off, so the panel always opens showing only the center view.
			if (objChoosingRank && mChooseTianTi == null)
			{
				objChoosingRank.SetActive(true);
			}
			if (objChoosing5v5 && mChoose5v5 == null)
			{
				objChoosing5v5.SetActive(true);
			}
			if (objModeCenter)
			{
				objModeCenter.SetActive(true);
			}
			if (objChoosingRank)
			{
				objChoosingRank.SetActive(false);
			}
			if (objChoosing5v5)
			{
				objChoosing5v5.SetActive(false);
			}
			// While the match-wait panel is showing, this panel stays hidden, but the chooser and
			// center objects have already been set above.
			if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MatchWaitPanel>() != null && PlayerUIManager.UIManager.Instance.GetPanelWithType<MatchWaitPanel>().IsShow)
			{
				return;
			}
			
			base.Show();
			
			if (mAnimation != null)
			{
				if (mAnimation.isPlaying)
				{
					mAnimation.Stop();
				}
				
				float _speed = 1.5f;
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, mEnterAnim, true, _speed);
				// Stores the enter delay at the playback speed, e.g. a 0.9 s clip at speed 1.5
				// gives 0.6 s; DelayInit waits exactly this long.
				ObjectPosition.delayAnimationTime = mAnimation.animation[mEnterAnim].length / _speed;	
			}
			
            if (!ModePanel.isLockWarn)
			{
                isLockWarn = true;
            }
            GameCenter.CheckReport();
			
			StartCoroutine("DelayInit");
		}

        void Update()
        {
            // Escape works only when the platform manager reports back-key support for this
            // instance and the newcomer tutorial has ended.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                if (TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
                {
                    OnClickReturn(null);
                }
            }
        }

		public override bool Hide()
		{
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
			// If an animation is still playing, the panel hides at once and any pending DelayInit
			// or hide coroutine is stopped; otherwise the exit animation plays first.
			if (mAnimation.isPlaying)
			{
				base.Hide();
				StopAllCoroutines();
			}
			else
			{
				if (gameObject.activeSelf)
				{
					StartCoroutine("PlayHideAnimation");
				}
			}
			
			return true;
		}
		
		protected override void OnDestroy()
		{
			RemoveListener();
			base.OnDestroy();
		}
		
		void Init()
		{
			InitComponent();
			
			// Only the first panel to initialise reads the count; later instances keep the static
			// value.
			if (mCurBattleCount == -1)
			{
				mCurBattleCount = TSingleton<UserData>.GetInstance().charBattleTimes;
			}
		}
		
		//初始化模式按钮
		void InitComponent()
		{
			Transform _tf = this.transform;
			
			mAnimation = _tf.animation;
			Transform _button = null;
			
			_button = _tf.Find("TopRight/Button_Return");
			if (_button != null)
			{
                UIEventListener.Get(_button.gameObject).onClick = OnClickReturn;
			}

            _button = _tf.Find("LeftBottom/Button_OprShow");
            if (_button != null)
            {
                UIEventListener.Get(_button.gameObject).onClick = OnClickTeach;
            }

            _button = _tf.Find("LeftBottom/Button_OprShow2");
            if (_button != null)
            {
                UIEventListener.Get(_button.gameObject).onClick = OnClickShow;
            }

            _button = _tf.FindChild("CenterAnim/Center/Button_Rank");
			if (_button != null)
			{
                UIEventListener.Get(_button.gameObject).onClick = OnClickTianTi;
			}
			
			_button = _tf.Find("CenterAnim/Center/Button_Polarwar");
			if (_button != null)
			{
                UIEventListener.Get(_button.gameObject).onClick = OnClickStory;
				
				// The story button shows its effect only when a story URL is configured, and a
				// plain background otherwise.
				string _url = TSingleton<PackageSystem>.GetInstance().storyUrl;
				if (string.IsNullOrEmpty(_url))
				{
					_button.Find("Effect").gameObject.SetActive(false);
					_button.Find("Background").gameObject.SetActive(true);
				}
				else
				{	
					_button.Find("Effect").gameObject.SetActive(true);
					_button.Find("Background").gameObject.SetActive(false);
				}
			}
		}

        void InitListener()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.RequestCombatResult, OnNotifyRequestCombatResult);
        }

		void RemoveListener()
		{
            removeNewTeachEvent();
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.RequestCombatResult, OnNotifyRequestCombatResult);
		}
		
		IEnumerator DelayInit()
		{
			// Waits for the enter animation so the chooser components and callbacks are set only
			// after the panel has settled.
			yield return new WaitForSeconds(ObjectPosition.delayAnimationTime);
			
			if(objChoosingRank != null)
			{
				mChooseTianTi =  objChoosingRank.GetComponent<ChoosingRankBattlePanel>();
			}
			
			if(objChoosing5v5 != null)
			{
				mChoose5v5 =  objChoosing5v5.GetComponent<ChoosingRankBattlePanel>();
			}
			
			mTianTiShow = false;
            m5v5Show = false;

			// Static hooks: the 5v5 menu and the button-teach panel call back into whichever
			// ModePanel ran DelayInit last.
			PVPFiveModeMenu.OnButtonClick = OnClick5v5;
			ButtonTeachPanel.OnButtonClick = OnClickButtonTianTi;
			mTianTiShow = false;
		}
		
		/// <summary>
		/// Throttles clicks to one per 0.3 s; e.g. clicks at 10.0, 10.2 and 10.31 give true, false,
		/// true, since a rejected click does not move mLastClickTime.
		/// </summary>
		public bool IsCanClickMode()
		{
			float time = Time.time;
			if (time - mLastClickTime > 0.3f)
			{
				mLastClickTime = time;
				return true;
			}
			return false;
		}
		
		IEnumerator PlayHideAnimation()
		{
			if (mAnimation != null)
			{
				if (mAnimation.isPlaying)
				{
					mAnimation.Stop();
				}
				
				// Waits for the clip's stored length, then calls base.Hide, so the panel stays
				// visible until the exit clip ends.
				float _clipLength = mAnimation.animation[mExitAnim].length;
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, mExitAnim, true, 1.5f);
				yield return new WaitForSeconds(_clipLength);
			}
			
			StopAllCoroutines();

            base.Hide();
		}
		
		/// <summary>
		/// Opens the teaching popup and hides without the exit animation; it does nothing while a
		/// match is being sought.
		/// </summary>
		void OnClickTeach(GameObject go)
		{
			if (!IsCanClickMode())
			{
				return;
			}
            if(TSingleton<UserData>.GetInstance().IsMatchingGame)
            {
                return;
            }
            PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachPopupPanel>(UIPrefabManager.UIDefine["TeachTrainPopupPanel"], true).Show();
			
			base.Hide();	
		}

        void OnClickShow(GameObject go)
        {
            if (!IsCanClickMode())
            {
                return;
            }
			if(TSingleton<UserData>.GetInstance().IsMatchingGame)
            {
                return;
            }

            // Sets the combat map mode and the view shown after loading before the state change,
            // so the loading state reads them.
            TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.Story;
            LoadingLevelConfig.to_view = GameState.SelectHero;

            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Loading);
            
            base.Hide();
        }
        #region 段位赛

        //模式，天梯赛
        void OnClickTianTi(GameObject go)
        {
            // The 3v3 tutorial check runs only on the first open after each DelayInit, because
            // mTianTiShow stays true until Return clears it.
            if (!IsCanClickMode())
            {
                return;
            }

            if (mChooseTianTi)
            {
                mChooseTianTi.Show(CombatMapMode.TianTiPvp3V3);
            }

            if (!mTianTiShow)
            {
                FirstTianTiPvP();
            }
			mTianTiShow = true;
			
        }

        /// <summary>
        /// Parameterless form used as the static ButtonTeachPanel callback; it goes through the
        /// same throttle.
        /// </summary>
        void OnClickButtonTianTi()
        {
            OnClickTianTi(null);
        }

        #endregion

        #region 5v5

        /// <summary>
        /// Called through PVPFiveModeMenu.OnButtonClick; unlike the 3v3 path it does not use the
        /// click throttle.
        /// </summary>
        void OnClick5v5()
        {
            if (mChoose5v5)
            {
                mChoose5v5.Show(CombatMapMode.TianTiPvp5V5);
            }

            if (!m5v5Show)
            {
                First5v5PvP();
            }
			m5v5Show = true;
        }

        #endregion
        void OnClickStory(GameObject go)
        {
            // The URL is read again at click time, so the message shown matches the current
            // setting rather than the state from InitComponent.
            string _url = TSingleton<PackageSystem>.GetInstance().storyUrl;
            if (string.IsNullOrEmpty(_url))
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(106), MessageTipType.Default);
			}
            else
            {
			
                // Asks for confirmation and opens the URL only if the player accepts.
                PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(3176), () => { Application.OpenURL(_url); }, null, MessageTipType.Long);
            }
        }
		
		void OnClickReturn(GameObject go)
		{
			if (!IsCanClickMode())
			{
				return;
			}
			
			// Return is ignored while an animation plays, so it cannot cut across the enter or
			// exit clip.
			if (mAnimation.isPlaying)
			{
				return;
			}
			
			
			
			// Closes one layer per press: the 3v3 chooser first, then the 5v5 chooser, and only
			// with neither open does it leave for the hall.
			if (mTianTiShow)
			{	
				mTianTiShow = false;
				if(mChooseTianTi)
				{
					mChooseTianTi.Hide(CombatMapMode.TianTiPvp3V3);
				}
			}
			else if (m5v5Show)
			{	
				m5v5Show = false;
				
				if(mChoose5v5)
				{
					mChoose5v5.Hide(CombatMapMode.TianTiPvp5V5);
				}
			}
			else
			{
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.HallGame);
			}
		}


        private void OnNotifyRequestCombatResult(object param)
        {
        }


        private void CheckModeState()
        {
            // Reacts only when the battle count has changed; e.g. going from 0 to 1 shows tip
            // 1160, going to 2 shows tip 1161, and any other count updates the stored value
            // silently.
            if (mCurBattleCount != TSingleton<UserData>.GetInstance().charBattleTimes)
            {
                mCurBattleCount = TSingleton<UserData>.GetInstance().charBattleTimes;

                int _tips = 0;
                if (mCurBattleCount == 1)
                {
                    _tips = 1160;
                }
                else if (mCurBattleCount == 2)
                {
                    _tips = 1161;
                }

                if (_tips > 0)
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(_tips), new UnityEngine.Events.UnityAction(OKClick), MessageTipType.Default);
                }
            }
        }
		
		private void OKClick()
		{
			//切换新手引导
			PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Show();
		}

        //进入天梯赛
        void FirstTianTiPvP()
        {
            // Shows the button-teach panel only when the manager's current teach type is one of
            // the two ranked first-time types, and sets mButtonTeach to that same type first.
            if (TSingleton<ButtonTeachManager>.GetInstance().GetButtonTeachType() == ButtonTeachType.First3v3TianTi)
            {
                TSingleton<ButtonTeachManager>.GetInstance().mButtonTeach = ButtonTeachType.First3v3TianTi;
				PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Show();
            }
            else if (TSingleton<ButtonTeachManager>.GetInstance().GetButtonTeachType() == ButtonTeachType.First5v5TianTi)
            {
                TSingleton<ButtonTeachManager>.GetInstance().mButtonTeach = ButtonTeachType.First5v5TianTi;
				PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Show();				
			}
        }

        void First5v5PvP()
        {
            // Same pattern for the two 5v5 first-time teach types.
            if (TSingleton<ButtonTeachManager>.GetInstance().GetButtonTeachType() == ButtonTeachType.First5v5PvP)
            {
                TSingleton<ButtonTeachManager>.GetInstance().mButtonTeach = ButtonTeachType.First5v5PvP;
                PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Show();
            }
            else if (TSingleton<ButtonTeachManager>.GetInstance().GetButtonTeachType() == ButtonTeachType.First5v5NewPvP)
            {
                TSingleton<ButtonTeachManager>.GetInstance().mButtonTeach = ButtonTeachType.First5v5NewPvP;
                PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Show();
            }
        }

        #region 新手引导
        void addNewTeachEvent()
        {
            TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.REQUEST_GET_BUTTON, getButton);
            TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.REQUEST_CLICK_BUTTON, clickButton);
        }
        void removeNewTeachEvent()
        {
            TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.REQUEST_GET_BUTTON, getButton);
            TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.REQUEST_CLICK_BUTTON, clickButton);
        }
        void clickButton(object obj)
        {
            // Returns the teach button to the parent saved by getButton; turning it off and on
            // makes its components run their disable and enable hooks under the restored parent.
            NewComerTeachPanel tmpPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            (obj as GameObject).transform.parent = tmpPanel.TargetButtonSourceParent;
            (obj as GameObject).SetActive(false);
            (obj as GameObject).SetActive(true);
            // Clears the tutorial panel's references so the button is no longer treated as
            // borrowed.
            tmpPanel.TargetButton = null;
            tmpPanel.TargetButtonSourceParent = null;
            OnClickTeach(obj as GameObject);
            // The step is marked finished even when OnClickTeach returns early because of the
            // throttle or matchmaking.
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
        }
        void getButton(object obj)
        {
            // Moves the teach button under the object passed by the tutorial and saves its
            // original parent on the tutorial panel, which clickButton later needs to put it back.
            Transform _tf=transform.Find("LeftBottom/Button_OprShow");
            NewComerTeachPanel targetPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            targetPanel.TargetButtonSourceParent = _tf.parent;
            _tf.parent = (obj as GameObject).transform;
            targetPanel.TargetButton = _tf.gameObject;
        }
        #endregion
    }

}
