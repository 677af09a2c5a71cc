/*
 * Drives the league screen where a corps picks the players for one match. Show records the match
 * id in a static property, asks the league systems for match, rank and player data, and draws
 * whatever is already cached. Match, rank and corps events then redraw the parts that changed. A
 * one-second repeating timer refreshes the countdown and stage states until Hide cancels it. On
 * Hide or application quit, a leader in a match that has not started disbands the team, and a
 * member who joined it leaves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.UIScript;
using cybeZo;
using GameData = selneRo.Project.Assets.Scripts.DataManager.UserData;
using LogicUIStringHelper = selneRo.GameLogic.UILogic.UIStringHelper;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others.CorpsSystem;
public class LeagueSelectPlayersPanel : NGUIBasePanel
{
	/// <summary>
	/// Declared dim alpha; SetMatchButtonState writes the literal 0.4f directly.
	/// </summary>
	private const float disableAlpha = 0.4f;

	private Transform mPlayers5Root;

	private Transform mPlayer3Root;

	private Transform mProcessesRoot;

	private GameObject mScheduleObj;

	private UITexture mLogoTex;

	/// <summary>
	/// Points at either mPlayer3Root or mPlayers5Root, as chosen by SetPlayerCount. DelayInit
	/// collects the slot items under it.
	/// </summary>
	private Transform mPlayerRoot;

	private bool mIsOnce;

	/// <summary>
	/// Becomes true only at the end of DelayInit. InitShow clears it when a new match needs a
	/// different slot root, so the slot and stage items are collected again.
	/// </summary>
	private bool mIsInit;

	/// <summary>
	/// Set once ShowListInfo has bound data to the dynamic scroll view. From then on LateUpdate
	/// loads items every frame.
	/// </summary>
	private bool mIsLateUpdate;

	private GameObject mPlayersListRoot;

	private UIWidget mMatchBtnWgt;

	private UILabel mScheduleTitleLabel;

	private UILabel mScheduleRemainTimeLabel;

	private UILabel mRankLabel;

	private UILabel mScoreLabel;

	private LeagueMatchPlayerItem[] mMatchPlayerItems;

	private LeagueMatchProcessItem[] mMatchProcessItems;

	/// <summary>
	/// Reused for every rebuild: ShowPlayersList clears it and refills it, so the scroll view
	/// always receives the same list instance.
	/// </summary>
	private List<CorpsMemberInfo> mCouldMatchMemberList = new List<CorpsMemberInfo>();

	private LeaguePanel mLeaguePanel;

	private UIScrollView mScrollView;

	private UIGrid mGrid;

	private LeagueMatchInfo mMatchInfo;

	private DateTime mStartMatchDateTime;

	private DynamicScrollView<CorpsMemberInfo> mDynamicSV;

	/// <summary>
	/// Static, so every instance shares it. Every lookup, request and event filter in this class
	/// uses it as the current match.
	/// </summary>
	public static int matchID
	{
		get;
		private set;
	}

	/// <summary>
	/// Copies the serialized references from the sibling XData component, including its enabled
	/// flag, before base.Awake runs, so that later setup finds them already assigned.
	/// </summary>
	protected override void Awake()
	{
		XDataLeagueSelectPlayersPanel xData = base.GetComponent<XDataLeagueSelectPlayersPanel>();
		if (xData != null)
		{
			base.enabled = xData.enabled;
			this.mPlayers5Root = xData.players5Root;
			this.mPlayer3Root = xData.player3Root;
			this.mProcessesRoot = xData.processesRoot;
			this.mScheduleObj = xData.schedule;
			this.mLogoTex = xData.logo;
		}
		base.Awake();
	}

	public void Show(int matchId)
	{
		base.Show();
		// Registers this instance for the back key so that Update can treat Escape as Return; Hide
		// undoes the registration.
		ThirdPtfMgr.Instance.SetCheckKeyBack(base.GetInstanceID(), base.gameObject.name);
		this.InitShow(matchId);
	}

	public override bool Hide()
	{
		// Stops the countdown timer and leaves or disbands an unstarted team before the panel
		// closes.
		this.ResetHide();
		ThirdPtfMgr.Instance.ResetKeyCheck(base.GetInstanceID(), base.gameObject.name);
		return base.Hide();
	}

	private void LateUpdate()
	{
		// Stays off until list data exists, so the scroll view is not asked to load before
		// InitData has been bound.
		if (this.mIsLateUpdate)
		{
			if (this.mDynamicSV != null)
			{
				this.mDynamicSV.DynamicLoad();
			}
		}
	}

	protected override void OnDestroy()
	{
		this.RemoveListener();
		base.OnDestroy();
	}

	/// <summary>
	/// Gives the same team clean-up as Hide when the game exits while this panel is alive.
	/// </summary>
	private void OnApplicationQuit()
	{
		this.CancelTeam();
	}

	/// <summary>
	/// Finds components first, then subscribes, then builds the scroll view. InitData depends on
	/// mScrollView, which InitComponent assigns.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		this.InitComponent();
		this.InitListener();
		this.InitData();
	}

	private void InitComponent()
	{
		// Each lookup is optional. A missing child only leaves its field null, and the later null
		// checks skip that part of the UI.
		Transform child = transform.Find("Left/StaffList");
		if (child)
		{
			this.mScrollView = child.GetComponent<UIScrollView>();
		}
		child = transform.Find("TopRight/Button_Return");
		if (child)
		{
			UIEventListener.Get(child.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickReturn);
		}
		child = transform.Find("Bottom/Button");
		if (child)
		{
			this.mMatchBtnWgt = child.GetComponent<UIWidget>();
			UIEventListener.Get(child.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickMatch);
		}
		child = transform.Find("Left/StaffList/StaffRoot");
		if (child)
		{
			this.mGrid = child.GetComponent<UIGrid>();
		}
		if (this.mScheduleObj != null)
		{
			child = this.mScheduleObj.transform.Find("Title");
			if (child)
			{
				this.mScheduleTitleLabel = child.GetComponent<UILabel>();
			}
		}
		child = transform.Find("Bottom/RemainTime");
		if (child)
		{
			this.mScheduleRemainTimeLabel = child.GetComponent<UILabel>();
		}
		child = transform.Find("Top/Rank/Rank_Num");
		if (child)
		{
			this.mRankLabel = child.GetComponent<UILabel>();
		}
		child = transform.Find("Top/Score/Num");
		if (child)
		{
			this.mScoreLabel = child.GetComponent<UILabel>();
		}
		child = transform.Find("Top/Halp");
		if (child)
		{
			UIEventListener.Get(child.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickHelp);
		}
	}

	private void InitListener()
	{
		// Each subscription added here has a matching removal in RemoveListener, which OnDestroy
		// calls.
		TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_NOTIFY_MATCH_INFO_CHANGED, new Action<object>(this.OnNotifyMatchInfoChanged));
		TSingleton<CorpsSystem>.GetInstance().AddCorpsMemberInfoChangedListener(new UnityAction<CorpsMemberInfo>(this.OnNotifyMemberInfoChanged));
		TSingleton<LeagueSystem>.GetInstance().matchMgr.onMatchPlayersChanged += new UnityAction<int, byte>(this.OnNotifyMatchPlayerChanged);
		TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_NOTIFY_DEALMATCH_INVITE_RESULT, new Action<object>(this.OnNotifyDealInviteLeagueMatchResult));
		TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.corpsRankAction += new UnityAction<int, int>(this.OnNotifyMyLeagueRank);
	}

	private void RemoveListener()
	{
		TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_NOTIFY_MATCH_INFO_CHANGED, new Action<object>(this.OnNotifyMatchInfoChanged));
		TSingleton<CorpsSystem>.GetInstance().RemoveCorpsMemberInfoChangedListener(new UnityAction<CorpsMemberInfo>(this.OnNotifyMemberInfoChanged));
		TSingleton<LeagueSystem>.GetInstance().matchMgr.onMatchPlayersChanged -= new UnityAction<int, byte>(this.OnNotifyMatchPlayerChanged);
		TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_EVENT_NOTIFY_DEALMATCH_INVITE_RESULT, new Action<object>(this.OnNotifyDealInviteLeagueMatchResult));
		TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.corpsRankAction -= new UnityAction<int, int>(this.OnNotifyMyLeagueRank);
	}

	private void Update()
	{
		// Runs only while the platform key-back check is registered for this instance, as Show
		// does and Hide reverses.
		if (ThirdPtfMgr.Instance.IsSupportKeyBack(base.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
		{
			this.OnClickReturn(null);
		}
	}

	private void InitData()
	{
		// The item prefab is loaded once per panel. When it or the scroll view is missing,
		// mDynamicSV still exists but is never initialized with a prefab.
		GameObject itemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["LeagueCorpsPlayerItem"], typeof(GameObject));
		this.mDynamicSV = new DynamicScrollView<CorpsMemberInfo>();
		if (this.mScrollView != null && itemPrefab != null)
		{
			this.mDynamicSV.Init(itemPrefab, this.mScrollView, null);
		}
	}

	/// <summary>
	/// Runs one frame late so the slot and stage children under the chosen root exist before they
	/// are collected; mIsInit is set true only here, so later shows with the same slot root skip
	/// this path and refresh directly.
	/// </summary>
	private IEnumerator DelayInit()
	{
		yield return new WaitForEndOfFrame();
		if (this.mPlayerRoot != null)
		{
			int childCount = this.mPlayerRoot.childCount;
			this.mMatchPlayerItems = new LeagueMatchPlayerItem[childCount];
			for (int i = 0; i < childCount; i++)
			{
				this.mMatchPlayerItems[i] = this.mPlayerRoot.GetChild(i).GetComponent<LeagueMatchPlayerItem>();
			}
		}
		if (this.mProcessesRoot != null)
		{
			int childCount = this.mProcessesRoot.childCount;
			this.mMatchProcessItems = new LeagueMatchProcessItem[childCount];
			for (int i = 0; i < childCount; i++)
			{
				this.mMatchProcessItems[i] = this.mProcessesRoot.GetChild(i).GetComponent<LeagueMatchProcessItem>();
			}
		}
		this.mIsInit = true;
		this.ShowMatchPlayersInfo();
		this.ShowMatchStateInfo();
		this.UpdateMatchTime();
		yield break;
	}

	private void InitShow(int matchId)
	{
		// The static id must be set first, because the requests below and every later handler read
		// it.
		LeagueSelectPlayersPanel.matchID = matchId;
		// These calls start requests; the data that follows from them comes back through the
		// listeners registered in InitListener. The panel meanwhile draws from whatever the
		// manager has cached.
		TSingleton<LeagueSystem>.GetInstance().matchMgr.RequesCorpsMatchInfo(matchId);
		TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.RequestCorpsRankInfo(LeagueSelectPlayersPanel.matchID, TSingleton<CorpsSystem>.GetInstance().myCorpsID);
		TSingleton<LeagueSystem>.GetInstance().matchMgr.RequestMatchPlayers(matchId);
		this.mMatchInfo = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(matchId);
		if (this.mMatchInfo != null)
		{
			this.mStartMatchDateTime = this.mMatchInfo.matchStartTime;
		}
		// If the new match uses the other slot root (three versus five players), the collected
		// slot items are out of date. Clearing mIsInit sends this show through DelayInit again.
		if (this.mIsInit)
		{
			Transform oldPlayerRoot = this.mPlayerRoot;
			this.SetPlayerCount(matchId);
			if (oldPlayerRoot != this.mPlayerRoot)
			{
				this.mIsInit = false;
			}
		}
		if (!this.mIsInit)
		{
			if (this.mLeaguePanel == null)
			{
				this.mLeaguePanel = NGUITools.FindInParents<LeaguePanel>(base.gameObject);
			}
			this.SetPlayerCount(matchId);
			// The coroutine cannot start on an inactive object. An inactive panel therefore stays
			// uninitialized until a later InitShow.
			if (base.gameObject.activeSelf)
			{
				base.StartCoroutine("DelayInit");
			}
		}
		else
		{
			// Already initialized with the right root, so the cached items are refreshed at once
			// instead of one frame later.
			this.ShowMatchPlayersInfo();
			this.ShowMatchStateInfo();
			this.UpdateMatchTime();
		}
		this.SetLogo(matchId);
		this.ShowPlayersList();
		this.SetMatchButtonState();
		// Repeats every second, starting after one second. ResetHide cancels it by name.
		base.InvokeRepeating("UpdateMatchTime", 1f, 1f);
		this.SetCombatMode();
		this.OnNotifyMyLeagueRank(LeagueSelectPlayersPanel.matchID, TSingleton<CorpsSystem>.GetInstance().myCorpsID);
	}

	private void SetPlayerCount(int matchId)
	{
		// Match ids other than 50 to 54 keep the three-slot root without changing which root is
		// active.
		this.mPlayerRoot = this.mPlayer3Root;
		switch (matchId)
		{
		case 50:
		case 51:
		case 52:
			UITools.SetActive(this.mPlayer3Root, true);
			UITools.SetActive(this.mPlayers5Root, false);
			this.mPlayerRoot = this.mPlayer3Root;
			break;
		case 53:
		case 54:
			UITools.SetActive(this.mPlayer3Root, false);
			UITools.SetActive(this.mPlayers5Root, true);
			this.mPlayerRoot = this.mPlayers5Root;
			break;
		}
	}

	private void ResetHide()
	{
		base.CancelInvoke("UpdateMatchTime");
		this.CancelTeam();
	}

	private void SetLogo(int matchId)
	{
		// The logo is fetched only when the texture widget exists, the server reports IsChina, and
		// match info is loaded. The callback reads the downloaded texture by the same key at 100
		// by 100.
		if (this.mLogoTex && TSingleton<ServerInfoManager>.GetInstance().IsChina && this.mMatchInfo != null)
		{
			TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.HDT_CUST_PANEL, -1, "LeagueMatch_" + matchId, delegate(object obj)
			{
				this.mLogoTex.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.HDT_CUST_PANEL, -1, "LeagueMatch_" + matchId, 100, 100);
			}, this.mMatchInfo.logoUrl);
		}
	}

	/// <summary>
	/// Does nothing if my corps info is not yet loaded, so the previous list stays on screen.
	/// </summary>
	private void ShowPlayersList()
	{
		CorpsInfo myCorpsInfo = TSingleton<CorpsSystem>.GetInstance().myCorpsInfo;
		if (myCorpsInfo != null)
		{
			IList<CorpsMemberInfo> memberIList = myCorpsInfo.memberIList;
			this.mCouldMatchMemberList.Clear();
			int i = 0;
			int count = memberIList.Count;
			while (i < count)
			{
				// A member is listed only if it is non-null, in the Active state, and holds a
				// ticket for the current match.
				if (memberIList[i] != null && memberIList[i].state == CorpsDefine.MemberState.Active)
				{
					if (memberIList[i].HasTicket(LeagueSelectPlayersPanel.matchID))
					{
						this.mCouldMatchMemberList.Add(memberIList[i]);
					}
				}
				i++;
			}
			this.ShowListInfo(this.mCouldMatchMemberList);
			this.Reposition();
			this.ResetPosition();
		}
	}

	/// <summary>
	/// A null list is logged and ignored; the caller in this class always passes
	/// mCouldMatchMemberList.
	/// </summary>
	private void ShowListInfo(List<CorpsMemberInfo> list)
	{
		if (list == null)
		{
			Debug.LogError("The member list is null!");
			return;
		}
		if (this.mDynamicSV != null)
		{
			this.mDynamicSV.InitData(list, new DynamicScrollView<CorpsMemberInfo>.InitDelegateHandler(this.OnInitItem));
			this.mIsLateUpdate = true;
		}
	}

	private void OnInitItem(DynamicScrollItem item, CorpsMemberInfo info)
	{
		if (item != null)
		{
			if (info != null)
			{
				// Names items by their data index padded to four digits, for example index 7
				// becomes "0007". Names therefore sort as strings in index order up to 9999.
				item.name = item.dataIndex.ToString("D4");
				LeagueCorpsPlayerItem playerItem = item.GetComponent<LeagueCorpsPlayerItem>();
				if (playerItem != null)
				{
					// The second argument tells the item whether this member is already on the
					// match team.
					playerItem.ShowItemInfo(info, this.IsJoinedMatchTeam(info.charID));
				}
				this.Reposition();
			}
		}
	}

	/// <summary>
	/// Fills slots in order from the server's player array. Slots beyond the array's length are not
	/// touched, and a null array leaves every slot as it was.
	/// </summary>
	private void ShowMatchPlayersInfo()
	{
		if (this.mMatchPlayerItems != null)
		{
			int[] matchPlayersByMatchID = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchPlayersByMatchID(LeagueSelectPlayersPanel.matchID);
			int i = 0;
			int count = this.mMatchPlayerItems.Length;
			while (i < count)
			{
				if (matchPlayersByMatchID != null && i < matchPlayersByMatchID.Length)
				{
					int charID = matchPlayersByMatchID[i];
					this.mMatchPlayerItems[i].ShowPlayerInfo(charID);
				}
				i++;
			}
		}
	}

	/// <summary>
	/// Sends the panel back to the games view when the team has no leader (id 0) or the leader is
	/// not among the players. A null player array changes nothing.
	/// </summary>
	private void CheckTeamValid(int[] players)
	{
		int leaderId = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchLeaderID(LeagueSelectPlayersPanel.matchID);
		if (players != null)
		{
			if (leaderId == 0 || !Array.Exists<int>(players, (int charId) => charId == leaderId))
			{
				if (this.mLeaguePanel != null)
				{
					this.mLeaguePanel.ChangeStateByPanelType(LeagueUIDefine.LeaguePanelType.Games);
				}
			}
		}
	}

	/// <summary>
	/// Needs both match info and the stage items collected by DelayInit. It shows the schedule that
	/// contains the current server time and hides the schedule object when there is none.
	/// </summary>
	private void ShowMatchStateInfo()
	{
		if (this.mMatchInfo != null)
		{
			if (this.mMatchProcessItems != null)
			{
				LeagueMatchScheduleInfo scheduleInfoByDataTime = this.mMatchInfo.GetScheduleInfoByDataTime(ServerTime.CurServerTime);
				if (scheduleInfoByDataTime != null)
				{
					if (this.mScheduleObj != null)
					{
						this.mScheduleObj.SetActive(true);
					}
					if (this.mScheduleTitleLabel != null)
					{
						this.mScheduleTitleLabel.text = scheduleInfoByDataTime.title;
					}
					int i = 0;
					int count = this.mMatchProcessItems.Length;
					while (i < count)
					{
						// Stage items beyond the schedule's process count keep their previous
						// content.
						if (i < scheduleInfoByDataTime.processList.Count)
						{
							this.mMatchProcessItems[i].ShowItemInfo(scheduleInfoByDataTime.processList[i]);
						}
						i++;
					}
				}
				else if (this.mScheduleObj != null)
				{
					this.mScheduleObj.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Marks each stage by comparing server time with its start and end. The comparisons are
	/// strict, so at the exact start or end instant none of the three branches matches and the item
	/// keeps its old state.
	/// </summary>
	private void SetMatchState()
	{
		if (this.mMatchInfo != null)
		{
			if (this.mMatchProcessItems != null)
			{
				LeagueMatchScheduleInfo scheduleInfoByDataTime = this.mMatchInfo.GetScheduleInfoByDataTime(ServerTime.CurServerTime);
				if (scheduleInfoByDataTime != null)
				{
					IList<LeagueMatchProcessInfo> processList = scheduleInfoByDataTime.processList;
					if (processList != null)
					{
						int i = 0;
						int count = processList.Count;
						while (i < count)
						{
							int orderID = processList[i].orderID;
							// Stages are matched to items by orderID, not by position. A stage
							// with no matching item is skipped.
							LeagueMatchProcessItem processItemByOrderID = this.GetProcessItemByOrderID(orderID);
							if (processItemByOrderID != null)
							{
								if (DateTime.Compare(ServerTime.CurServerTime, processList[i].startTime) > 0 && DateTime.Compare(ServerTime.CurServerTime, processList[i].endTime) < 0)
								{
									processItemByOrderID.UpdateState(LeagueMatchProcessItem.ItemState.Doing);
								}
								else if (DateTime.Compare(ServerTime.CurServerTime, processList[i].startTime) < 0)
								{
									processItemByOrderID.UpdateState(LeagueMatchProcessItem.ItemState.None);
								}
								else if (DateTime.Compare(ServerTime.CurServerTime, processList[i].endTime) > 0)
								{
									processItemByOrderID.UpdateState(LeagueMatchProcessItem.ItemState.Finished);
								}
							}
							i++;
						}
					}
				}
			}
		}
	}

	private void SetRemainTime()
	{
		if (this.mMatchInfo != null)
		{
			LeagueMatchScheduleInfo scheduleInfoByDataTime = this.mMatchInfo.GetScheduleInfoByDataTime(ServerTime.CurServerTime);
			if (scheduleInfoByDataTime != null)
			{
				// Strictly inside the schedule window, the fixed "in progress" text is shown
				// instead of a countdown.
				if (DateTime.Compare(ServerTime.CurServerTime, scheduleInfoByDataTime.startTime) > 0 && DateTime.Compare(ServerTime.CurServerTime, scheduleInfoByDataTime.endTime) < 0)
				{
					if (this.mScheduleRemainTimeLabel)
					{
						this.mScheduleRemainTimeLabel.text = LogicUIStringHelper.GetUIStringInfo(0x1057);
					}
				}
				else
				{
					// Builds the countdown from the time left until the schedule starts. Days,
					// hours and minutes are added only when above zero, while seconds are always
					// added. For example, 1 day 0 h 5 min 3 s gives prefix + 1 + day unit + 5 +
					// minute unit + 3 + second unit.
					TimeSpan timeSpan = scheduleInfoByDataTime.startTime - ServerTime.CurServerTime;
					string timeText = LogicUIStringHelper.GetUIStringInfo(0x1052);
					if (timeSpan.Days > 0)
					{
						timeText = timeText + timeSpan.Days + LogicUIStringHelper.GetUIStringInfo(0x11A);
					}
					if (timeSpan.Hours > 0)
					{
						timeText = timeText + timeSpan.Hours + LogicUIStringHelper.GetUIStringInfo(0x11B);
					}
					if (timeSpan.Minutes > 0)
					{
						timeText = timeText + timeSpan.Minutes + LogicUIStringHelper.GetUIStringInfo(0x11C);
					}
					timeText = timeText + timeSpan.Seconds + LogicUIStringHelper.GetUIStringInfo(0x11D);
					if (this.mScheduleRemainTimeLabel)
					{
						this.mScheduleRemainTimeLabel.text = timeText;
					}
				}
			}
		}
	}

	private void SetMatchButtonState()
	{
		int leaderId = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchLeaderID(LeagueSelectPlayersPanel.matchID);
		if (this.mMatchInfo != null && (leaderId == TSingleton<GameData>.GetInstance().charId || leaderId == 0))
		{
			if (this.mMatchBtnWgt)
			{
				this.mMatchBtnWgt.cachedGameObject.SetActive(true);
				if (this.mMatchInfo != null)
				{
					if (this.mMatchInfo.matchState != MatchState.UnStart)
					{
						this.mMatchBtnWgt.alpha = 0.4f;
					}
					else
					{
						this.mMatchBtnWgt.alpha = 1f;
					}
				}
			}
		}
		else if (this.mMatchBtnWgt)
		{
			this.mMatchBtnWgt.cachedGameObject.SetActive(false);
		}
	}

	private void UpdateMatchButtonState()
	{
	}

	/// <summary>
	/// Called right away by InitShow or DelayInit and then every second through InvokeRepeating.
	/// </summary>
	private void UpdateMatchTime()
	{
		this.SetRemainTime();
		this.SetMatchState();
	}

	/// <summary>
	/// Before a match starts, asks for confirmation when leaving would break a team. A leader whose
	/// team has any non-zero player slot is asked whether to disband. A non-leader who has joined
	/// is asked whether to leave. In every other case the panel returns to the games view at once.
	/// </summary>
	private void OnClickReturn(GameObject go)
	{
		LeagueMatchInfo matchInfoByMatchID = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(LeagueSelectPlayersPanel.matchID);
		if (matchInfoByMatchID != null)
		{
			if (matchInfoByMatchID.matchState == MatchState.UnStart)
			{
				if (TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchLeaderID(LeagueSelectPlayersPanel.matchID) == TSingleton<GameData>.GetInstance().charId)
				{
					if (matchInfoByMatchID.matchPlayers != null)
					{
						if (Array.Exists<int>(matchInfoByMatchID.matchPlayers, (int data) => data != 0))
						{
							// The dialog returns early; RequestDisbandTeam does the view change
							// only if the user confirms.
							PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(LogicUIStringHelper.GetUIStringInfo(0x105B), new BaseMessage.OnClickHandler(this.RequestDisbandTeam), null, MessageTipType.Long);
							return;
						}
					}
				}
				else if (this.IsJoinedMatchTeam(TSingleton<GameData>.GetInstance().charId))
				{
					PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(LogicUIStringHelper.GetUIStringInfo(0x105A), new BaseMessage.OnClickHandler(this.RequestLeaveTeam), null, MessageTipType.Long);
					return;
				}
			}
		}
		if (this.mLeaguePanel != null)
		{
			this.mLeaguePanel.ChangeStateByPanelType(LeagueUIDefine.LeaguePanelType.Games);
		}
	}

	private void RequestDisbandTeam()
	{
		this.DisbandMatchTeam(LeagueSelectPlayersPanel.matchID);
		if (this.mLeaguePanel != null)
		{
			this.mLeaguePanel.ChangeStateByPanelType(LeagueUIDefine.LeaguePanelType.Games);
		}
	}

	private void RequestLeaveTeam()
	{
		TSingleton<LeagueSystem>.GetInstance().matchMgr.DealInviteMatch(LeagueSelectPlayersPanel.matchID, false);
		if (this.mLeaguePanel != null)
		{
			this.mLeaguePanel.ChangeStateByPanelType(LeagueUIDefine.LeaguePanelType.Games);
		}
	}

	/// <summary>
	/// Same decision as OnClickReturn but with no dialog, for Hide and quit. A leader disbands, a
	/// joined member declines the invite, and nothing happens once the match has started.
	/// </summary>
	private void CancelTeam()
	{
		LeagueMatchInfo matchInfoByMatchID = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(LeagueSelectPlayersPanel.matchID);
		if (matchInfoByMatchID != null)
		{
			if (matchInfoByMatchID.matchState == MatchState.UnStart)
			{
				if (TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchLeaderID(LeagueSelectPlayersPanel.matchID) == TSingleton<GameData>.GetInstance().charId)
				{
					this.DisbandMatchTeam(LeagueSelectPlayersPanel.matchID);
				}
				else if (this.IsJoinedMatchTeam(TSingleton<GameData>.GetInstance().charId))
				{
					TSingleton<LeagueSystem>.GetInstance().matchMgr.DealInviteMatch(LeagueSelectPlayersPanel.matchID, false);
				}
			}
		}
	}

	private void OnClickMatch(GameObject go)
	{
		TSingleton<LeagueSystem>.GetInstance().matchMgr.RequestMatch(LeagueSelectPlayersPanel.matchID);
	}

	private void OnClickHelp(GameObject go)
	{
		PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(LogicUIStringHelper.GetUIStringInfo(0x1056), MessageTipType.Long);
	}

	/// <summary>
	/// Disbands by calling KickMatchPlayer on each slot whose charID equals the leader id. It needs
	/// slot items collected by DelayInit and loaded match info; without them it does nothing.
	/// </summary>
	private void DisbandMatchTeam(int matchId)
	{
		int leaderId = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchLeaderID(LeagueSelectPlayersPanel.matchID);
		if (this.mMatchPlayerItems != null)
		{
			if (this.mMatchInfo != null)
			{
				int i = 0;
				int count = this.mMatchPlayerItems.Length;
				while (i < count)
				{
					if (this.mMatchPlayerItems[i].charID == leaderId)
					{
						this.mMatchPlayerItems[i].KickMatchPlayer();
					}
					i++;
				}
			}
		}
	}

	/// <summary>
	/// The event argument must be a boxed int match id, otherwise the cast throws. Events for other
	/// matches are ignored, and so is every event while the panel is inactive.
	/// </summary>
	private void OnNotifyMatchInfoChanged(object param)
	{
		if (base.gameObject.activeSelf)
		{
			int changedMatchId = (int)param;
			if (changedMatchId == LeagueSelectPlayersPanel.matchID)
			{
				// Fills in match info that was missing at show time, for example when the request
				// reply comes after InitShow.
				if (this.mMatchInfo == null)
				{
					this.mMatchInfo = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchInfoByMatchID(changedMatchId);
				}
				this.ShowMatchPlayersInfo();
				this.ShowMatchStateInfo();
				this.SetMatchButtonState();
			}
		}
	}

	public void OnNotifyMemberListChanged(int corpsId)
	{
		if (TSingleton<CorpsSystem>.GetInstance().myCorpsID == corpsId)
		{
			this.ShowPlayersList();
		}
	}

	private void OnNotifyMemberInfoChanged(CorpsMemberInfo member)
	{
		if (base.gameObject.activeSelf)
		{
			this.ShowPlayersList();
		}
	}

	/// <summary>
	/// Every change rebuilds the member list and the slots. Only type 0 also checks whether the
	/// team still has its leader and may leave the panel.
	/// </summary>
	private void OnNotifyMatchPlayerChanged(int matchId, byte type)
	{
		if (base.gameObject.activeSelf)
		{
			this.ShowPlayersList();
			this.ShowMatchPlayersInfo();
			if (type == 0)
			{
				int[] matchPlayersByMatchID = TSingleton<LeagueSystem>.GetInstance().matchMgr.GetMatchPlayersByMatchID(LeagueSelectPlayersPanel.matchID);
				this.CheckTeamValid(matchPlayersByMatchID);
			}
		}
	}

	private void OnNotifyDealInviteLeagueMatchResult(object param)
	{
		// When an accepted or refused invite concerns another match, the panel switches to that
		// match by calling Show again. An invite for the current match changes nothing here.
		if (base.IsShow)
		{
			MatchInviteParam matchInviteParam = (MatchInviteParam)param;
			int matchID = matchInviteParam.matchID;
			bool isAgreeOrRefuse = matchInviteParam.isAgreeOrRefuse;
			if (matchID != LeagueSelectPlayersPanel.matchID)
			{
				TSingleton<LeagueSystem>.GetInstance().matchMgr.currentMatchID = matchID;
				this.Show(matchID);
			}
		}
	}

	/// <summary>
	/// Filters by match id only; the corps id argument is not read. The rank and score labels are
	/// filled from my cached rank info for this match.
	/// </summary>
	private void OnNotifyMyLeagueRank(int macthId, int corpsId)
	{
		if (macthId == LeagueSelectPlayersPanel.matchID)
		{
			LeagueRankInfo myLeagueRankInfo = TSingleton<LeagueSystem>.GetInstance().leagueRankMgr.GetMyLeagueRankInfo(macthId);
			if (myLeagueRankInfo != null)
			{
				if (myLeagueRankInfo.matchId == LeagueSelectPlayersPanel.matchID)
				{
					if (this.mRankLabel)
					{
						this.mRankLabel.text = myLeagueRankInfo.rank.ToString();
					}
					if (this.mScoreLabel)
					{
						this.mScoreLabel.text = myLeagueRankInfo.integral.ToString();
					}
				}
			}
		}
	}

	/// <summary>
	/// Ids 50 to 52 set three-player mode and ids 53 to 54 set five-player mode; any other id keeps
	/// the previous mode.
	/// </summary>
	private void SetCombatMode()
	{
		switch (LeagueSelectPlayersPanel.matchID)
		{
		case 50:
		case 51:
		case 52:
			TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.Three;
			break;
		case 53:
		case 54:
			TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.Five;
			break;
		}
		// The call below always overwrites these starting values, because C# requires an out
		// parameter to be assigned.
		CombatMapMode combatMapMode = CombatMapMode.CROSS_FIVE;
		CombatTeamMode combatTeamMode = CombatTeamMode.TEAM_HUMAN_VS_HUMAN;
		TSingleton<CombatDataRemoteManager>.GetInstance().GetMapModeAndTeamMode((RemoteCombatMode)LeagueSelectPlayersPanel.matchID, out combatMapMode, out combatTeamMode);
		TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = combatMapMode;
		TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = combatTeamMode;
	}

	private bool IsJoinedMatchTeam(int charId)
	{
		return TSingleton<LeagueSystem>.GetInstance().matchMgr.IsJoinedMatchTeam(LeagueSelectPlayersPanel.matchID, charId);
	}

	/// <summary>
	/// Linear search that returns the first item with the given orderID, or null when none matches
	/// or the items have not been collected yet.
	/// </summary>
	private LeagueMatchProcessItem GetProcessItemByOrderID(int orderId)
	{
		if (this.mMatchProcessItems != null)
		{
			int i = 0;
			int count = this.mMatchProcessItems.Length;
			while (i < count)
			{
				if (this.mMatchProcessItems[i].orderID == orderId)
				{
					return this.mMatchProcessItems[i];
				}
				i++;
			}
		}
		return null;
	}

	private void Reposition()
	{
		if (this.mGrid)
		{
			this.mGrid.Reposition();
		}
	}

	private void ResetPosition()
	{
		if (this.mScrollView != null)
		{
			this.mScrollView.ResetPosition();
		}
	}
}
