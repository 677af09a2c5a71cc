/*
 * Runs a matchmaking wait panel. Show resets a row of ready slots for the current player-number
 * mode and picks title and info strings from the map and team modes. It then shows the estimated
 * wait and starts a one-second counter coroutine. Events from UILogicManager either send the game
 * back to the top state or start a heartbeat coroutine, and changes to the connected count light
 * blue markers in the slot row. Initialize must run before Show, because Show uses the labels and
 * arrays that Initialize fills. Listeners are added in Initialize and removed only in OnDestroy.
 */
using System.Collections;
using PlayerUIManager;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using galvaTra.Audio;

namespace selneRo.Project.UIScript
{
	public class MatchWaitPanel : NGUIBasePanel
	{

		#region Member
		private int _currentWaitTime = 0;
		private UILabel _lbPreWaitTime;
		private UILabel _lbTime;
		private UILabel _lbTitle;
		private UILabel mInfoLabel;

		private GameObject _btnCancel;
		private GameObject _readyRoot;
		/// <summary>
		/// Sizes both slot arrays; child names are built as "Ready0" + i, so indices 0 to 9 give
		/// Ready00 to Ready09.
		/// </summary>
		private int m_iMaxNum = 10;

		private GameObject[] _ready;
		private GameObject[] _readyBlue;
		private UISprite backLine;

		/// <summary>
		/// 立即显示界面
		/// </summary>
		public override void Show()
		{
			base.Show();

			// Registers this panel for the back key; Update reacts to Escape only while this
			// registration holds, and Hide resets it.
			ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

			UpdateReadyInfo();
			_isShowing = true;
			// Computed before the timer starts, so UpdateWaitTips (called from the CurrentWaitTime
			// setter) already sees whether a robot is involved.
			mHasRobot = UITools.IsMatchVsRobot() || UITools.HasRobotPartner();
			
			ShowPreWaitTime();
			ShowCurrentWaitTime();
			TSingleton<AudioController>.GetInstance().PlayAudio((int)AudioName.Pinpai01);
		}

		/// <summary>
		/// 立即隐藏界面
		/// </summary>
		/// <returns></returns>
		public override bool Hide()
		{
			ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

			_isShowing = false;
			// Stops both the wait-time counter and any combat heartbeat started by
			// _OnConnectCombatSuccess.
			StopAllCoroutines();

			base.Hide();

			return true;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_RemoveListener();
		}
		#endregion

		#region Framework

		private bool _isShowing = false;
		public int CurrentWaitTime
		{
			get { return _currentWaitTime; }
			private set
			{
				// Assigning an equal value does nothing, so the time label keeps its current text
				// until the value actually changes.
				if (_currentWaitTime != value)
				{
					_currentWaitTime = value;
					_lbTime.text = _IntParseTime(_currentWaitTime);
					UpdateWaitTips();
				}
			}
		}

		private void Update()
		{
			// Escape is treated like pressing the cancel button, but only while the back-key
			// registration from Show is active.
			if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
			{
				if (Input.GetKeyUp(KeyCode.Escape))
				{
					_OnClickCancel(null);
				}
			}
		}


		protected override void Initialize()
		{
			_InitComponent();
			_InitButtonEvent();
			_InitListenter();
		}

		private void _InitComponent()
		{
			Transform trans = transform;
			_lbPreWaitTime = this.GetComponent<UILabel>("Animation/Content/Label_WaitTime");
			_lbTime = this.GetComponent<UILabel>("Animation/Content/Time/Time");
			_lbTitle = this.GetComponent<UILabel>("Animation/Content/Label_Title");
			_btnCancel = trans.Find("Animation/Content/Button_Cancel").gameObject;
			_readyRoot = trans.Find("Animation/Content/Ready3v3").gameObject;

			_ready = new GameObject[m_iMaxNum];
			_readyBlue = new GameObject[m_iMaxNum];
			// Each slot must have a "BlueLight" child; the blue lights are the connected markers
			// switched on by UpdateConnectNum.
			for (int i = 0; i < m_iMaxNum; i++)
			{
				_ready[i] = _readyRoot.transform.Find("Ready0" + i).gameObject;
				_readyBlue[i] = _ready[i].transform.Find("BlueLight").gameObject;
			}
			backLine = _readyRoot.transform.Find("Square").gameObject.GetComponent<UISprite>();
			mInfoLabel = this.GetComponent<UILabel>("Animation/Content/Label_Info");
			
		}

