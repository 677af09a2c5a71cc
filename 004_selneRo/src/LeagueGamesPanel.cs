/*
 * Lobby-side league panel that lists match items and keeps the current match's item up to date.
 * Initialize wires the return button, adds the match-info and corps-check listeners, and asks for
 * league config. Show caches the parent LeaguePanel, registers the back key and refreshes the
 * current match item. On the first Show, a coroutine waits a frame and builds mMatches before the
 * refresh. Match-info notifications update currentMatchID and redraw the matching item. Hide
 * resets every item and plays the back sound, OnDestroy removes the listeners, and Return or
 * Escape switch the game to the Lobby state.
 */
using PlayerUIManager;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;

public class LeagueGamesPanel : NGUIBasePanel
{
	private GameObject gameDesButton;

	private bool mIsCheck;

	private LeagueMatchInfo mMatchInfo;

	/// <summary>
	/// Set by the league check handler and read later by the captain sign-up callback and
	/// OnClickOK.
	/// </summary>
	private int mCurrentMatchId;

	private GameObject[] mMatchItems;

	private LeagueMatchItem[] mMatches;

	private LeaguePanel mLeaguePanel;

	private MessageCheckPanel mCheckMsgPanel;

	/// <summary>
	/// Stays false until DelayInit has built mMatches; InitWhenShow uses it to choose between an
	/// immediate refresh and starting the coroutine.
	/// </summary>
	private bool mIsInitFinshed;

	public LeaguePanel leaguePanel
	{
		get
		{
			return this.mLeaguePanel;
		}
	}

	protected override void Awake()
	{
		// Without this component mMatchItems stays null, mMatches is never built and
		// GetMatchItemByMatchID always returns null.
		XDataLeagueGamesPanel xData = base.gameObject.GetComponent<XDataLeagueGamesPanel>();
		if (null != xData)
		{
			base.enabled = xData.enabled;
			this.mMatchItems = xData.matchItems;
		}
		Transform descButton = base.transform.Find("Center/Match/MatchBg/Button_desc");
		if (descButton)
		{
			this.gameDesButton = descButton.gameObject;
			UIEventListener.Get(this.gameDesButton).onClick = new UIEventListener.VoidDelegate(this.onClickGameDescButton);
		}
		base.Awake();
	}

	private void onClickGameDescButton(GameObject go)
	{
		UIManager.Instance.GetPanel<LeagueDescriptionPanel>(UIPrefabManager.UIDefine["LeagueDescriptionPanel"], true).Show();
	}

	public override void Show()
	{
		base.Show();
		// The LeaguePanel is looked up among ancestors on the first Show and cached; the
		// check-result handler needs it to switch to player selection.
		if (this.mLeaguePanel == null)
		{
			this.mLeaguePanel = NGUITools.FindInParents<LeaguePanel>(base.gameObject);
		}
		// Registers this instance for back-key handling; Hide clears it, and Update acts on Escape
		// only while the platform reports support for this id.
		ThirdPtfMgr.Instance.SetCheckKeyBack(base.GetInstanceID(), base.gameObject.name);
		this.InitWhenShow();
	}

