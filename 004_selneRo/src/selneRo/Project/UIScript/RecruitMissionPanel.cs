/*
 * Panel that lists recruit tasks in a dynamic scroll view and plays an open animation and a close
 * animation. Initialize loads the item prefab, sets up the scroll view and subscribes to the task
 * manager. OnDestroy removes those subscriptions. Each Show plays the open animation, fills the
 * list from the manager's day task list and asks the manager to update task state. A list-changed
 * notice rebuilds the list and a task-changed notice updates it in place; both sort the tasks
 * first and reset the scroll position. Hide plays the close animation and hides once it ends. The
 * static QuickJumpPanel maps a jump type to a panel to open or a game state to enter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.Others;
using selneRo.DataManager.UI;
using selneRo.GameLogic.Others.RecruitTaskSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
namespace selneRo.Project.UIScript
{
    public class RecruitMissionPanel : NGUIBasePanel
    {
        /// <summary>
        /// Clip names on mAnim used by Show and DelayHide.
        /// </summary>
        string mInAnimaStr = "TaskAnimation";
        string mOutAnimaStr = "TaskBackAnimation";

        /// <summary>
        /// Set true in InitData and cleared by the first InitShow.
        /// </summary>
        public bool isInitShow
        {
            get;
            set;
        }
        public string itemPath;

        private UIScrollView mScrollView;
        private Animation mAnim;
        private bool mIsInitList;
        private UILabel mTitleLabel;
        private DynamicScrollView<RecruitTaskItemInfo> mDynamicSV;
        /// <summary>
        /// Turned on once a list has been given to the scroll view. From then on LateUpdate loads
        /// items every frame.
        /// </summary>
        private bool mIsLateUpdate = false;
        private bool mIsOpen = false;
        private GameObject mCouldGetCountTag;
        private UILabel mCouldGetCountLb;

        /// <summary>
        /// The scroll view and animation references come only from this component.
        /// </summary>
        void Awake()
        {
            XDataRecruitMissionPanel xData = GetComponent<XDataRecruitMissionPanel>();
            if (xData != null)
            {
                enabled = xData.enabled;
                mScrollView = xData.mScrollView;
                mAnim = xData.mAnim;
            }
        }

        /// <summary>
        /// Order matters here. Coroutines are stopped first, then any running close clip, and only
        /// then does the open clip play and the list get filled.
        /// </summary>
        public void Show()
        {
            base.Show();

            // Cancels a DelayHide that is still waiting, so reopening during the close animation
            // does not hide the panel once that animation ends.
            StopAllCoroutines();

            if (mAnim.IsPlaying(mOutAnimaStr))
            {
                mAnim.Stop(mOutAnimaStr);
            }

            UIHelper.PlayAnimationForward(mAnim, mInAnimaStr);

            InitShow();
        }

        /// <summary>
        /// Returns true at once, but the panel is hidden only after the close clip finishes in
        /// DelayHide.
        /// </summary>
        public override bool Hide()
        {
            StartCoroutine("DelayHide");

            return true;
        }

        /// <summary>
        /// Runs after all Update calls each frame. It lets the dynamic scroll view load or recycle
        /// items for the current scroll offset.
        /// </summary>
        void LateUpdate()
        {
            if (mIsLateUpdate)
            {
                if (mDynamicSV != null)
                {
                    mDynamicSV.DynamicLoad();
                }
            }
        }

        /// <summary>
        /// InitData must run before anything that uses mDynamicSV. Listeners are added last and
        /// removed in OnDestroy.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            InitComponent();
            InitData();
            InitListener();
        }      

        void InitComponent()
        {
            Transform tran = transform;
        }

        void InitData()
        {
            // The prefab path is looked up by the "RecruitMissionItem" key.
            itemPath = selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["RecruitMissionItem"];
            GameObject item = (GameObject)cybeZo.FS.LoadUI(itemPath, typeof(GameObject));

            // mDynamicSV is always created, but Init runs only when both the prefab and the scroll
            // view exist.
            mDynamicSV = new DynamicScrollView<RecruitTaskItemInfo>();
            if (null != item && null != mScrollView)
            {
                mDynamicSV.Init(item, mScrollView, null);
            }

            isInitShow = true;
        }


        void InitListener()
        {
            // The same method references are passed in RemoveListener, which unsubscribes these
            // handlers when the panel is destroyed.
            cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.AddTaskListChangedListener(OnNotifyTaskListChanged);
            cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.AddTaskInfoChangedListener(OnNotifyTaskInfoChanged);
        }

        void RemoveListener()
        {
            cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.RemoveTaskListChangedListener(OnNotifyTaskListChanged);
            cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.RemoveTaskInfoChangedListener(OnNotifyTaskInfoChanged);
        }

        /// <summary>
        /// Draws the list from the data the manager holds now, then asks the manager to update task
        /// state. Later changes arrive through the listeners from InitListener.
        /// </summary>
        void InitShow()
        {
            InitList();

            cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.RequestUpdateTaskState();

            if (isInitShow)
            {
                isInitShow = false;
            }
        }

        void InitList()
        {
            // Only the day task list is shown.
            List<RecruitTaskItemInfo> list = cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.dayTaskInfo.TaskItemList;
            ShowListInfo(SortItmeList(list));
            ResetPosition();
        }

        /// <summary>
        /// A changed task list rebuilds the whole scroll view.
        /// </summary>
        void OnNotifyTaskListChanged()
        {
            mIsInitList = true;
            InitList();
        }
        /// <summary>
        /// The id is not used. The whole list is sorted again and updated in place.
        /// </summary>
        void OnNotifyTaskInfoChanged(int id)
        {
            UpdateList();
        }

        /// <summary>
        /// Waits for the close clip's length in seconds before hiding for real. Without an
        /// animation the panel hides at once.
        /// </summary>
        IEnumerator DelayHide()
        {
            if (null != mAnim)
            {
                UIHelper.PlayAnimationForward(mAnim, mOutAnimaStr);
                yield return new WaitForSeconds(mAnim[mOutAnimaStr].length);
                base.Hide();
            }
            else
            {
                base.Hide();
                yield break;
            }
        }

        /// <summary>
        /// Same source and sort as InitList, but it keeps the existing items instead of rebuilding
        /// them.
        /// </summary>
        void UpdateList()
        {
            List<RecruitTaskItemInfo> list = cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.dayTaskInfo.TaskItemList;
            UpdateListInfo(SortItmeList(list));
            ResetPosition();
        }

        /// <summary>
        /// A null list is logged and returns early, so LateUpdate loading stays off if it was not
        /// on already.
        /// </summary>
        void ShowListInfo(List<RecruitTaskItemInfo> list)
        {
            if (null == list)
            {
                Debug.LogError("The list is null!");
                return;
            }
            if (null != mDynamicSV)
            {
                // OnInitItem is the callback used to fill each item's view from its data.
                mDynamicSV.InitData(list, OnInitItem);
            }
            mIsLateUpdate = true;
        }

        void UpdateListInfo(List<RecruitTaskItemInfo> list)
        {
            if (null == list)
            {
                Debug.LogError("The list is null!");
                return;
            }
            if (null != mDynamicSV)
            {
                mDynamicSV.UpdateDataList(list, true);
            }
            mIsLateUpdate = true;
        }

        /// <summary>
        /// Passes one row's data to its RecruitMissionItem. A null item, a null data or a missing
        /// component is skipped.
        /// </summary>
        void OnInitItem(DynamicScrollItem item, RecruitTaskItemInfo data)
        {
            if (null != item && null != data)
            {
                // "D4" pads the index to four digits, so 7 becomes "0007" and 12 becomes "0012",
                // and the names sort as text in index order.
                item.name = item.dataIndex.ToString("D4");
                RecruitMissionItem missionItem = item.GetComponent<RecruitMissionItem>();
                if (null != missionItem)
                {
                    missionItem.ShowItemInfo(data);
                }
            }
        }

        /// <summary>
        /// Builds a new list in three groups: claimable tasks, then unfinished tasks, then tasks
        /// already claimed. Tasks keep their original relative order inside each group.
        /// </summary>
        List<RecruitTaskItemInfo> SortItmeList(List<RecruitTaskItemInfo> list)
        {
            List<RecruitTaskItemInfo> sortList = new List<RecruitTaskItemInfo>();
            sortList.Clear();
            List<RecruitTaskItemInfo> hadList = new List<RecruitTaskItemInfo>();
            hadList.Clear();
            List<RecruitTaskItemInfo> getList = new List<RecruitTaskItemInfo>();
            getList.Clear();

            for (int i = 0; i < list.Count; i++)
            {
                var data = list[i];
                // isCanGet is tested first, so a task flagged both claimable and claimed goes into
                // the first group.
                if (data.isCanGet)
                {
                    sortList.Add(data);
                }
                else if (data.isGotAward)
                {
                    getList.Add(data);
                }
                else
                {
                    hadList.Add(data);
                }
            }
            for (int i = 0; i < hadList.Count; i++)
            {
                sortList.Add(hadList[i]);
            }
            for (int i = 0; i < getList.Count; i++)
            {
                sortList.Add(getList[i]);
            }
            return sortList;
        }

        protected override void OnDestroy()
        {
            // Unsubscribes before the base teardown, so the manager keeps no handlers of a
            // destroyed panel.
            RemoveListener();

            base.OnDestroy();
        }

        //跳转
        public static void QuickJumpPanel(ButtonJumpType type, object param)
        {
            // Charge and UseCoupons open a panel directly. The store cases set the store's first
            // tab, set RecruitTask as the return state, close the menu panel if it is open and
            // enter the Store state. Fusion and Disolve do the same for the gem panel with a gem
            // page. Types not listed do nothing.
            switch (type)
            {
                case ButtonJumpType.Charge:
                    var panel = PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["ChargePanel"], true);
                    panel.Show();
                    break;
                case ButtonJumpType.Mode:
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.ModeSelecter);
                    break;
                case ButtonJumpType.Store:
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.JunXian_Stroe;
                    // The first tab and the return state are written before ChangeState is called.
                    cybeZo.TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = selneRo.Project.Assets.Scripts.GameStates.GameState.RecruitTask;
                    // OnExitState is called only if a MenuPanel is currently open.
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                    }
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.Store);
                    break;
                case ButtonJumpType.JumpToBuyItem:
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.LimitedItem;
                    cybeZo.TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = selneRo.Project.Assets.Scripts.GameStates.GameState.RecruitTask;
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                    }
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.Store);
                    break;
                case ButtonJumpType.Buy:
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.BuyItem;
                    cybeZo.TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = selneRo.Project.Assets.Scripts.GameStates.GameState.RecruitTask;
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                    }
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.Store);
                    break;
                case ButtonJumpType.Fusion:
                    // Upgrade here and Decompose in Disolve are the only difference between the
                    // two gem cases.
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Upgrade;
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().gemReturnState = selneRo.Project.Assets.Scripts.GameStates.GameState.RecruitTask;
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                    }
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GemPanel);
                    break;
                case ButtonJumpType.Disolve:
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Decompose;
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().gemReturnState = selneRo.Project.Assets.Scripts.GameStates.GameState.RecruitTask;
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                    }
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GemPanel);
                    break;
                case ButtonJumpType.StoreJadeStore:
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.StoreJadeItem;
                    cybeZo.TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = selneRo.Project.Assets.Scripts.GameStates.GameState.RecruitTask;
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                    }
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.Store);
                    break;
                case ButtonJumpType.ModeTask:
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.ItemModeTask;
                    cybeZo.TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState = selneRo.Project.Assets.Scripts.GameStates.GameState.RecruitTask;
                    if (PlayerUIManager.UIManager.Instance.GetPanelWithType<MenuPanel>())
                    {
                        PlayerUIManager.UIManager.Instance.GetPanel<MenuPanel>().OnExitState();
                    }
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.Store);
                    break;
                case ButtonJumpType.UseCoupons:
                     var storeCardPanel = PlayerUIManager.UIManager.Instance.GetPanel<StoreCardPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["StoreCardPanel"], true);
                    storeCardPanel.Show();
                    break;
            }
        }

        /// <summary>
        /// Called after every full rebuild and every update, so any task notice moves the list back
        /// to its reset position.
        /// </summary>
        void ResetPosition()
        {
            if (null != mScrollView)
            {
                mScrollView.ResetPosition();
            }
            if (null != mDynamicSV)
            {
                // The items are repositioned before the dynamic view's own position is reset.
                mDynamicSV.Reposition();
                mDynamicSV.ResetPosition();
            }
        }
    }
}
