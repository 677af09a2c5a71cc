/*
 * Runs a tabbed panel for the feedback, bug report, reply, settings, activation code, voice,
 * language, recording and quality pages, with one page shown at a time. Each tab's GameObject name
 * is parsed as a number and mapped to a PageType, and ChangeToPage hides the old page, shows the
 * new one, records it in mCurShowPage and highlights its tab. Start requests option config and
 * question history from UserSuggestSystem and subscribes to its events. Refreshed data fills the
 * option labels and caches their IDs, and a commit sends the checked IDs with the typed text from
 * the Suggest or Bug page.
 */
using System;
using System.Collections.Generic;
using selneRo.GameLogic.Others.UserSuggestSystem;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.UILogic;

/// <summary>
/// 用户意见与建议面板类。
/// </summary>
namespace selneRo.Project.UIScript
{
    public class UserSuggestPanel : NGUIBasePanel
    {
        /// <summary>
        /// 主页面类型。
        /// </summary>
        public enum PageType
        {
            /// <summary>
            /// The numeric values matter: a tab named "0" opens Suggest (1) and one named "8" opens
            /// Quality (9), and SetHighLight uses the value minus one as the index into
            /// tabHighLights; None (0) means no page is shown.
            /// </summary>
            None,

            Suggest,

            Bug,

            Reply,

            Setting,

            ActivationCode,

            Voice,

            Language,

            VideoRecord,

            Quality
        }

        /// <summary>
        /// 意见标签数量。
        /// </summary>
        private const int SuggestNum = 4;

        /// <summary>
        /// Bug标签数量。
        /// </summary>
        private const int BugNum = 4;

        /// <summary>
        /// 子页面标签数量。
        /// </summary>
        private const int SubPageNum = 2;

        /// <summary>
        /// 输入栏最大输入长度限制(字节)。
        /// </summary>
        private const int MaxInputByteCount = 200;

        /// <summary>
        /// 意见输入输入框。
        /// </summary>
        public UIInput suggestInput;

        /// <summary>
        /// Bug输入输入框。
        /// </summary>
        public UIInput bugInput;

        /// <summary>
        /// NGUI面板背景根节点。
        /// </summary>
        public GameObject objBg1;

        /// <summary>
        /// 联系方式的根节点。
        /// </summary>
        public GameObject objContacts;

        /// <summary>
        /// 我要提意见界面根节点。
        /// </summary>
        public GameObject objSuggestPage;

        /// <summary>
        /// Bug反馈界面根节点。
        /// </summary>
        public GameObject objBugPage;

        /// <summary>
        /// 官方回复界面根节点。
        /// </summary>
        public GameObject objReplyPage;

        /// <summary>
        /// 设置页面根节点。
        /// </summary>
        public GameObject objSettingPage;

        /// <summary>
        /// 语音设置页面根节点
        /// </summary>
        public GameObject objSettingVoidePage;

        /// <summary>
        /// 激活码界面根节点
        /// </summary>
        public GameObject objActivationCodePage;
        /// <summary>
        /// 语言设置页面根节点
        /// </summary>
        public GameObject objSetingLanguage;
        /// <summary>
        /// 录像功能根节点
        /// </summary>
        public GameObject objVideoRecordPage;

        /// <summary>
        /// 画质设置根节点
        /// </summary>
        public GameObject objQualityPage;

        /// <summary>
        /// 官方回复红点。
        /// </summary>
        public GameObject objReplyRedPoint;

        /// <summary>
        /// 当前显示的页面类型。
        /// </summary>
        private PageType mCurShowPage = PageType.None;

        /// <summary>
        /// 最近提交的建议类型。
        /// </summary>
        private SuggestType mLastCommitType = SuggestType.Suggest;

        /// <summary>
        /// 标签点击对象：我要提意见。
        /// </summary>
        public GameObject objTab_Suggest;

        /// <summary>
        /// 标签点击对象：错误反馈。
        /// </summary>
        public GameObject objTab_Bug;

        /// <summary>
        /// 标签点击对象：官方回复。
        /// </summary>
        public GameObject objTab_Reply;

