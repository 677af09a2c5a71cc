/*
 * Runs the settings screen: a scrollable column of menu entries and one content page under a
 * shared root. Awake copies scene references from XDataSettingMenuPanel. Initialize binds the
 * return button, subscribes to the feedback notice flag, prepares the entries and asks
 * UserSuggestSystem for its data, and every Show then selects the Setting page. Each entry's
 * GameObject name is a page number, so a click parses the name back into PageType. SelectMenuItem
 * then highlights the entry and either opens a third-party help screen or hands the page to
 * ChangeState. OnEnter and OnExit map page numbers to the panels they show or hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using selneRo.GameLogic.Others.UserSuggestSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    public class SettingMenuPanel : BaseMenuPanel
    {
        #region ctor

        public SettingMenuPanel()
        {
        }

        #endregion

        #region fields

        /// <summary>
        /// Menu entry objects whose names are parsed as PageType numbers. SelectMenuItem looks
        /// entries up by the four-digit form, such as "0004" for Setting.
        /// </summary>
        private GameObject[] mMenuItems;
        private GameObject mPageRoot;
        private GameObject mMenuRoot;
        private GameObject mReturnBtn;
        /// <summary>
        /// Grid that lays out the entries. It is only assigned in RepositionGrid, so it stays null
        /// until InitMenuItems has run.
        /// </summary>
        private UIGrid mGrid;
        /// <summary>
        /// Scroll view that owns the menu root, taken from the root's parent when first needed.
        /// LateUpdate uses it to toggle the up and down arrows.
        /// </summary>
        private UIScrollView mMenuSv;
        private GameObject mContactGO;
        private GameObject mReplayRedPoint;
        private GameObject mUpTag;
        private GameObject mDownTag;
        private bool mIsInitFinished;
        /// <summary>
        /// Highlight components of the entries, used by SelectMenuItem to mark the chosen one. It
        /// is filled in InitMenuItems, so no page may be selected before Initialize.
        /// </summary>
        private List<UIItemHighLight> mMenuItemLight;

        #endregion

        #region enum

        /// <summary>
        /// The values serve both as entry names and as the state index passed to OnEnter and
        /// OnExit. Changing a number also requires renaming the matching entry object.
        /// </summary>
        public enum PageType
        {
            None = 0,
            Suggest = 1,
            Bug = 2,
            Reply = 3,
            Setting = 4,
            Voice = 5,
            Language = 6,
            VideoRecord = 7,
            DisplayOptions = 8,
        }

        #endregion

        #region UIBehaviour

        protected override void Awake()
        {
            // The panel's own enabled flag follows the data component's. When the component is
            // missing, the references stay null and most methods below skip their work on null
            // checks.
            var xData = GetComponent<XDataSettingMenuPanel>();
            if (xData != null)
            {
                enabled = xData.enabled;
                mMenuItems = xData.menuItems;
                mPageRoot = xData.pageRoot;
                mMenuRoot = xData.menuRoot;
                mReturnBtn = xData.returnBtn;
                mContactGO = xData.contact;
                mReplayRedPoint = xData.replayRedPoint;
                mUpTag = xData.upTag;
                mDownTag = xData.downTag;
            }

            base.Awake();
        }

        protected override void Initialize()
        {
            // InitMenuItems has to run here, before any Show, because it fills mMenuItemLight and
            // mGrid, which SelectMenuItem reads.
            base.Initialize();

            InitComponent();

            AddListener();

            InitMenuItems();

            //请求意见反馈的配置
            cybeZo.TSingleton<UserSuggestSystem>.GetInstance().RequestSuggestionConfig();
            cybeZo.TSingleton<UserSuggestSystem>.GetInstance().FirstRequestQuestionHistory();
        }

        protected override void OnDestroy()
        {
            // The listener added in Initialize is removed here, so the singleton no longer calls
            // into a destroyed panel.
            RemoveListener();

            base.OnDestroy();
        }

        private void Update()
        {
            // Unity reports the Android back key as Escape. It only acts while ThirdPtfMgr reports
            // this instance as the back-key handler, which Show registers and Hide resets.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        private void LateUpdate()
        {
            // After each frame's updates, each hint arrow is shown only while the scroll view can
            // still move in that direction.
            if (mMenuSv != null)
            {
                UITools.SetActive(mUpTag, UIHelper.ShouldMoveUp(mMenuSv));
                UITools.SetActive(mDownTag, UIHelper.ShouldMoveDown(mMenuSv));
            }
        }

        #endregion

        #region methods

        private void AddListener()
        {
            cybeZo.TSingleton<UserSuggestSystem>.GetInstance().HasNewNotice.AddListener(OnNewNoticeRedPointChanged);
        }

        private void RemoveListener()
        {
            cybeZo.TSingleton<UserSuggestSystem>.GetInstance().HasNewNotice.RemoveListener(OnNewNoticeRedPointChanged);
        }

        private void InitComponent()
        {
            // Unity's object bool check also treats a destroyed button as missing.
            if (mReturnBtn)
            {
                UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
            }
        }

        private void InitMenuItems()
        {
            if (mMenuItems != null)
            {
                int iPage = 0;
                for (int i = 0, max = mMenuItems.Length; i < max; i++)
                {
                    // Entries whose names do not parse skip all the page rules below but still get
                    // the click handler. OnClickMenuItem then ignores their clicks because parsing
                    // fails again.
                    if (mMenuItems[i] != null && int.TryParse(mMenuItems[i].name, out iPage))
                    {
                        var page = ((PageType)iPage);
                        if (page == PageType.Language)
                        {
                            // Language is visible only when IsChina is false.
                            UITools.SetActive(mMenuItems[i], !cybeZo.TSingleton<ServerInfoManager>.GetInstance().IsChina);
                            //此处不return或continue的原因是要保证设置的脚本正确响应点击事件
                        }

                        // While YuYinEnable is off, Voice is hidden and gets no click handler.
                        if (page == PageType.Voice && !cybeZo.TSingleton<UserData>.GetInstance().YuYinEnable)
                        {
                            UITools.SetActive(mMenuItems[i], false);
                            continue;
                        }

                        if (page == PageType.VideoRecord)
                        {
                            //不论是什么平台，都先禁用该页签
                            UITools.SetActive(mMenuItems[i], false);
                            continue;
                        }
                    }

                    UIEventListener.Get(mMenuItems[i]).onClick = OnClickMenuItem;
                }
            }

            if (mMenuRoot != null)
            {
                // Passing true includes inactive children, so hidden entries such as Voice and
                // VideoRecord keep their highlight component in the list.
                mMenuItemLight = mMenuRoot.GetComponentsInChildren<UIItemHighLight>(true).ToList();
                //Index为最后一个的元件不可在ＧＲＩＤ组件下，故需要把最后一个高亮脚本要另外添加
                mMenuItemLight.Add(mMenuItems[mMenuItems.Count() - 1].GetComponent<UIItemHighLight>());

                if (mMenuSv == null)
                {
                    Transform parent = mMenuRoot.transform.parent;
                    if (parent != null)
                    {
                        mMenuSv = parent.GetComponent<UIScrollView>();
                    }
                }
            }

            // Asks the grid to lay out again so the layout reflects the entries just hidden.
            RepositionGrid();

            //解决刷新后该区域内容显示出来的效果不正常
            if (gameObject.activeSelf)
            {
                // Stopping by name first keeps only one DelayFresh running. Unity cannot start a
                // coroutine on an inactive object, hence the active check.
                StopCoroutine("DelayFresh");
                StartCoroutine("DelayFresh");
            }
        }

        private void RepositionGrid()
        {
            if (mMenuRoot != null)
            {
                if (mGrid == null)
                {
                    mGrid = mMenuRoot.GetComponent<UIGrid>();
                }

                if (mGrid != null)
                {
                    // NGUI's UIGrid applies repositionNow on its next update rather than
                    // immediately.
                    mGrid.repositionNow = true;
                }
            }
        }

        /// <summary>
        /// Snaps the menu scroll view back to its start, locating the view the same lazy way
        /// InitMenuItems does.
        /// </summary>
        private void ResetPosition()
        {
            if (mMenuRoot != null)
            {
                if (mMenuSv == null)
                {
                    Transform parent = mMenuRoot.transform.parent;
                    if (parent != null)
                    {
                        mMenuSv = parent.GetComponent<UIScrollView>();
                    }
                }

                if (mMenuSv != null)
                {
                    mMenuSv.ResetPosition();
                }
            }
        }

        public override void Show()
        {
            base.Show();

            // Registers this instance for back-key handling, which turns on the Escape check in
            // Update. Hide undoes this.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

            InitShow();
        }

        private void InitShow()
        {
            // Every Show reopens the Setting page, whatever page was open when the panel was last
            // hidden.
            DefaultSelectMenuItem();

            //解决刷新后该区域内容显示出来的效果不正常
            if (gameObject.activeSelf)
            {
                StopCoroutine("DelayFresh");
                StartCoroutine("DelayFresh");
            }
        }

        private IEnumerator DelayFresh()
        {
            // The first refresh waits for the end of the frame so it runs after this frame's
            // layout. The second, one second later, picks up changes made after that first pass.
            yield return new WaitForEndOfFrame();

            if (mMenuRoot != null)
            {
                mMenuRoot.transform.FreshUI();
            }

            yield return new WaitForSeconds(1f);

            if (mMenuRoot != null)
            {
                mMenuRoot.transform.FreshUI();
            }
        }

        private void DefaultSelectMenuItem()
        {
            var page = PageType.Setting;
            SelectMenuItem(page);
        }

        #endregion

        #region controller event

        private void OnClickMenuItem(GameObject go)
        {
            int page;
            if (int.TryParse(go.name, out page))
            {
                SelectMenuItem((PageType)page);
            }
        }

        private void OnClickReturn(GameObject go)
        {
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MainMenu);

        }

        private void SelectMenuItem(PageType page)
        {
            // Names are compared in four-digit form. For example, Reply (3) becomes "0003", so
            // entry objects must be named that way to be highlighted or found in the grid.
            SetItemHightLight(((int)page).ToString("D4"), mMenuItemLight.ToArray());
            
            if (mGrid != null)
            {
                // Entries outside the grid, like the last one, are not in GetChildList, so they
                // are never scrolled into view here.
                var menuItem = mGrid.GetChildList().Find(find => find.name == ((int)page).ToString("D4"));
                if (menuItem != null && mGrid.GetIndex(menuItem.transform) > 4)//目前暂为默认4个，故超过4个才需要使之移动到可视范围内
                {
                    UIHelper.OnShowInPanel(menuItem.transform);//UIGrid拖动无效需做处理
                }
            }
            

            // Outside China the Suggest entry opens the platform help screen and ChangeState is
            // skipped, so the page shown before stays open.
            if (page == PageType.Suggest && !cybeZo.TSingleton<ServerInfoManager>.GetInstance().IsChina)
            {
                Debug.Log("海外显示第三方意见界面");
                ThirdPtfMgr.Instance.ShowHelp();
            }
            else
            {
                ChangeState(page);
            }
        }

        private void OnNewNoticeRedPointChanged(bool cur, bool last)
        {
            // The reply red point simply mirrors the new value of HasNewNotice. The previous value
            // is not used.
            UITools.SetActive(mReplayRedPoint, cur);
        }

        #endregion

        #region Page State

        /// <summary>
        /// Maps pages to UI string ids. Voice, DisplayOptions and None have no id and yield an
        /// empty string.
        /// </summary>
        private string GetMenuItemName(PageType page)
        {
            int stringId = 0;
            switch (page)
            {
                case PageType.Suggest:
                    stringId = 469;
                    break;
                case PageType.Bug:
                    stringId = 470;
                    break;
                case PageType.Reply:
                    stringId = 471;
                    break;
                case PageType.Setting:
                    stringId = 472;
                    break;
                case PageType.Language:
                    stringId = 764;
                    break;
                case PageType.VideoRecord:
                    stringId = 842;
                    break;
            }

            return stringId > 0 ? UIStringHelper.GetUIStringInfo(stringId) : string.Empty;
        }

        protected override void OnEnter(int nextIndex)
        {
            base.OnEnter(nextIndex);

            var page = (PageType)nextIndex;

            switch (page)
            {
                case PageType.Setting:
                    // Page panels are fetched by prefab key under mPageRoot. The contact object is
                    // hidden while the Setting page is open, and OnExit may show it again.
                    var settingMenu = GetPanel<SettingPanel>(mPageRoot, UIPrefabManager.UIDefine["SettingSystemPage"]);
                    settingMenu.Show();

                    UITools.SetActive(mContactGO, false);
                    break;

                case PageType.Language:
                    var settingLanguage = GetPanel<SettingLanguagePanel>(mPageRoot, UIPrefabManager.UIDefine["SettingLanguagePage"]);
                    settingLanguage.Show();
                    break;

                case PageType.VideoRecord:
                    var settingRecord = GetPanel<VideoRecordPanel>(mPageRoot, UIPrefabManager.UIDefine["SettingVideoRecording"]);
                    settingRecord.Show();
                    break;
                case PageType.Reply://点击进入回复记录界面的逻辑
                    var repelyInfos = GetPanel<QuestionRecordPage>(mPageRoot, UIPrefabManager.UIDefine["SettingReplyPages"]);
                    repelyInfos.Show();
                    break;
                case PageType.Suggest:
                    var suggestPage = GetPanel<UserSuggestPage>(mPageRoot, UIPrefabManager.UIDefine["SuggestPage"]);
                    suggestPage.Show(SuggestType.Suggest);
                    break;

                // Bug has no page of its own on entry. It opens the platform help screen instead.
                case PageType.Bug:
                    ThirdPtfMgr.Instance.ShowHelp();
                    break;
                case PageType.DisplayOptions:
                    var setting = GetPanel<QualitySettingPanel>(mPageRoot, UIPrefabManager.UIDefine["DisplayOptionsPage"]);
                    setting.Show();
                    break;
            }
        }

        protected override void OnExit(int curIndex)
        {
            base.OnExit(curIndex);

            var page = (PageType)curIndex;

            switch (page)
            {
                case PageType.Setting:
                    var settingMenu = GetPanel<SettingPanel>(mPageRoot, UIPrefabManager.UIDefine["SettingSystemPage"]);
                    settingMenu.Hide();

                    // The contact object comes back only for these two channel types. For any
                    // other channel it stays hidden after leaving Setting.
                    int type = ThirdPtfMgr.Instance.GetChannelType();
                    if (type == 1106 || type == 1001)
                    {
                        UITools.SetActive(mContactGO, true);
                    }
                    break;

                case PageType.Language:
                    var settingLanguage = GetPanel<SettingLanguagePanel>(mPageRoot, UIPrefabManager.UIDefine["SettingLanguagePage"]);
                    settingLanguage.Hide();
                    break;

                case PageType.VideoRecord:
                    var settingRecord = GetPanel<VideoRecordPanel>(mPageRoot, UIPrefabManager.UIDefine["SettingVideoRecording"]);
                    settingRecord.Hide();
                    break;
                case PageType.Reply:
                    var settingReply = GetPanel<QuestionRecordPage>(mPageRoot, UIPrefabManager.UIDefine["SettingReplyPages"]);
                    settingReply.Hide();
                    break;

                case PageType.Suggest:
                    var settingSuggestPage = GetPanel<UserSuggestPage>(mPageRoot, UIPrefabManager.UIDefine["SuggestPage"]);
                    settingSuggestPage.Hide(SuggestType.Suggest);
                    break;

                case PageType.Bug:
                    var settingBugPage = GetPanel<SettingSubmitPage>(mPageRoot, UIPrefabManager.UIDefine["SettingSubmitPage"]);
                    settingBugPage.Hide();
                    break;
                case PageType.DisplayOptions:
                    var setting = GetPanel<QualitySettingPanel>(mPageRoot, UIPrefabManager.UIDefine["DisplayOptionsPage"]);
                    setting.Hide();
                    break;
            }
        }

        #endregion
    }
}
