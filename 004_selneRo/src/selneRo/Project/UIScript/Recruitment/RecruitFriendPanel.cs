/*
 * Lists recruit friends from the employer-friend manager in a recycling scroll view. Show sends
 * two list requests to the manager. The manager's add and show events, subscribed in Initialize
 * and removed in OnDestroy, call initFriendList. That method shows a placeholder when the list is
 * empty and otherwise hands the list to DynamicScrollView. Each row is a RecruitInfoItem filled
 * through OnInitItem, and once data is set, LateUpdate calls DynamicLoad every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Employer;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

namespace selneRo.Project.UIScript.Recruitment
{
	public class RecruitFriendPanel : NGUIBasePanel
	{
		private GameObject m_before;

		private GameObject m_RecruitFriendRoot;

		private UIGrid m_grid;

		private GameObject m_recruitInfoItem;

		private List<GameObject> m_recruitInfoItems = new List<GameObject>();

		private DynamicScrollView<EmployerFriendData> mDynamicSV;

		private UIScrollView mScrollView;

		/// <summary>
		/// Stays false until a non-null list arrives, so DynamicLoad is not called before the
		/// scroll view has data.
		/// </summary>
		private bool mIsLateUpdate;

		public override void Show()
		{
			base.Show();
			init();
		}

		protected override void Awake()
		{
			m_before = base.transform.Find("Before").gameObject;
			m_grid = base.transform.Find("List/PlayerListLine/PlayerList/Root").GetComponent<UIGrid>();
			mScrollView = base.transform.Find("List/PlayerListLine/PlayerList").GetComponent<UIScrollView>();
			m_RecruitFriendRoot = base.transform.Find("List").gameObject;
			// The row prefab is loaded once and given to DynamicScrollView together with the
			// scroll view and grid that hold the rows.
			m_recruitInfoItem = FS.LoadUI(UIPrefabManager.UIDefine["RecruitInfoItem"]);
			mDynamicSV = new DynamicScrollView<EmployerFriendData>();
			mDynamicSV.Init(m_recruitInfoItem, mScrollView, m_grid.gameObject);
		}

		protected override void Initialize()
		{
			addEventListener();
			base.Initialize();
		}

		private void LateUpdate()
		{
			if (mIsLateUpdate && mDynamicSV != null)
			{
				mDynamicSV.DynamicLoad();
			}
		}

		private void init()
		{
			reqRecruitFriendList();
		}

		private void ShowListInfo(List<EmployerFriendData> list)
		{
			if (list == null)
			{
				// A null list leaves the view and the LateUpdate flag unchanged.
				Debug.LogError("The list is null!");
				return;
			}
			if (mDynamicSV != null)
			{
				mDynamicSV.InitData(list, OnInitItem);
			}
			mIsLateUpdate = true;
		}

		private void UpdateListInfo(List<EmployerFriendData> list)
		{
			if (list == null)
			{
				Debug.LogError("The list is null!");
				return;
			}
			if (mDynamicSV != null)
			{
				mDynamicSV.UpdateDataList(list, false);
			}
			mIsLateUpdate = true;
		}

		private void OnInitItem(DynamicScrollItem item, EmployerFriendData data)
		{
			if (!(item == null) && data != null)
			{
				// Rows are named by data index padded to four digits; for example, index 7 becomes
				// "0007".
				item.name = item.dataIndex.ToString("D4");
				RecruitInfoItem infoItem = item.GetComponent<RecruitInfoItem>();
				if (infoItem != null)
				{
					infoItem.InIt(data);
				}
			}
		}

		private void addEventListener()
		{
			// Both events rebuild the whole list through initFriendList, which calls InitData
			// rather than UpdateDataList.
			TSingleton<EmployerFriendMgr>.GetInstance().AddListenerAddEmployerFriendAct(initFriendList);
			TSingleton<EmployerFriendMgr>.GetInstance().AddListenerShowEmployerFriendAct(initFriendList);
		}

		private void upDateFriendList()
		{
			// Uses the same empty check as initFriendList, but sends the list through
			// UpdateListInfo instead of ShowListInfo.
			if (TSingleton<EmployerFriendMgr>.GetInstance().GetEmployerFriendDataList.Count == 0)
			{
				m_before.SetActive(true);
				m_RecruitFriendRoot.SetActive(false);
				return;
			}
			m_before.SetActive(false);
			m_RecruitFriendRoot.SetActive(true);
			UpdateListInfo(TSingleton<EmployerFriendMgr>.GetInstance().GetEmployerFriendDataList);
			ResetPosition();
		}

		private void initFriendList()
		{
			if (TSingleton<EmployerFriendMgr>.GetInstance().GetEmployerFriendDataList.Count == 0)
			{
				m_before.SetActive(true);
				m_RecruitFriendRoot.SetActive(false);
				return;
			}
			m_before.SetActive(false);
			m_RecruitFriendRoot.SetActive(true);
			ShowListInfo(TSingleton<EmployerFriendMgr>.GetInstance().GetEmployerFriendDataList);
			ResetPosition();
		}

		private void ResetPosition()
		{
			if (mScrollView != null)
			{
				// The NGUI scroll view resets first, then the dynamic view repositions its rows
				// and resets its own position.
				mScrollView.ResetPosition();
			}
			if (mDynamicSV != null)
			{
				mDynamicSV.Reposition();
				mDynamicSV.ResetPosition();
			}
		}

		private void removeEventListener()
		{
			TSingleton<EmployerFriendMgr>.GetInstance().RemoveListenerAddEmployerFriendAct(initFriendList);
			TSingleton<EmployerFriendMgr>.GetInstance().RemoveListenerShowEmployerFriendAct(initFriendList);
		}

		private void reqRecruitFriendList()
		{
			TSingleton<EmployerFriendMgr>.GetInstance().ReqMyEmployerFriendDataList();
			// Both requests go out together and nothing waits here. The panel redraws when the
			// manager raises its add or show event.
			TSingleton<EmployerFriendMgr>.GetInstance().ReqEmployMeFriendDataList();
		}

		public override bool Hide()
		{
			// The base result is ignored and true is always returned. Listeners stay subscribed
			// while the panel is hidden and are removed only in OnDestroy.
			base.Hide();
			return true;
		}

		protected override void OnDestroy()
		{
			removeEventListener();
			base.OnDestroy();
		}
	}
}