        /// <summary>
        /// 标签点击对象：设置。
        /// </summary>
        public GameObject objTab_Setting;

        /// <summary>
        /// 标签点击对象：激活码使用界面
        /// </summary>
        public GameObject objTab_ActivationCode;

        /// <summary>
        /// 标签点击对象：语音设置界面。
        /// </summary>
        public GameObject objTab_Voices;

        /// <summary>
        /// 标签点击对象：语言对象。
        /// </summary>
        public GameObject objTab_Language;

        /// <summary>
        /// 标签点击对象：录像。
        /// </summary>
        public GameObject objTab_VideoRecord;
        /// <summary>
        /// 标签点击对象：画质设置
        /// </summary>
        public GameObject objTab_Quality;

        /// <summary>
        /// 提交按钮点击对象。
        /// </summary>
        public GameObject objCommitButton;

        /// <summary>
        /// 返回按钮点击对象。
        /// </summary>
        public GameObject objReturnButton;

        /// <summary>
        /// 意见文本对象列表。
        /// </summary>
        public UILabel[] lbSuggests = new UILabel[SuggestNum];

        /// <summary>
        /// Bug文本对象列表。
        /// </summary>
        public UILabel[] lbBugs = new UILabel[BugNum];

        /// <summary>
        /// 意见选中标记列表。
        /// </summary>
        public UIToggle[] suggestCheckMarks = new UIToggle[SuggestNum];

        /// <summary>
        /// Bug选中标记列表。
        /// </summary>
        public UIToggle[] bugCheckMarks = new UIToggle[BugNum];

        /// <summary>
        /// 标签高亮列表。
        /// </summary>
        public List<UIItemHighLight> tabHighLights = new List<UIItemHighLight>();

        /// <summary>
        /// 缓存的意见ID列表。
        /// </summary>
        private uint[] mCachedSuggestIDs = new uint[SuggestNum];

        /// <summary>
        /// 缓存的Bug ID列表。
        /// </summary>
        private uint[] mCachedBugIDs = new uint[BugNum];

        /// <summary>
        /// 显示界面时的行为。
        /// </summary>
        public override void Show()
        {
            // Hide resets mCurShowPage to None, so each Show that follows a Hide re-enters Setting
            // and runs its enter logic.
            base.Show();

            ChangeToPage(PageType.Setting);
            // Registers this instance for back-key handling; Update checks IsSupportKeyBack with
            // the same instance ID, and Hide removes the registration.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(),gameObject.name);
        }

        /// <summary>
        /// 隐藏界面时的行为。
        /// </summary>
        public override bool Hide()
        {
            // Switching to None runs the exit logic of the open page, which hides its objects, and
            // leaves no page current, so the next Show is not skipped by the same-page check in
            // ChangeToPage.
            ChangeToPage(PageType.None);
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(),gameObject.name);
            return base.Hide();
        }

        /// <summary>
        /// 初始界面。
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // The voice tab stays visible only if UserData.YuYinEnable is true and the tab was
            // already active, so this line can hide the tab but never reveal it.
            if (objTab_Voices != null)//修改语音界面部分Icon显示
            {
                objTab_Voices.SetActive(TSingleton<UserData>.GetInstance().YuYinEnable && objTab_Voices.activeSelf);
            }
            if (objTab_Language != null)
            {
                // The language tab is kept only when the server is not in the China region and
                // only if it was already active.
                objTab_Language.SetActive(!TSingleton<ServerInfoManager>.GetInstance().IsChina && objTab_Language.activeSelf);
            }
            if(objTab_VideoRecord != null)
            {
                // The recording tab is hidden unconditionally here, though it still gets a click
                // handler below.
                objTab_VideoRecord.SetActive(false);
            }