		private void _InitButtonEvent()
		{
			UIEventListener.Get(GetObj("Animation/Content/Button_Cancel")).onClick = _OnClickCancel;
		}

		private void _InitListenter()
		{
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUI_ExitCombatMatch, _OnNotifyCancelCombatMatch);
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUI_GroupExitMatch, _OnNotifyGroupExitMatch);
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NetEvent_TerminateConnect, _OnNotifySocketDisconnect);
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NetEvent_RemoteSocketDisconnect, _OnNotifySocketDisconnect);
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UserEvent_PlayerStatus, _OnNotifyPlayerStatus);
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NetEvent_RemoteSocketConnected, _OnConnectCombatSuccess);
			TSingleton<CombatDataRemoteManager>.GetInstance().ConnectedNum.AddListener(UpdateConnectNum);
		}

		private void _RemoveListener()
		{
			TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUI_ExitCombatMatch, _OnNotifyCancelCombatMatch);
			TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUI_GroupExitMatch, _OnNotifyGroupExitMatch);
			TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NetEvent_TerminateConnect, _OnNotifySocketDisconnect);
			TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NetEvent_RemoteSocketDisconnect, _OnNotifySocketDisconnect);
			TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UserEvent_PlayerStatus, _OnNotifyPlayerStatus);
			TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NetEvent_RemoteSocketConnected, _OnConnectCombatSuccess);
			TSingleton<CombatDataRemoteManager>.GetInstance().ConnectedNum.RemoveListener(UpdateConnectNum);
		}

		private void UpdateReadyInfo()
		{
			// Clears the shared connected count each time the panel is shown, so markers start
			// from zero for the new match.
			TSingleton<CombatDataRemoteManager>.GetInstance().ConnectedNum.Value = 0;
			int i = 0;
			// Hides every slot and marker first, so only the range chosen below is visible.
			for (i = 0; i < m_iMaxNum; i++)
			{
				_ready[i].SetActive(false);
				_readyBlue[i].SetActive(false);
			}
			// Default range is slots 0 to 9; EIGHT shows 4 to 5, SIX shows 3 to 6 and FOUR shows 2
			// to 7, each centred in the row.
			int begin = 0;
			int end = m_iMaxNum - 1;
			if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_EIGHT)
			{
				begin = 4;
				end = 5;
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_SIX)
			{
				begin = 3;
				end = 6;
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_FOUR)
			{
				begin = 2;
				end = 7;
			}
			for (i = begin; i <= end; i++)
			{
				_ready[i].SetActive(true);
				// The back line spans from the first to the last visible slot; for example, FOUR
				// measures the x distance between slot 7 and slot 2. The value is the same on
				// every pass.
				backLine.width = (int)(_ready[end].transform.localPosition.x - _ready[begin].transform.localPosition.x);
			}
			// Cancel becomes available again here; UpdateConnectNum hides it as soon as a
			// connected count arrives.
			_btnCancel.gameObject.SetActive(true);
			if (mInfoLabel)
			{
				// String 493 is the default info text; only the couple and hero branches with an
				// invite team mode replace it with 600.
				mInfoLabel.text = UIStringHelper.GetUIStringInfo(493);
			}



			if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_COIN)
			{
				_lbTitle.text = UIStringHelper.GetUIStringInfo(81);
				if (mInfoLabel)
				{
					mInfoLabel.text = UIStringHelper.GetUIStringInfo(493);
				}
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_SCORE)
			{
				_lbTitle.text = UIStringHelper.GetUIStringInfo(83);
				if (mInfoLabel)
				{
					mInfoLabel.text = UIStringHelper.GetUIStringInfo(493);
				}
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_COUPLE)
			{
				_lbTitle.text = UIStringHelper.GetUIStringInfo(85);
				if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.CTM_INVITE)
				{
					if (mInfoLabel)
					{
						mInfoLabel.text = UIStringHelper.GetUIStringInfo(600);
					}
				}
				else
				{
					if (mInfoLabel)
					{
						mInfoLabel.text = UIStringHelper.GetUIStringInfo(493);
					}
				}
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_MONEY_MATCH)
			{
				_lbTitle.text = UIStringHelper.GetUIStringInfo(81);
				if (mInfoLabel)
				{
					mInfoLabel.text = UIStringHelper.GetUIStringInfo(493);
				}
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_SOCORE_MATCH)
			{
				if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.CTM_MATCH_BLACK_CUP_1)
				{
					this._lbTitle.text = UIStringHelper.GetUIStringInfo(4184);//3V3-A组匹配中
				}
				else if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.CTM_MATCH_BLACK_CUP_2)
				{
					this._lbTitle.text = UIStringHelper.GetUIStringInfo(4185);//3V3-B组匹配中
				}
				else if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.CTM_MATCH_BLACK_CUP_LAST)
				{
					this._lbTitle.text = UIStringHelper.GetUIStringInfo(4188);//3V3-复活赛匹配中
				}
				else
				{
					this._lbTitle.text = UIStringHelper.GetUIStringInfo(933);
				}
				if (mInfoLabel)
				{
					mInfoLabel.text = UIStringHelper.GetUIStringInfo(493);
				}
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_HERO_MATCH)
			{
				_lbTitle.text = UIStringHelper.GetUIStringInfo(4501);
				if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.CTM_INVITE)
				{
					if (mInfoLabel)
					{
						mInfoLabel.text = UIStringHelper.GetUIStringInfo(600);
					}
				}
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_GROUP_MATCH)
			{
				if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.CTM_MATCH_BLACK_CUP_3V3)
				{
					_lbTitle.text = UIStringHelper.GetUIStringInfo(4189);//3V3-第四轮匹配中
				}
				else
				{
					_lbTitle.text = UIStringHelper.GetUIStringInfo(899);
				}
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_WARFARE)
			{
				_lbTitle.text = UIStringHelper.GetUIStringInfo(3170);
			}
		}

		/// <summary>
		/// Lights cur markers starting at the first visible slot for the mode; with SIX, cur = 2
		/// lights slots 3 and 4. Markers are never switched off here, only by UpdateReadyInfo.
		/// </summary>
		private void UpdateConnectNum(int cur, int last)
		{
			_btnCancel.gameObject.SetActive(false);
			int index = 0;
			if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_EIGHT)
			{
				index = 4;
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_SIX)
			{
				index = 3;
			}
			else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_FOUR)
			{
				index = 2;
			}
			for (int i = 0; i < cur; i++)
			{
				_readyBlue[index + i].SetActive(true);
			}
		}

		private void _OnNotifyPlayerStatus(object param)
		{
			int status = (int)param;
			// Mask 0x3E tests bits 1 to 5; when none of them is set, the game returns to the top
			// state.
			if ((status & 0x3E) == 0)
			{
			    TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_TOP);
			}
		}

		private void _OnClickCancel(GameObject go)
		{
			// Clears the group 2v2 flag before raising the exit event. The panel does not leave on
			// its own here; it reacts to the notifications handled below.
			if (TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2)
			{
				TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;
				TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUI_ExitGroupMatch, null);
			}
			else
			{
				TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUI_CancelCombatMatch, null);
			}
		}

		private void _OnNotifyGroupExitMatch(object param)
		{
			Debug.Log("_OnNotifyGroupExitMatch");
			_OnNotifyCancelCombatMatch(null);
			// The parameter is a character id compared with the local one; a message box is shown
			// only when someone other than the local player left.
			int chatId = (int)param;
			if (chatId != TSingleton<UserData>.GetInstance().charId)
			{
				UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(332), MessageTipType.Default);
			}
		}
		private void _OnNotifySocketDisconnect(object param)
		{
			// A dropped combat socket ends the match, while a dropped platform socket only stops
			// the counter and heartbeat and leaves the panel open.
			if (IsActive && (SocketManagerType)param == SocketManagerType.Combat)
			{
				_OnNotifyCancelCombatMatch(null);
			}
			if (IsActive && (SocketManagerType)param == SocketManagerType.PlatForm)
			{
				StopAllCoroutines();
			}
		}

		private void _OnConnectCombatSuccess(object param)
		{
			if (IsActive)
			{
				// The heartbeat period comes from RemoteManager.HEARTNEEDTIME; every connect event
				// while active starts another heartbeat loop.
				StartCoroutine(SendCombatHeart(TSingleton<RemoteManager>.GetInstance().HEARTNEEDTIME));
			}
		}

		private void _OnNotifyCancelCombatMatch(object param)
		{
			Debug.Log("_OnNotifyCancelCombatMatch");
			// When char_status equals 8 this handler does nothing; otherwise it disposes the
			// combat server connection before changing state.
			if (TSingleton<UserData>.GetInstance().char_status != 8)
			{
				TSingleton<RemoteManager>.GetInstance().DisposeCombatServer();
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_TOP);
			}
		}

		/// <summary>
		/// 显示预等待时间
		/// </summary>
		private void ShowPreWaitTime()
		{
			// Builds string 334, then the estimated wait, then string 285 and a final period.
			_lbPreWaitTime.text = string.Format("{0}{1}{2}.", UIHelper.getString(334),
				TSingleton<MatchWaitMgr>.GetInstance().EstimatedWaitTime, UIHelper.getString(285));
		}
		/// <summary>
		/// 显示当前等待时间，从0开始计数
		/// </summary>
		private void ShowCurrentWaitTime()
		{
			//清空所有协程
			StopAllCoroutines();
			//启动计时協程
			StartCoroutine("_ShowCurrentWaitTime");
		}
		/// <summary>
		/// Started by name, so the string passed to StartCoroutine must match this method name
		/// exactly.
		/// </summary>
		private IEnumerator _ShowCurrentWaitTime()
		{
			// Resetting through the setter also refreshes the label when a previous wait left a
			// non-zero value.
			CurrentWaitTime = 0;
			// The bound is never reached in practice; the loop ends only when the coroutines are
			// stopped.
			while (CurrentWaitTime < int.MaxValue)
			{
				yield return new WaitForSeconds(1f);
				CurrentWaitTime += 1;
			}
		}
		/// <summary>
		/// Minutes are not zero-padded but seconds are: 7 gives "00:07", 65 gives "1:05", 75 gives
		/// "1:15" and 600 gives "10:00".
		/// </summary>
		private string _IntParseTime(int iTime)
		{
			string strTime = string.Empty;
			if (iTime >= 60)
			{
				int iMinute = iTime / 60;
				int iSecond = iTime % 60;
				if (iSecond < 10)
					strTime = string.Format("{0}:0{1}", iMinute, iSecond);
				else
					strTime = string.Format("{0}:{1}", iMinute, iSecond);
			}
			else
			{
				if (iTime < 10)
					strTime = string.Format("00:0{0}", iTime);
				else
					strTime = string.Format("00:{0}", iTime);
			}
			return strTime;
		}

		private bool mIsUpdateWaitTips = false;
		private bool mHasRobot = false;
		/// <summary>
		/// Runs on every tick. Once the elapsed time reaches the estimate, the estimate text is
		/// swapped for string 1152 or 1151 and the info label is cleared.
		/// </summary>
		private void UpdateWaitTips()
		{
			if (mHasRobot)
			{
				return;
			}
			if (_lbPreWaitTime != null && !mIsUpdateWaitTips)
			{
				// With an estimate of 30, the swap happens on the 30th one-second tick;
				// mIsUpdateWaitTips then blocks further swaps.
				if (CurrentWaitTime >= TSingleton<MatchWaitMgr>.GetInstance().EstimatedWaitTime)
				{
					if (TSingleton<ServerInfoManager>.GetInstance().IsNewVersion)
					{
						if (_lbPreWaitTime) _lbPreWaitTime.text = UIStringHelper.GetUIStringInfo(1152);
					}
					else
					{
						if (_lbPreWaitTime) _lbPreWaitTime.text = UIStringHelper.GetUIStringInfo(1151);
					}
					if (mInfoLabel)
					{
						mInfoLabel.text = string.Empty;
					}
					mIsUpdateWaitTips = true;
				}
			}
		}

		private IEnumerator SendCombatHeart(float fTime)
		{
			// Loops until StopAllCoroutines runs, from Hide, ShowCurrentWaitTime or a platform
			// socket drop.
			while (true)
			{
				yield return new WaitForSeconds(fTime);
				TSingleton<RemoteManager>.GetInstance().SendCombatHert();
			}
		}
		#endregion


		/// <summary>
		/// True from Show until Hide; unlike IsActive, it is set only by these two methods.
		/// </summary>
		public bool IsShowing
		{
			get
			{
				return _isShowing;
			}
		}
	}
}
