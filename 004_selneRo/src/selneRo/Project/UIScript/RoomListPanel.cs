/*
 * Room browser page with two tabs, normal rooms and friend rooms, fed by the two room lists in
 * RoomSystem. Initialize finds the scroll grid and the menu tabs, wires the buttons and subscribes
 * to both list updates, and OnDestroy unsubscribes. Entering a tab redraws it from the cached list
 * and sets RoomSystem's refresh type. It asks the server for a fresh list only the first time that
 * tab is entered after each Show. A list update is drawn only if its tab is the current page, so a
 * friend-list update never overwrites the normal tab.
 */
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class RoomListPanel : SubPagePanel
	{
		private Transform mItemRoot;

		private DragPanelManager mDragPanel;

		/// <summary>
		/// Both flags are reset to true in Show, so each opening of the panel triggers one server
		/// refresh per tab.
		/// </summary>
		private bool mFirstRefreshNormalRoomList = true;

		private bool mFirstRefreshFriendRoomList = true;

		protected override void Awake()
		{
			XDataRoomListPanel xData = base.GetComponent<XDataRoomListPanel>();
			if (null != xData)
			{
				this.enabled = xData.enabled;
			}
			base.Awake();
		}

		protected override void Initialize()
		{
			base.Initialize();
			this.InitComponent();
			this.InitButtonEvent();
			this.InitListeners();
		}

		private void InitComponent()
		{

			this.mItemRoot = base._cachedTransform.Find("Animation/ScrollView/ScrollView/Grid");
			this.mDragPanel = new DragPanelManager(this.mItemRoot);
			List<UIItemHighLight> list = new List<UIItemHighLight>();
			Transform menuRoot = base._cachedTransform.Find("Menu/Animation");
			// Collects the tab highlights in the child order of the menu node; a tab without a
			// UIItemHighLight adds null to the list.
			IEnumerator enumerator = menuRoot.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Transform tab = (Transform)enumerator.Current;
					UIItemHighLight highlight = tab.GetComponent<UIItemHighLight>();
					list.Add(highlight);
				}
			}
			finally
			{
				IDisposable disposable;
				// Disposes the enumerator when it supports IDisposable, as a foreach would.
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			base.InitHighlights(list);
		}

		private void InitButtonEvent()
		{
			UIEventListener.Get(base._cachedTransform.Find("TopRight/Button_Return").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickReturn);
			Transform menuRoot = base._cachedTransform.Find("Menu/Animation");
			IEnumerator enumerator = menuRoot.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Transform tab = (Transform)enumerator.Current;
					// Every menu child shares one handler, which takes the page number from the
					// child's name.
					UIEventListener.Get(tab.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickItemType);
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			UIEventListener.Get(base._cachedTransform.Find("Animation/Button/CreateWarButton").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickCreateRoom);
		}

		private void InitListeners()
		{
			// These subscriptions last until OnDestroy, not just while the panel is shown, so
			// updates also arrive while it is hidden and are filtered by the current page.
			TSingleton<RoomSystem>.GetInstance().NormalRoomList.AddListener(new UnityAction(this._OnNormalRoomListUpdate));
			TSingleton<RoomSystem>.GetInstance().FriendRoomList.AddListener(new UnityAction(this._OnFriendRoomListUpdate));
		}

		private void RemoveListeners()
		{
			TSingleton<RoomSystem>.GetInstance().NormalRoomList.RemoveListener(new UnityAction(this._OnNormalRoomListUpdate));
			TSingleton<RoomSystem>.GetInstance().FriendRoomList.RemoveListener(new UnityAction(this._OnFriendRoomListUpdate));
		}

		protected override void OnDestroy()
		{
			this.RemoveListeners();
			base.OnDestroy();
		}

		public override void Show()
		{
			// Registers this panel for back-key checks; Hide resets the registration, and Update
			// asks ThirdPtfMgr before reacting to Escape.
			ThirdPtfMgr.Instance.SetCheckKeyBack(base.GetInstanceID(), base.gameObject.name);

			// Reactivates every existing list item before the page is rebuilt.
			for (int i = 0; i < this.mItemRoot.childCount; i++)
			{
				this.mItemRoot.GetChild(i).gameObject.SetActive(true);
			}
			base.Show();

			this.mFirstRefreshNormalRoomList = true;
			this.mFirstRefreshFriendRoomList = true;
			// Entering the normal tab here makes it the default on every Show.
			this.ChangeToPage(RoomListPage.NormalRoomPage);
		}

		public override bool Hide()
		{
			ThirdPtfMgr.Instance.ResetKeyCheck(base.GetInstanceID(), base.gameObject.name);

			// Switching to None leaves no tab current, so both handlers ignore list updates that
			// arrive while the panel is hidden.
			this.ChangeToPage(RoomListPage.None);
			return base.Hide();
		}

		private void Update()
		{
			if (ThirdPtfMgr.Instance.IsSupportKeyBack(base.GetInstanceID()))
			{
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					OnClickReturn(null);
				}
			}
		}

		protected override void OnEnterPage(int pageIndex)
		{
			// The page index is cast to RoomListPage; any index other than the two room pages does
			// nothing here.
			RoomListPage roomListPage = (RoomListPage)pageIndex;
			if (roomListPage != RoomListPage.NormalRoomPage)
			{
				if (roomListPage == RoomListPage.FriendRoomPage)
				{
					// Draws the cached list first, so the tab is filled while the refresh request
					// is outstanding.
					this.UpdateRoomList(RoomListPage.FriendRoomPage);
					TSingleton<RoomSystem>.GetInstance().RefreshRoomType = RoomDataDefine.SearchRoomType.SRT_FRIEND;
					if (this.mFirstRefreshFriendRoomList)
					{
						TSingleton<RoomSystem>.GetInstance().RequestRefreshRoomList();
						this.mFirstRefreshFriendRoomList = false;
					}
				}
			}
			else
			{
				this.UpdateRoomList(RoomListPage.NormalRoomPage);
				TSingleton<RoomSystem>.GetInstance().RefreshRoomType = RoomDataDefine.SearchRoomType.SRT_NORMAL;
				if (this.mFirstRefreshNormalRoomList)
				{
					TSingleton<RoomSystem>.GetInstance().RequestRefreshRoomList();
					this.mFirstRefreshNormalRoomList = false;
				}
			}
		}

		private void _OnNormalRoomListUpdate()
		{
			// Ignores the update unless the normal tab is current.
			RoomListPage roomListPage = (RoomListPage)base.CurPageIndex;
			if (roomListPage != RoomListPage.NormalRoomPage)
			{
				return;
			}
			this.UpdateRoomList(RoomListPage.NormalRoomPage);
		}

		private void _OnFriendRoomListUpdate()
		{
			RoomListPage roomListPage = (RoomListPage)base.CurPageIndex;
			if (roomListPage != RoomListPage.FriendRoomPage)
			{
				return;
			}
			this.UpdateRoomList(RoomListPage.FriendRoomPage);
		}

		private void UpdateRoomList(RoomListPage pageType)
		{
			List<RoomInfo> list = null;
			if (pageType == RoomListPage.NormalRoomPage)
			{
				list = TSingleton<RoomSystem>.GetInstance().NormalRoomList.RoomList;
			}
			else if (pageType == RoomListPage.FriendRoomPage)
			{
				list = TSingleton<RoomSystem>.GetInstance().FriendRoomList.RoomList;
			}
			else
			{
				// Any other page gets an empty list.
				list = new List<RoomInfo>();
			}

			mDragPanel.UpdateItems("RoomItem", list);
			// Every redraw also resets the scroll position.
			mDragPanel.ResetPanelPosition();

		}

		private void OnClickReturn(GameObject go)
		{
			// Both the back button and Escape leave for the hall state rather than just hiding the
			// panel.
			TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Hall);
		}

		private void OnClickItemType(GameObject go)
		{
			int pageNumber = 0;
			// Tab objects are named by their page number, e.g. a child named "2" selects page
			// index 2; a non-numeric name is ignored.
			if (!int.TryParse(go.name, out pageNumber))
			{
				return;
			}
			RoomListPage roomListPage = (RoomListPage)pageNumber;
			if (roomListPage == RoomListPage.NormalRoomPage || roomListPage == RoomListPage.FriendRoomPage)
			{
				this.ChangeToPage(roomListPage);
			}
			else
			{
				// A number that is neither room page shows a message box instead of switching.
				PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(30), MessageTipType.Default);
			}
		}

		private void OnClickCreateRoom(GameObject go)
		{
			TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.CreateRoom);
		}
	}
}