	private void Update()
	{
		if (ThirdPtfMgr.Instance.IsSupportKeyBack(base.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
		{
			this.OnClickReturn(null);
		}
	}

	private void InitWhenShow()
	{
		if (this.mIsInitFinshed)
		{
			int currentMatchID = TSingleton<LeagueSystem>.GetInstance().matchMgr.currentMatchID;
			LeagueMatchItem matchItemByMatchID = this.GetMatchItemByMatchID(currentMatchID);
			if (matchItemByMatchID != null)
			{
				matchItemByMatchID.ShowMatchInfo(currentMatchID);
				matchItemByMatchID.ShowInitState();
			}
		}
		else
		{
			// On the first Show the item list does not exist yet, so the refresh waits for
			// DelayInit.
			base.StartCoroutine(this.DelayInit());
		}
	}

	public override bool Hide()
	{
		ThirdPtfMgr.Instance.ResetKeyCheck(base.GetInstanceID(), base.gameObject.name);
		this.ResetHide();
		return base.Hide();
	}

	private void ResetHide()
	{
		if (this.mMatches != null)
		{
			int i = 0;
			int count = this.mMatches.Length;
			while (i < count)
			{
				this.mMatches[i].Reset();
				i++;
			}
		}
		TSingleton<AudioController>.GetInstance().PlayBackSound(1001);
	}

	protected override void OnDestroy()
	{
		this.RemoveListener();
		base.OnDestroy();
	}

	protected override void Initialize()
	{
		base.Initialize();
		this.InitComponent();
		this.InitListener();
		// Listeners are added before the config request, so a reply that raises a match-info
		// change reaches OnNotifyMatchInfoChanged.
		TSingleton<LeagueSystem>.GetInstance().matchMgr.RequesLeagueConfigInfo();
	}

	private IEnumerator DelayInit()
	{
		yield return new WaitForEndOfFrame();
		if (this.mMatchItems != null)
		{
			int count = this.mMatchItems.Length;
			if (count > 0)
			{
				// Sized like mMatchItems; an object without LeagueMatchItem leaves a null entry,
				// which the lookup skips except in its final fallback.
				this.mMatches = new LeagueMatchItem[count];
				for (int i = 0; i < count; i++)
				{
					this.mMatches[i] = this.mMatchItems[i].GetComponent<LeagueMatchItem>();
				}
			}
		}
		this.mIsInitFinshed = true;
		int matchId = TSingleton<LeagueSystem>.GetInstance().matchMgr.currentMatchID;
		LeagueMatchItem item = this.GetMatchItemByMatchID(matchId);
		if (item != null)
		{
			item.ShowMatchInfo(matchId);
			item.ShowInitState();
		}
		yield break;
	}

	private void InitComponent()
	{
		GameObject returnButton = this.GetObj("TopRight/Button_Return");
		if (returnButton)
		{
			UIEventListener.Get(returnButton).onClick = new UIEventListener.VoidDelegate(this.OnClickReturn);
		}
	}

	private void InitListener()
	{
		TSingleton<LeagueSystem>.GetInstance().matchMgr.AddMatchInfoChangedListener(new UnityAction<int>(this.OnNotifyMatchInfoChanged));
		TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_CORPS_LEAGUE_CHECK, new Action<object>(this.OnNotifyCorpsLeagueCheckResult));
	}

	private void RemoveListener()
	{
		TSingleton<LeagueSystem>.GetInstance().matchMgr.RemoveMatchInfoChangedListener(new UnityAction<int>(this.OnNotifyMatchInfoChanged));
		TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_CORPS_LEAGUE_CHECK, new Action<object>(this.OnNotifyCorpsLeagueCheckResult));
	}