            // Every tab shares OnClickTab, which tells tabs apart by GameObject name, so each tab
            // object must be named with its PageType value minus one.
            UIEventListener.Get(objTab_Suggest).onClick = OnClickTab;
            UIEventListener.Get(objTab_Bug).onClick = OnClickTab;
            UIEventListener.Get(objTab_Reply).onClick = OnClickTab;
            UIEventListener.Get(objTab_Setting).onClick = OnClickTab;
            UIEventListener.Get(objTab_ActivationCode).onClick = OnClickTab;
            if (objTab_Voices != null)//修改语音界面部分Icon显示
            {
                UIEventListener.Get(objTab_Voices).onClick = OnClickTab;
            }
            if (objTab_Language != null )
            {
                UIEventListener.Get(objTab_Language).onClick = OnClickTab;
            }
            if (objTab_VideoRecord != null)
            {
                UIEventListener.Get(objTab_VideoRecord).onClick = OnClickTab;
            }
            if(objTab_Quality != null)
            {
                UIEventListener.Get(objTab_Quality).onClick = OnClickTab;
            }
                

            UIEventListener.Get(objCommitButton).onClick = OnClickCommit;
            UIEventListener.Get(objReturnButton).onClick = OnClickReturn;
        }

        // Update is called once per frame
        void Update()
        {
            // Escape acts like the return button only while this instance is registered for
            // back-key handling, which Show sets up and Hide removes.
            if ( ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                // Passes null because the handler does not read its argument.
                OnClickReturn(null);
            }
        }

        /// <summary>
        /// 开始时间。
        /// </summary>
        void Start()
        {
            // The requests go out first, UpdateSuggestData then fills the labels from whatever
            // UserSuggestSystem already holds, and a later SuggestDataPacket_Updated event refills
            // them.
            TSingleton<UserSuggestSystem>.GetInstance().RequestSuggestionConfig();
            TSingleton<UserSuggestSystem>.GetInstance().FirstRequestQuestionHistory();
            InitEvent();
            UpdateSuggestData();
        }

        /// <summary>
        /// 初始化事件。
        /// </summary>
        private void InitEvent()
        {
            // Each listener added here is removed in RemoveEvent, which OnDestroy calls, so the
            // two lists must be kept in step.
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SuggestDataPacket_Updated, OnNotifySuggestDataUpdated);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SuggestDataPacket_CommitSuccess, OnNotifyCommitSuccess);
            TSingleton<UserSuggestSystem>.GetInstance().HasNewNotice.AddListener(OnNewNoticeRedPointChanged);
        }

        /// <summary>
        /// 移除事件。
        /// </summary>
        private void RemoveEvent()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SuggestDataPacket_Updated, OnNotifySuggestDataUpdated);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SuggestDataPacket_CommitSuccess, OnNotifyCommitSuccess);
            TSingleton<UserSuggestSystem>.GetInstance().HasNewNotice.RemoveListener(OnNewNoticeRedPointChanged);
        }

        /// <summary>
        /// 销毁时的行为。
        /// </summary>
        protected override void OnDestroy()
        {
            // Listeners are detached before the base teardown runs.
            RemoveEvent();
            base.OnDestroy();
        }

        /// <summary>
        /// 更新意见/Bug数据。
        /// </summary>
        private void UpdateSuggestData()
        {
            UpdateSuggestData(SuggestType.Suggest);
            UpdateSuggestData(SuggestType.Bug);
        }

        /// <summary>
        /// 更新意见/Bug数据。
        /// </summary>
        /// <param name="suggestType">意见类型。</param>
        private void UpdateSuggestData(SuggestType suggestType)
        {
            // The Suggest and Bug pages share this code by choosing their label array and ID cache
            // by type.
            UILabel[] lbSuggestList = suggestType == SuggestType.Suggest ? lbSuggests : lbBugs;
            uint[] cachedIDList = suggestType == SuggestType.Suggest ? mCachedSuggestIDs : mCachedBugIDs;
            List<SuggestData> suggestList = TSingleton<UserSuggestSystem>.GetInstance().GetSuggestList(suggestType);
            // When no list exists yet, the labels and cached IDs are left as they were.
            if (suggestList == null)
            {
                return;
            }

            // Label slots beyond the list are blanked, e.g. with 2 suggestions and 4 labels,
            // labels 2 and 3 become empty.
            for (int i = 0; i < lbSuggestList.Length; ++i)
            {
                if (suggestList.Count > i)
                {
                    lbSuggestList[i].text = suggestList[i].Content;
                }
                else
                {
                    lbSuggestList[i].text = string.Empty;
                }
            }

            // Only the first cachedIDList.Length IDs are cached, so with 6 items and 4 slots,
            // items 4 and 5 are dropped; slots past the end of a shorter list keep their earlier
            // IDs.
            for (int i = 0; i < suggestList.Count; ++i)
            {
                if (cachedIDList.Length <= i)
                {
                    break;
                }

                // Cache index i matches label i and check mark i, which is how GetSelectedOptions
                // turns checked rows into IDs.
                cachedIDList[i] = suggestList[i].ID;
            }
        }

        /// <summary>
        /// 通知意见数据更新。
        /// </summary>
        /// <param name="param">参数。</param>
        private void OnNotifySuggestDataUpdated(object param)
        {
            // Refreshes both pages whichever data changed.
            UpdateSuggestData();
        }

        /// <summary>
        /// 通知提交建议成功。
        /// </summary>
        /// <param name="param">参数。</param>
        private void OnNotifyCommitSuccess(object param)
        {
            // Uses mLastCommitType rather than the open page, so the committed page is cleared
            // even if the user has switched tabs since committing.
            ResetPageContent(mLastCommitType);
        }

        /// <summary>
        /// 重置页面内容。
        /// </summary>
        /// <param name="pageType">目标页面类型。</param>
        private void ResetPageContent(SuggestType pageType)
        {
            // Clears every check mark and the text box of the chosen page; any other type is
            // ignored.
            if (pageType == SuggestType.Suggest)
            {
                for (int i = 0; i < suggestCheckMarks.Length; ++i)
                {
                    suggestCheckMarks[i].value = false;
                }
                suggestInput.value = string.Empty;
            }
            else if (pageType == SuggestType.Bug)
            {
                for (int i = 0; i < bugCheckMarks.Length; ++i)
                {
                    bugCheckMarks[i].value = false;
                }
                bugInput.value = string.Empty;
            }
        }

        /// <summary>
        /// 通知新公告红点状态改变。
        /// </summary>
        /// <param name="cur">当前状态。</param>
        /// <param name="last">上一次状态。</param>
        private void OnNewNoticeRedPointChanged(bool cur, bool last)
        {
            // The red dot follows the new state cur.
            if (objReplyRedPoint)
            {
                objReplyRedPoint.SetActive(cur);
            }
        }

        /// <summary>
        /// 点击标签的行为函数。
        /// </summary>
        /// <param name="go">点击的标签对象。</param>
        private void OnClickTab(GameObject go)
        {
            int pageType = 0;
            // A tab whose name is not an integer is ignored.
            if (!Int32.TryParse(go.name, out pageType))
            {
                return;
            }

            // Tab names count from 0 while PageType starts with None = 0, so one is added: "0"
            // gives Suggest and "4" gives ActivationCode.
            pageType = pageType + 1;
            ChangeToPage((PageType)pageType);
        }

        /// <summary>
        /// 点击提交的行为函数。
        /// </summary>
        /// <param name="go">提交按钮对象。</param>
        private void OnClickCommit(GameObject go)
        {
            SuggestType pageType;
            // Only the Suggest and Bug pages map to a SuggestType; on any other page the method
            // returns without committing.
            switch (mCurShowPage)
            {
                case PageType.Suggest:
                    pageType = SuggestType.Suggest;
                    break;
                case PageType.Bug:
                    pageType = SuggestType.Bug;
                    break;
                default:
                    // 只有意见和Bug模块才允许提交
                    return;
            }

            List<uint> selectedIDs = GetSelectedOptions(pageType);
            string inputText = GetInputText(pageType);

            // 检查输入框是有未输入且无任何选项
            if (selectedIDs.Count == 0 && string.IsNullOrEmpty(inputText))
            {
                // A commit needs at least one checked option or some text; with neither, localized
                // string 428 is shown.
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(UIHelper.getString(428), MessageTipType.Default);
                return;
            }

            // 检查最大输入长度
            if (UIHelper.GetStringByteCount(inputText) > MaxInputByteCount)
            {
                // Text over MaxInputByteCount (200) bytes, as counted by
                // UIHelper.GetStringByteCount, is refused, and the message shows the limit as 200
                // / 2 = 100 between strings 429 and 430.
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(string.Format("{0}\n{1}{2}",UIHelper.getString(429), MaxInputByteCount/2, UIHelper.getString(430)), MessageTipType.Default);
                return;
            }

            // Recorded before sending so that OnNotifyCommitSuccess knows which page to clear; the
            // page is cleared only when the success event arrives.
            mLastCommitType = pageType;
            TSingleton<UserSuggestSystem>.GetInstance().CommitSuggestion(pageType, selectedIDs, inputText);
        }

        /// <summary>
        /// 点击返回的行为函数。
        /// </summary>
        /// <param name="go">返回按钮对象。</param>
        private void OnClickReturn(GameObject go)
        {
            // Leaves through a game state change to Lobby rather than by calling Hide directly.
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Lobby);
        }

        /// <summary>
        /// 切换页面。
        /// </summary>
        /// <param name="pageType">目标页面类型。</param>
        private void ChangeToPage(PageType pageType)
        {
            // Also stops Show from re-running enter logic when the page is already current.
            if (pageType == mCurShowPage)
            {
                // 避免切换到同一个页面
                return;
            }

            // 专门处理意见界面
            if (pageType == PageType.Suggest && !TSingleton<ServerInfoManager>.GetInstance().IsChina)
            {
                // Outside China the Suggest tab opens the third-party help instead, and the
                // current page, mCurShowPage and the highlight stay unchanged.
                Debug.Log("海外显示第三方意见界面");
                ThirdPtfMgr.Instance.ShowHelp();
                return;
            }

            // Exit must run before enter: Suggest and Bug share objBg1, so going from Suggest to
            // Bug first hides it and then shows it again, while the reverse order would leave it
            // hidden.
            OnExitState(mCurShowPage);
            OnEnterState(pageType);
            mCurShowPage = pageType;
            // Only the new tab is marked selected here; this method does not clear the old tab's
            // highlight.
            SetHighLight(pageType);
        }

        /// <summary>
        /// 进入页面的行为。
        /// </summary>
        /// <param name="pageType">目标页面类型。</param>
        private void OnEnterState(PageType pageType)
        {
            switch (pageType)
            {
                // None has no objects of its own, so entering it leaves every page hidden after
                // the exit step.
                case PageType.None:
                    break;
                case PageType.Suggest:
                    // Each show is guarded by a null check, so an unassigned page object is
                    // skipped.
                    if (objSuggestPage)
                    {
                        objSuggestPage.SetActive(true);
                    }
                    if (objBg1)
                    {
                        objBg1.SetActive(true);
                    }

                    break;
                case PageType.Bug:
                    if (objBugPage)
                    {
                        objBugPage.SetActive(true);
                    }
                    if (objBg1)
                    {
                        objBg1.SetActive(true);
                    }
                    break;
                case PageType.Reply:
                    if (objReplyPage)
                    {
                        objReplyPage.SetActive(true);
                    }

                    // Opening the reply page marks notices as read in UserSuggestSystem.
                    TSingleton<UserSuggestSystem>.GetInstance().MarkNoticeAsRead();
                    break;
                case PageType.Setting:
                    if (objSettingPage)
                    {
                        objSettingPage.SetActive(true);
                    }
                    if (objContacts)
                    {
                        // The contacts block is hidden while the settings page is open, and
                        // OnExitState may show it again.
                        objContacts.SetActive(false);
                    }
                    break;
                case PageType.ActivationCode:
                    if (objActivationCodePage)
                    {
                        objActivationCodePage.SetActive(true);
                    }
                    break;
                case PageType.Voice:
                    if (objSettingVoidePage)
                    {
                        // The voice page is shown only when YuYinEnable is true, which matches the
                        // check on its tab.
                        objSettingVoidePage.SetActive(TSingleton<UserData>.GetInstance().YuYinEnable);
                    }
                    break;
                case PageType.Language:
                    if (objSetingLanguage)
                    {
                        objSetingLanguage.SetActive(true);
                    }

                    break;
                case PageType.VideoRecord:
                    if(objVideoRecordPage)
                    {
                        objVideoRecordPage.SetActive(true);
                    }
                    break;
                case PageType.Quality:
                    if (objQualityPage)
                    {
                        objQualityPage.SetActive(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// 退出页面的行为。
        /// </summary>
        /// <param name="pageType">目标页面类型。</param>
        private void OnExitState(PageType pageType)
        {
            switch (pageType)
            {
                case PageType.None:
                    break;
                case PageType.Suggest:
                    // Mirrors OnEnterState for the page being left by hiding the same objects.
                    if (objSuggestPage)
                    {
                        objSuggestPage.SetActive(false);
                    }
                    if (objBg1)
                    {
                        objBg1.SetActive(false);
                    }
                    break;
                case PageType.Bug:
                    if (objBugPage)
                    {
                        objBugPage.SetActive(false);
                    }
                    if (objBg1)
                    {
                        objBg1.SetActive(false);
                    }
                    break;
                case PageType.Reply:
                    if (objReplyPage)
                    {
                        objReplyPage.SetActive(false);
                    }
                    break;
                case PageType.Setting:
                    if (objSettingPage)
                    {
                        objSettingPage.SetActive(false);
                    }

                    {
                        // Contacts come back on leaving Settings only for channel types 1106 and
                        // 1001; for other channels this code leaves them hidden.
                        int channelType = ThirdPtfMgr.Instance.GetChannelType();
                        if (channelType == 1106 || channelType == 1001)
                        {
                            if (objContacts)
                            {                                
                                objContacts.SetActive(true);
                            }
                        }
                    }                   
                    break;
                case PageType.ActivationCode:
                    if (objActivationCodePage)
                    {
                        objActivationCodePage.SetActive(false);
                    }
                    break;
                case PageType.Voice:
                    if (objSettingVoidePage)
                    {
                        objSettingVoidePage.SetActive(false);
                    }
                    break;
                case PageType.Language:
                    if (objSetingLanguage)
                    {
                        objSetingLanguage.SetActive(false);
                    }

                    break;
                case PageType.VideoRecord:
                    if(objVideoRecordPage)
                    {
                        objVideoRecordPage.SetActive(false);
                    }
                    break;
                case PageType.Quality:
                    if (objQualityPage)
                    {
                        objQualityPage.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// 获取目标页面选中的选项。
        /// </summary>
        /// <param name="suggestType">意见类型。</param>
        /// <returns>选中的选项ID列表。</returns>
        private List<uint> GetSelectedOptions(SuggestType suggestType)
        {
            // Walks SuggestNum or BugNum check marks and adds the cached ID at each checked index,
            // e.g. marks 0 and 2 checked give [ID0, ID2]; any other type gives an empty list.
            List<uint> selectedIDs = new List<uint>();
            if (suggestType == SuggestType.Suggest)
            {
                for (int i = 0; i < SuggestNum; ++i)
                {
                    if (suggestCheckMarks[i].value)
                    {
                        selectedIDs.Add(mCachedSuggestIDs[i]);
                    }
                }
            }
            else if (suggestType == SuggestType.Bug)
            {
                for (int i = 0; i < BugNum; ++i)
                {
                    if (bugCheckMarks[i].value)
                    {
                        selectedIDs.Add(mCachedBugIDs[i]);
                    }
                }
            }
            return selectedIDs;
        }

        /// <summary>
        /// 获取目标页面输入的内容。
        /// </summary>
        /// <param name="suggestType">意见类型。</param>
        /// <returns>目标页面输入的文本内容。</returns>
        private string GetInputText(SuggestType suggestType)
        {
            // Any type other than Suggest or Bug yields an empty string, which OnClickCommit
            // treats as no text.
            if (suggestType == SuggestType.Suggest)
            {
                return suggestInput.value;
            }
            else if (suggestType == SuggestType.Bug)
            {
                return bugInput.value;
            }

            return string.Empty;
        }

        /// <summary>
        /// 设置指定索引的标签的高亮状态。
        /// </summary>
        /// <param name="pageType">目标页面类型。</param>
        private void SetHighLight(PageType pageType)
        {
            // The list starts with the Suggest tab while PageType starts with None = 0, hence the
            // minus one; None gives -1, and an index past the list's end or a null entry is
            // skipped.
            int pageTypeIndex = (int)pageType - 1;
            if (pageTypeIndex >= 0 && tabHighLights.Count > pageTypeIndex && tabHighLights[pageTypeIndex] != null)
            {
                tabHighLights[pageTypeIndex].IsSelected = true;
            }
        }
        protected override void Awake()
        {
            // References from an XDataUserSuggestPanel on the same object replace the fields
            // before base.Awake runs; without that component, the fields assigned on this class
            // stay in use.
            XDataUserSuggestPanel xpanel = this.GetComponent<XDataUserSuggestPanel>();
            if(xpanel != null)
            {
                // A disabled data component leaves this panel disabled, so Unity does not run its
                // Start or Update until it is enabled.
                this.enabled = xpanel.enabled;
                this.lbSuggests = xpanel.lbSuggests;
                this.lbBugs = xpanel.lbBugs;
                this.suggestCheckMarks = xpanel.suggestCheckMarks;
                this.bugCheckMarks = xpanel.bugCheckMarks;
                this.suggestInput = xpanel.suggestInput;
                this.bugInput = xpanel.bugInput;
                this.objBg1 = xpanel.objBg1;
                this.objContacts = xpanel.objContacts;
                this.objSuggestPage = xpanel.objSuggestPage;
                this.objBugPage = xpanel.objBugPage;
                this.objReplyPage = xpanel.objReplyPage;
                this.objSettingPage = xpanel.objSettingPage;
                this.objActivationCodePage = xpanel.objActivationCodePage;
                this.objSettingVoidePage = xpanel.objSettingVoidePage;
                this.objSetingLanguage = xpanel.objSetingLanguage;
                this.objVideoRecordPage = xpanel.objVideoRecordPage;
                this.objQualityPage = xpanel.objQualityPage;
                this.objReplyRedPoint = xpanel.objReplyRedPoint;
                this.objTab_Suggest = xpanel.objTab_Suggest;
                this.objTab_Bug = xpanel.objTab_Bug;
                this.objTab_Reply = xpanel.objTab_Reply;
                this.objTab_Setting = xpanel.objTab_Setting;
                this.objTab_ActivationCode = xpanel.objTab_ActivationCode;
                this.objTab_Voices = xpanel.objTab_Voices;
                this.objTab_Language = xpanel.objTab_Language;
                this.objTab_VideoRecord = xpanel.objTab_VideoRecord;
                this.objTab_Quality = xpanel.objTab_Quality;
                this.objCommitButton = xpanel.objCommitButton;
                this.objReturnButton = xpanel.objReturnButton;
                // The highlight list is rebuilt only when the source list has entries, and an
                // entry's object gets a UIItemHighLight added when it lacks one, so the new list
                // holds one component per source entry.
                if (xpanel.tabHighLights != null && xpanel.tabHighLights.Count > 0)
                {
                    int tabCount = xpanel.tabHighLights.Count;
                    tabHighLights = new List<UIItemHighLight>();
                    for(int i = 0; i < tabCount; ++i)
                    {
                        var h = xpanel.tabHighLights[i].gameObject.GetComponent<UIItemHighLight>();
                        if (h == null)
                        {
                            h = xpanel.tabHighLights[i].gameObject.AddComponent<UIItemHighLight>();
                        }
                        tabHighLights.Add(h);
                    }
                }
            }
            // Called last, once the references are in place.
            base.Awake();
        }
    }
}