	private void OnNotifyLeagueCheckResult(object param)
	{
		if (!base.IsShow)
		{
			return;
		}
		// The parameter must be a boxed int; match id 0 is ignored.
		int matchId = (int)param;
		if (matchId == 0)
		{
			return;
		}
		LeagueMatchInfo matchInfoByMatchID = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(matchId);
		this.mCurrentMatchId = matchId;
		// A check value of 0 gives the corps leader a confirm dialog that requests the appoint
		// match. Other members get a dialog whose OK button is enabled, and sends captain sign-up,
		// only when CouldWarnCaptainSignUp is true. A value of 2 with a known LeaguePanel selects
		// the match and opens player selection; other values do nothing.
		if (matchInfoByMatchID.curCorpsCheck == 0)
		{
			CorpsInfo myCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
			CorpsMemberInfo memberInfo = myCorpsInfo.GetMemberInfo(TSingleton<UserData>.GetInstance().charId);
			if (memberInfo.status == CorpsDefine.MemberStatus.Lider)
			{
				UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4176), UIStringHelper.GetUIStringInfo(918), UIStringHelper.GetUIStringInfo(64), delegate
				{
					TSingleton<LeagueSystem>.GetInstance().matchMgr.RequesAppointMatch(matchId);
				}, null, MessageTipType.Long);
				return;
			}
			this.mCheckMsgPanel = UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true);
			if (this.mCheckMsgPanel != null)
			{
				bool bWarn = this.CouldWarnCaptainSignUp(0);
				this.mCheckMsgPanel.ShowMessage(UIStringHelper.GetUIStringInfo(3274), UIStringHelper.GetUIStringInfo(3275), UIStringHelper.GetUIStringInfo(42), delegate
				{
					if (bWarn)
					{
						TSingleton<LeagueSystem>.GetInstance().matchMgr.RequestCaptainSignUpMatch(this.mCurrentMatchId);
					}
				}, null, MessageTipType.Default);
				this.mCheckMsgPanel.SetOKButtonState(bWarn);
			}
		}
		else if (matchInfoByMatchID.curCorpsCheck == 2 && this.mLeaguePanel != null)
		{
			TSingleton<LeagueSystem>.GetInstance().matchMgr.currentMatchID = matchInfoByMatchID.matchID;
			this.mLeaguePanel.ChangeStateByPanelType(LeagueUIDefine.LeaguePanelType.SelectPlayers);
		}
	}

	private void OnClickOK()
	{
		string arg = string.Empty;
		// A positive value is a string id resolved only for matches 50 and 51 and passed to
		// OpenURL; otherwise the argument stays empty. A negative value is shown as a message by
		// its absolute value, so -120 shows string 120; zero does nothing.
		int leagueNoticeByChannel = TSingleton<LeagueSystem>.GetInstance().luaMgr.GetLeagueNoticeByChannel(this.mCurrentMatchId, ThirdPtfMgr.Instance.GetChannelType());
		if (leagueNoticeByChannel > 0)
		{
			if (this.mCurrentMatchId == 50)
			{
				arg = UIStringHelper.GetUIStringInfo(leagueNoticeByChannel);
			}
			else if (this.mCurrentMatchId == 51)
			{
				arg = UIStringHelper.GetUIStringInfo(leagueNoticeByChannel);
			}
			Application.OpenURL(arg);
		}
		else if (leagueNoticeByChannel < 0)
		{
			int nointerrupting = Mathf.Abs(leagueNoticeByChannel);
			UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(nointerrupting), MessageTipType.Default);
		}
	}

	private void RequestAppointMatch(int matchId)
	{
		// On confirm, sends the appoint request for the matchId captured by the delegate.
		UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4195), delegate
		{
			TSingleton<LeagueSystem>.GetInstance().matchMgr.RequesAppointMatch(matchId);
		}, null, MessageTipType.Default);
	}

	private void OnNotifyCorpsLeagueCheckResult(object param)
	{
		// Ignored while hidden; 0 shows a success message and any other value goes to the shared
		// error display.
		int result = (int)param;
		if (this.IsShow)
		{
			if (result == 0)
			{
				UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4171), MessageTipType.Default);
			}
			else
			{
				TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
			}
		}
	}

	private void OnNotifyMatchInfoChanged(int matchId)
	{
		// Ids of 0 or less are ignored; currentMatchID is updated even when no item matches.
		if (matchId > 0)
		{
			LeagueMatchItem matchItemByMatchID = this.GetMatchItemByMatchID(matchId);
			TSingleton<LeagueSystem>.GetInstance().matchMgr.currentMatchID = matchId;
			if (matchItemByMatchID != null)
			{
				matchItemByMatchID.ShowMatchInfo(matchId);
				matchItemByMatchID.ShowInitState();
			}
		}
	}

	private void OnClickReturn(GameObject go)
	{
		TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Lobby);
	}

	private LeagueMatchItem GetMatchItemByMatchID(int matchId)
	{
		// Tries an exact matchID first, then the first unassigned item (matchID 0), then element
		// 0, which may be null. Example: items with ids {50, 0, 51} and a query for 52 return the
		// second item.
		if (this.mMatches == null || this.mMatches.Length == 0)
		{
			return null;
		}
		for (int i = 0; i < this.mMatches.Length; i++)
		{
			LeagueMatchItem leagueMatchItem = this.mMatches[i];
			if (leagueMatchItem != null && leagueMatchItem.matchID == matchId)
			{
				return leagueMatchItem;
			}
		}
		for (int j = 0; j < this.mMatches.Length; j++)
		{
			LeagueMatchItem leagueMatchItem2 = this.mMatches[j];
			if (leagueMatchItem2 != null && leagueMatchItem2.matchID == 0)
			{
				return leagueMatchItem2;
			}
		}
		return this.mMatches[0];
	}

	private bool CouldWarnCaptainSignUp(int matchId)
	{
		// Reads the warning time for key 0 as server seconds. The result is true only when the
		// current server time is at least 12 hours past it. Example: warning at 10:00 and now
		// 23:00 is 13 hours, so true; now 21:00 is 11 hours, so false; any time before the warning
		// is false.
		int warnSignUpTime = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetWarnSignUpTime(0);
		TimeSpan t = ServerTime.CurServerTime - ServerTime.GetServerTimeFromSeconds(warnSignUpTime);
		if (t.Ticks >= 0L)
		{
			return t.TotalHours >= 12.0;
		}
		return false;
	}
}
