/*
 * Lists the player's friends and top players by honor and by ladder rank, and shows the player's
 * own record, rank band and medal above the list. Initialize finds the UI parts, registers
 * listeners and sends the first data requests; Show(page) then calls InitShow, which sets the
 * medal group and calls SwitchPage. SwitchPage loads the chosen list from dataCtrl into a
 * DynamicScrollView, which LateUpdate keeps loading each frame from then on. Friend, battle-info
 * and king-list events rebuild dataCtrl and refresh the open page. Hide resets the page to None,
 * so the next Show is treated as a page change again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.App;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using Assets.GameScripts.UIScript.GameHallStage.Honor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others.HonorSystem;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Helper;
using selneRo.DataManager;
using TweenScale = global::TweenScale;

namespace selneRo.Project.UIScript
{
    public class HonorPanel : NGUIBasePanel
    {
        #region UI Define

        /// <summary>
        /// Pages the panel can show. None means no page is open yet, and Reset returns to it so the
        /// next SwitchPage counts as a change. SwitchPage loads a list only for Honor, HonorKings,
        /// Ladder, LadderKing and Ladder5v5King.
        /// </summary>
        public enum HonorPage
        {
            None,
            Honor,
            HonorKings,
            God,
            GodKings,
            Ladder,
            LadderKing,
            Ladder5v5King,
        }

        /// <summary>
        /// Set by InitData, Reset and SwitchPage; most handlers below compare against it to decide
        /// what to refresh.
        /// </summary>
        public HonorPage currentHonorPage { get; private set; }

        /// <summary>
        /// Popup entries. OnPopupChanged maps index 0 to LadderKing and index 1 to Ladder5v5King,
        /// and the rest of the class selects these indexes directly.
        /// </summary>
        public string[] ladderPopupText = new string[] { "3V3", "5V5" };

        /// <summary>
        /// Holds the friend and king lists per HonorTypeDefine; the panel rebuilds them with
        /// InitFriendInfo or InitKingInfo before reading.
        /// </summary>
        private HonorDataCtrl mDataCtrl = new HonorDataCtrl();
        public HonorDataCtrl dataCtrl
        { get { return mDataCtrl; } }
        #endregion

        /// <summary>
        /// Copied from XDataHonorPanel in Awake; they stay null if that component is absent.
        /// </summary>
        private UILabel mWinTimesLabel = null;
        private UILabel mTotalTimesLabel = null;
        private UISlider mHonorExpSlider = null;
        /// <summary>
        /// SetMedalState keeps one of these two groups active: the sword-shield for the Honor,
        /// HonorKings and Ladder pages, the double-sword plus the ladder popup for the two ladder
        /// king pages.
        /// </summary>
        private GameObject mSwordShieldGO = null;
        private GameObject mDoubleSwordGO = null;
        private GameObject mLadderPopupGO = null;

        /// <summary>
        /// Fetched lazily by the Init...Display coroutines, one frame after the first call.
        /// </summary>
        private HonorMedalDisplay mSwordShield = null;
        private HonorMedalDisplay mDoubleSword = null;
        /// <summary>
        /// Fetched once by InitLadderPopup; while it is null, popup selection is skipped
        /// everywhere.
        /// </summary>
        private PopupMenuPanel mPopup = null;

        private bool mIsInitShow = false;
        /// <summary>
        /// Turned on once a list has been given to the scroll view; LateUpdate then loads items
        /// every frame until Reset clears it on Hide.
        /// </summary>
        private bool mIsUpdate = false;
        private bool mIsSpringFinish = false;
        private Dictionary<HonorTypeDefine, bool> mRequsetDict = new Dictionary<HonorTypeDefine, bool>();

        private GameObject mHonorBtn = null;
        private GameObject mKingBtn = null;
        private GameObject mGodBtn = null;
        private GameObject mGodKingBtn = null;
        private GameObject mKingWarnObj = null;

        /// <summary>
        /// Root of the UITable whose children are the list rows; GetHonorItem and
        /// DefaultOpenHonorItem search it.
        /// </summary>
        private Transform mRootTrans = null;
        private GameObject mItemPrefab = null;
        private UILabel mScoreTitleLabel = null;
        private UITable mTable = null;
        private UIScrollView mScrollView = null;
        private UIPanel mPanel = null;
        private UILabel mHonorTitleLabel = null;

        /// <summary>
        /// Clip names on the Center animation; PlaySwitchAnimation picks one by the page being
        /// opened.
        /// </summary>
        private string mLadderToHonorAnim = "GodIconToHonorIconAnim";
        private string mHonorToLadderAnim = "HonorIconToGodIconAnim";
        private string m3To5Anim = "5V5icon_to_3v3iconAnimation";
        private string m5To3Anim = "3V3icon_to_5v5iconAnimation";

        /// <summary>
        /// Cached own rows for the three list types. The ShowMy* methods and InitData refresh them
        /// from friendMgr but keep the old value when the lookup returns null. The 5v5 cache is
        /// read with GOD_KING.
        /// </summary>
        private PlayerHonorInfo mMyHonorInfo = null;
        private PlayerHonorInfo mMyLadderInfo = null;
        private PlayerHonorInfo mMyLadder5v5Info = null;
        /// <summary>
        /// Set from CharInfoSystem when E_GET_BATTLE_INFO arrives; UpdateMyHonorInfo reads its win
        /// and total counts.
        /// </summary>
        private CharBattleInfo mCharHonorBattleInfo = null;
        /// <summary>
        /// Created in InitData, which Initialize runs before calling Init on it.
        /// </summary>
        private DynamicScrollView<PlayerHonorInfo> mDynamicSV = null;
        private Animation mMedelAnimation = null;

        /// <summary>
        /// Copies the references from XDataHonorPanel, including its enabled flag, so this panel is
        /// enabled only when that holder is.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            XDataHonorPanel dataHonor = GetComponent<XDataHonorPanel>();
            if (dataHonor != null)
            {
                enabled = dataHonor.enabled;
                mWinTimesLabel = dataHonor.Label_WinTimes;
                mTotalTimesLabel = dataHonor.Label_TotalTimes;
                mHonorExpSlider = dataHonor.Slider_HonorExp;
                mHonorTitleLabel = dataHonor.honorTitle;
                mSwordShieldGO = dataHonor.swordShield;
                mDoubleSwordGO = dataHonor.doubleSword;
                mLadderPopupGO = dataHonor.ladderPopup;
            }
        }

        /// <summary>
        /// DynamicLoad runs once per frame after Update, only while a list is loaded and the panel
        /// has not been hidden.
        /// </summary>
        private void LateUpdate()
        {
            if (mIsUpdate && mDynamicSV != null)
            {
                mDynamicSV.DynamicLoad();
            }
        }

        /// <summary>
        /// The base Show runs first; the ShowMy* methods reached through InitShow do nothing unless
        /// IsShow is true.
        /// </summary>
        public void Show(HonorPage page)
        {
            Show();
            InitShow(page);
        }

        /// <summary>
        /// Reset sets the page to None and stops per-frame loading, so the next Show(page) replays
        /// the animation, own info and medal state.
        /// </summary>
        public override bool Hide()
        {
            Reset();

            return base.Hide();
        }

        /// <summary>
        /// Undoes the registrations so the singletons' delegates no longer point at this destroyed
        /// panel.
        /// </summary>
        protected override void OnDestroy()
        {
            RemoveListener();

            base.OnDestroy();
        }

        /// <summary>
        /// InitListener runs before InitData so replies to the requests InitData sends find their
        /// handlers in place. The scroll view's Init needs mItemPrefab from InitData and
        /// mScrollView from InitComponent, so it must come after both.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            InitComponent();
            InitListener();
            InitData();

            if (mDynamicSV != null)
            {
                mDynamicSV.Init(mItemPrefab, mScrollView);
                // After the scroll view loads its first items, OnInitLoadItem schedules opening a
                // default row.
                mDynamicSV.OnInitLoadItem += new DynamicScrollView<PlayerHonorInfo>.InitLoadItemHandler(OnInitLoadItem);
            }
        }

        #region InitMethod

        /// <summary>
        /// Every Find path is optional; a missing node leaves its field null and skips its hook. A
        /// click on the honor icon collider toggles Honor and Ladder, and a drag end on the rank
        /// icon collider flips the 3v3/5v5 popup.
        /// </summary>
        private void InitComponent()
        {
            Transform tf = transform;
            Transform errorInfo = tf.Find("Right/HonorList/Label_Warn");
            if (errorInfo)
            {
                mKingWarnObj = errorInfo.gameObject;
            }

            Transform trans = tf.Find("Right/HonorList/ListPanel/Root");
            if (trans)
            {
                mRootTrans = trans;
                mTable = trans.GetComponent<UITable>();
            }

            trans = tf.Find("Right/HonorList/ComPanel/Label_Honor");
            if (trans)
            {
                mScoreTitleLabel = trans.GetComponent<UILabel>();
            }

            trans = tf.Find("Right/HonorList/ListPanel");
            if (trans)
            {
                mScrollView = trans.GetComponent<UIScrollView>();
                mPanel = trans.GetComponent<UIPanel>();
            }

            trans = tf.Find("Center/SwordShield/HonorIconPanel/Collider");
            if (trans)
            {
                // Assigning with = replaces any earlier onClick handler on this listener.
                UIEventListener.Get(trans.gameObject).onClick = OnClickSwitchFriend;
            }

            trans = tf.Find("Center/DoubleSword/RankIconCollider");
            if (trans)
            {
                UIEventListener.Get(trans.gameObject).onDragEnd = OnDragDoubleSword;
            }

            trans = tf.Find("Center");
            if (trans)
            {
                // The legacy animation shortcut, null when Center has no Animation component.
                mMedelAnimation = trans.animation;
            }
        }

        /// <summary>
        /// Five sources are registered here; RemoveListener must undo each of them and also the
        /// scroll view and popup handlers added elsewhere.
        /// </summary>
        private void InitListener()
        {
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.E_GET_FRIEND_LIST, OnNotifyGetFriendList);
            UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.E_GET_BATTLE_INFO, OnNotifyCharBattleInfo);
            FriendSystem.Instance.AddFriendInformationCallBack(OnNotifyFriendInfoChanged);
            PlayerHonorSystem.GetInstance().friendMgr.onListChanged += OnFriendListChanged;
            PlayerHonorSystem.GetInstance().kingMgr.onKingListChanged += OnKingListChanged;
            if (mScrollView != null)
            {
                mScrollView.onDragFinished += OnDragFinished;
            }
        }

        private void RemoveListener()
        {
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.E_GET_FRIEND_LIST, OnNotifyGetFriendList);
            UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.E_GET_BATTLE_INFO, OnNotifyCharBattleInfo);
            FriendSystem.Instance.RemoveFriendInformationCallBack(OnNotifyFriendInfoChanged);
            PlayerHonorSystem.GetInstance().friendMgr.onListChanged -= OnFriendListChanged;
            PlayerHonorSystem.GetInstance().kingMgr.onKingListChanged -= OnKingListChanged;
            if (mDynamicSV != null)
            {
                // A new delegate instance still removes the earlier one, since delegates compare
                // equal by target and method.
                mDynamicSV.OnInitLoadItem -= new DynamicScrollView<PlayerHonorInfo>.InitLoadItemHandler(OnInitLoadItem);
            }
            if (mScrollView != null)
            {
                mScrollView.onDragFinished -= OnDragFinished;
            }
            if (mPopup != null)
            {
                mPopup.OnChanged -= OnPopupChanged;
            }
        }

        /// <summary>
        /// Loads the row prefab, creates the scroll view and fires the first requests: friend list,
        /// battle info and the three king lists. Then it seeds the three own-row caches from
        /// friendMgr after InitMyHonorInfo for the same types; a null lookup leaves the cache as it
        /// was.
        /// </summary>
        private void InitData()
        {
            mItemPrefab = FS.LoadUI(UIPrefabManager.UIDefine["HonorItem"]);
            currentHonorPage = HonorPage.None;
            mDynamicSV = new DynamicScrollView<PlayerHonorInfo>();

            if (dataCtrl != null)
            {
                dataCtrl.UpdateFriendHonor();
            }

            FriendSystem.Instance.RequestNewFriendDataList();
            CharInfoSystem.GetInstance().RequestCharBattleInfo();
            // The extra true argument is passed only on these first requests; OnDragFinished calls
            // without it.
            PlayerHonorSystem.GetInstance().kingMgr.RequestKingList(HonorTypeDefine.ALL_KING, true);
            PlayerHonorSystem.GetInstance().kingMgr.RequestKingList(HonorTypeDefine.LADDER_KING, true);
            PlayerHonorSystem.GetInstance().kingMgr.RequestKingList(HonorTypeDefine.GOD_KING, true);
            PlayerHonorSystem.GetInstance().friendMgr.InitMyHonorInfo(HonorTypeDefine.ALL_KING);
            PlayerHonorSystem.GetInstance().friendMgr.InitMyHonorInfo(HonorTypeDefine.LADDER_KING);
            PlayerHonorSystem.GetInstance().friendMgr.InitMyHonorInfo(HonorTypeDefine.GOD_KING);

            PlayerHonorInfo info = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.ALL_KING, UserData.GetInstance().charId);
            if (info != null)
            {
                mMyHonorInfo = info;
            }
            PlayerHonorInfo ladderInfo = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.LADDER_KING, UserData.GetInstance().charId);
            if (ladderInfo != null)
            {
                mMyLadderInfo = ladderInfo;
            }
            PlayerHonorInfo ladder5v5Info = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.GOD_KING, UserData.GetInstance().charId);
            if (ladder5v5Info != null)
            {
                mMyLadder5v5Info = ladder5v5Info;
            }
        }

        /// <summary>
        /// SetMedalState must see the old page, so it runs before SwitchPage overwrites
        /// currentHonorPage. Example: after Reset, cur is None and page is Ladder5v5King, so the
        /// double-sword and popup are shown. On the very first open mPopup is still null here, and
        /// InitLadderPopup selects index 1 itself a frame later.
        /// </summary>
        private void InitShow(HonorPage page)
        {
            SetMedalState(currentHonorPage, page);
            SwitchPage(page);

            if (page == HonorPage.Ladder5v5King && mPopup != null)
            {
                mPopup.Value = ladderPopupText[1];
                mPopup.SelectItem(1);
            }
        }
        #endregion

        #region EventResponse

        /// <summary>
        /// Toggles only between the two friend pages; on any other page the click is ignored. Both
        /// pages use the sword-shield medal, so the medal state stays as it is. Example: Honor
        /// becomes Ladder and the honor-to-ladder clip plays.
        /// </summary>
        private void OnClickSwitchFriend(GameObject go)
        {
            if (currentHonorPage == HonorPage.Honor || currentHonorPage == HonorPage.Ladder)
            {
                HonorPage page = currentHonorPage;
                if (currentHonorPage == HonorPage.Honor)
                {
                    page = HonorPage.Ladder;
                }
                else if (currentHonorPage == HonorPage.Ladder)
                {
                    page = HonorPage.Honor;
                }

                SwitchPage(page);
            }
        }

        /// <summary>
        /// Moves only the popup selection, 3v3 to 5v5 or back. SwitchPage is reached only through
        /// OnPopupChanged, if the popup reports the change.
        /// </summary>
        private void OnDragDoubleSword(GameObject go)
        {
            if (currentHonorPage == HonorPage.LadderKing || currentHonorPage == HonorPage.Ladder5v5King)
            {
                HonorPage page = currentHonorPage;
                if (currentHonorPage == HonorPage.LadderKing)
                {
                    if (mPopup != null)
                    {
                        mPopup.Value = ladderPopupText[1];
                        mPopup.SelectItem(1);
                    }
                }
                else if (currentHonorPage == HonorPage.Ladder5v5King)
                {
                    if (mPopup != null)
                    {
                        mPopup.Value = ladderPopupText[0];
                        mPopup.SelectItem(0);
                    }
                }
            }
        }

        /// <summary>
        /// A running clip is stopped first so a quick second switch starts its own clip. The clip
        /// depends only on next: HonorKings shares the Honor clip, and pages with no case play
        /// nothing after the stop.
        /// </summary>
        private void PlaySwitchAnimation(HonorPage cur, HonorPage next)
        {
            if (mMedelAnimation != null)
            {
                if (mMedelAnimation.isPlaying)
                {
                    mMedelAnimation.Stop();
                }

                if (next == HonorPage.Honor || next == HonorPage.HonorKings)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mMedelAnimation,mLadderToHonorAnim,true);
                }
                else if (next == HonorPage.Ladder)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mMedelAnimation, mHonorToLadderAnim,true);
                }
                else if (next == HonorPage.LadderKing)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mMedelAnimation, m5To3Anim,true);
                }
                else if (next == HonorPage.Ladder5v5King)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mMedelAnimation, m3To5Anim,true);
                }
            }
        }

        /// <summary>
        /// On a real change the clip and own info run, then currentHonorPage is set before the list
        /// loads, because OnInitItemCallback reads it to pick each row's rank type. Choosing the
        /// same page again still reloads the list, repositions the table and returns the scroll
        /// view to its start.
        /// </summary>
        private void SwitchPage(HonorPage page)
        {
            if (currentHonorPage != page)
            {
                PlaySwitchAnimation(currentHonorPage, page);

                SetMyInfo(page);

                currentHonorPage = page;
            }

            switch (page)
            {
                case HonorPage.Honor:
                    ShowFriendListInfo(HonorTypeDefine.ALL_KING);
                    break;
                case HonorPage.HonorKings:
                    ShowKingListInfo(HonorTypeDefine.ALL_KING);
                    break;
                case HonorPage.Ladder:
                    ShowFriendListInfo(HonorTypeDefine.LADDER_KING);
                    break;
                case HonorPage.LadderKing:
                    ShowKingListInfo(HonorTypeDefine.LADDER_KING);
                    break;
                // The 5v5 king page reads the GOD_KING list, the same type used for
                // mMyLadder5v5Info.
                case HonorPage.Ladder5v5King:
                    ShowKingListInfo(HonorTypeDefine.GOD_KING);
                    break;
            }

            Reposition();

            ResetScrollView();
        }

        /// <summary>
        /// Sets the score title and the own-record area. Honor pages use the battle-value title and
        /// ALL_KING data; Ladder and LadderKing use the ladder title and the 3v3 band table;
        /// Ladder5v5King uses the ladder title with GOD_KING data. Other pages leave the labels as
        /// they were.
        /// </summary>
        private void SetMyInfo(HonorPage page)
        {
            if (page == HonorPage.Honor || page == HonorPage.HonorKings)
            {
                if (mScoreTitleLabel)
                {
                    mScoreTitleLabel.text = UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_w);
                }
                ShowMyHonorInfo();
            }
            else if (page == HonorPage.Ladder || page == HonorPage.LadderKing)
            {
                if (mScoreTitleLabel)
                {
                    mScoreTitleLabel.text = UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_t);
                }
                ShowMyLadderInfo();
            }
            else if (page == HonorPage.Ladder5v5King)
            {
                if (mScoreTitleLabel)
                {
                    mScoreTitleLabel.text = UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_t);
                }
                ShowMyLadder5v5Info();
            }
        }

        private void Reset()
        {
            mIsInitShow = false;
            currentHonorPage = HonorPage.None;
            mIsUpdate = false;
        }

        public void Reposition()
        {
            if (mTable)
            {
                mTable.Reposition();
            }
        }

        private void ResetScrollView()
        {
            if (mScrollView)
            {
                mScrollView.ResetPosition();
            }
        }

        /// <summary>
        /// StartCoroutine fails on an inactive object in Unity, so the default row is opened only
        /// while the panel is active.
        /// </summary>
        private void OnInitLoadItem()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("DelayOpenDefaultItem");
            }
        }

        IEnumerator DelayOpenDefaultItem()
        {
            // Opens the default row 0.6 seconds after the first items load.
            yield return new WaitForSeconds(0.6f);
            DefaultOpenHonorItem();
        }

        /// <summary>
        /// Scans the root's children in transform order for the player's own visible row and clicks
        /// it. After a full scan index equals totalCount, so the first child in UITable's sorted
        /// list is clicked instead. Example: five rows with the own row off-screen gives index 5,
        /// so the first listed row opens. With no children nothing happens.
        /// </summary>
        private void DefaultOpenHonorItem()
        {
            if (mRootTrans != null)
            {
                int index = 0;
                int totalCount = mRootTrans.childCount;
                for (; index < totalCount; ++index)
                {
                    Transform child = mRootTrans.GetChild(index);
                    if (child != null)
                    {
                        HonorItem honorItem = child.GetComponent<HonorItem>();
                        DynamicScrollItem scrollItem = child.GetComponent<DynamicScrollItem>();
                        // The own row counts only while its widget is visible.
                        if (honorItem != null && scrollItem != null && scrollItem.widget.isVisible && honorItem.charID == UserData.GetInstance().charId)
                        {
                            //玩家Item需要选中
                            child.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                            return;
                        }
                    }
                }
                if (index >= totalCount && totalCount > 0 && mTable)
                {
                    //如果自己不在，默认选中第一个item
                    List<Transform> trasns = mTable.GetChildList();
                    if (trasns != null && trasns.Count > 0)
                    {
                        Transform first = trasns[0];
                        if (first != null)
                        {
                            first.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The value comes from CharInfoSystem, not from param; a null result is logged and the own
        /// record is left unchanged.
        /// </summary>
        private void OnNotifyCharBattleInfo(object param)
        {
            mCharHonorBattleInfo = CharInfoSystem.GetInstance().CharBattleInformation;
            if (mCharHonorBattleInfo == null)
            {
                Debug.LogError("The User Battle Info is Null!");
                return;
            }

            UpdateMyHonorInfo();
        }

        /// <summary>
        /// The two friend pages get the live battle numbers here. A top-player page shows its own
        /// line again, as SetMyInfo does, now that the numbers have filled it.
        /// </summary>
        private void UpdateMyHonorInfo()
        {
            // The Honor page takes its numbers from UserData's honor value and the ALL_KING band
            // table; the Ladder page from the ladder value and the 3v3 band table.
            dataCtrl.UpdateMyHonorInfo();

            if (IsShow)
            {
                if (currentHonorPage == HonorPage.Honor)
                {
                    // The level band is looked up from the current honor value; ShowMyInfo fills
                    // the counts, title and slider from it.
                    PlayerHonorData minfo = PlayerHonorDataManager.GetInstance().GetLevelDataByHonorValue(UserData.GetInstance().charHonorValue);
                    ShowMyInfo(PlayerRankTypeDefine.TYPE_KING, mCharHonorBattleInfo.WinTimes,
                        mCharHonorBattleInfo.TotalTimes, UserData.GetInstance().charHonorValue, minfo,UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_battleValue));

                    //更新自己的对战战绩
                    HonorItem item = GetHonorItem(UserData.GetInstance().charId);
                    // GetHonorItem returns only a visible row, so an off-screen own row is not
                    // updated here.
                    if (item != null)
                    {
                        item.ShowDetailInfo(mCharHonorBattleInfo.WinTimes,
                        mCharHonorBattleInfo.TotalTimes, mMyHonorInfo.HonorRank);
                    }
                }
                else if (currentHonorPage == HonorPage.Ladder)
                {
                    PlayerHonorData minfo = PlayerHonorDataManager.GetInstance().Get33LadderDataByValue(UserData.GetInstance().charLadderValue);
                    ShowMyInfo(PlayerRankTypeDefine.TYPE_5V5_LADDER, mCharHonorBattleInfo.ladderWinNum, mCharHonorBattleInfo.ladderTotalNum,
                        UserData.GetInstance().charLadderValue, minfo, UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_t));

                    //更新自己的对战战绩
                    HonorItem item = GetHonorItem(UserData.GetInstance().charId);
                    if (item != null)
                    {
                        item.ShowDetailInfo(mCharHonorBattleInfo.ladderWinNum,
                        mCharHonorBattleInfo.ladderTotalNum, mMyLadderInfo.HonorRank);

                    }

                }
                else
                {
                    SetMyInfo(currentHonorPage);
                }
            }
        }

        /// <summary>
        /// Only rebuilds the data in dataCtrl; the list on screen changes through the other
        /// handlers.
        /// </summary>
        private void OnNotifyGetFriendList(object param)
        {
            dataCtrl.UpdateFriendHonor(); //获取到好友列表以后再更新刷新，榜一大哥有可能不是好友
        }

        /// <summary>
        /// Only the two friend pages react. Honor writes the overall win, total and rank; Ladder
        /// writes the ladder ones. The row is looked up first and is null when it is not visible,
        /// so only the data side changes then.
        /// </summary>
        private void OnNotifyFriendInfoChanged(FriendData friend)
        {
            if (friend == null)
            {
                return;
            }

            //更新玩家战绩
            HonorItem item = GetHonorItem(friend.CharID);
            if (currentHonorPage == HonorPage.Honor)
            {
                PlayerHonorSystem.GetInstance().friendMgr.UpdateHonorInfoFromFriendData(HonorTypeDefine.ALL_KING, friend); //这个方法里更新了
                if (item != null)
                {
                    item.ShowDetailInfo(friend.WinTimes, friend.TotalTimes, friend.Rank);
                }

            }
            else if (currentHonorPage == HonorPage.Ladder)
            {
                PlayerHonorSystem.GetInstance().friendMgr.UpdateHonorInfoFromFriendData(HonorTypeDefine.LADDER_KING, friend);  //这个方法里更新了        
                if (item != null)
                {
                    item.ShowDetailInfo(friend.ladderWinTime, friend.ladderTotalTime, friend.ladderRank);
                }
            }
        }

        /// <summary>
        /// Rebuilds dataCtrl for the type that changed, then pushes the list of the open friend
        /// page whatever type changed. Example: a LADDER_KING change while on Honor still re-sends
        /// the ALL_KING list. King pages get no list update here, but the widget refresh still
        /// runs.
        /// </summary>
        private void OnFriendListChanged(HonorTypeDefine type)
        {
            dataCtrl.InitFriendInfo(type);

            if (currentHonorPage == HonorPage.Ladder)
            {
                UpdateFriendListInfo(HonorTypeDefine.LADDER_KING);

            }
            else if (currentHonorPage == HonorPage.Honor)
            {
                UpdateFriendListInfo(HonorTypeDefine.ALL_KING);
            }
            //稍微延迟刷新数据俩
            if (gameObject.activeInHierarchy)
            {
                // Widgets are marked changed 0.1 seconds later, through DelayFreshUI.
                StartCoroutine("DelayFreshUI");
            }
        }

        /// <summary>
        /// Data is always rebuilt; the view is refreshed only when the changed type belongs to the
        /// open king page.
        /// </summary>
        private void OnKingListChanged(HonorTypeDefine type)
        {
            dataCtrl.InitKingInfo(type);

            switch (type)
            {
                case HonorTypeDefine.ALL_KING:
                    if (currentHonorPage == HonorPage.HonorKings)
                    {
                        Reposition();
                        UpdateKingListInfo(type);
                    }
                    break;
                case HonorTypeDefine.LADDER_KING:
                    if (currentHonorPage == HonorPage.LadderKing)
                    {
                        Reposition();
                        UpdateKingListInfo(type);
                    }
                    break;
                case HonorTypeDefine.GOD_KING:
                    if (currentHonorPage == HonorPage.Ladder5v5King)
                    {
                        Reposition();
                        UpdateKingListInfo(type);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Swaps medal groups only when moving between the friend/honor pages and the two ladder
        /// king pages, or from None. Example: HonorKings to Ladder, or LadderKing to Ladder5v5King,
        /// changes nothing here.
        /// </summary>
        private void SetMedalState(HonorPage cur, HonorPage next)
        {
            if (((cur == HonorPage.Honor || cur == HonorPage.HonorKings || cur == HonorPage.Ladder || cur == HonorPage.None)) &&
                (next == HonorPage.LadderKing || next == HonorPage.Ladder5v5King))
            {
                UITools.SetActive(mSwordShieldGO, false);
                UITools.SetActive(mDoubleSwordGO, true);
                UITools.SetActive(mLadderPopupGO, true);
                // Both coroutines start by name; each waits a frame only the first time, while its
                // component is still null.
                StartCoroutine("InitDoubleSwordInfoDisplay");
                StartCoroutine("InitLadderPopup");
            }
            else if ((next == HonorPage.Honor || next == HonorPage.HonorKings || next == HonorPage.Ladder) &&
                (cur == HonorPage.Ladder5v5King || cur == HonorPage.LadderKing || cur == HonorPage.None))
            {
                UITools.SetActive(mDoubleSwordGO, false);
                UITools.SetActive(mSwordShieldGO, true);
                UITools.SetActive(mLadderPopupGO, false);
                StartCoroutine("InitSwordShieldInfoDisplay");
            }
        }

        //防止数据没有更新，录制Panel信息
        public void ShowMyHonorInfo()
        {
            // Re-reads the own ALL_KING row, falls back to the cached one, and shows total as wins
            // plus losses. Example: 12 wins and 8 losses show 12 and 20.
            if (IsShow)
            {
                PlayerHonorInfo info = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.ALL_KING, UserData.GetInstance().charId);
                if (info != null)
                {
                    mMyHonorInfo = info;
                }
                if (mMyHonorInfo == null)
                {
                    return;
                }
                PlayerHonorData minfo = PlayerHonorDataManager.GetInstance().GetLevelDataByHonorValue(mMyHonorInfo.Honor);
                ShowMyInfo(PlayerRankTypeDefine.TYPE_KING, mMyHonorInfo.WinTimes, mMyHonorInfo.LoseTimes + mMyHonorInfo.WinTimes,
                    mMyHonorInfo.Honor, minfo,UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_battleValue));
            }
        }

        //防止数据没有更新，录制Panel信息
        public void ShowMyLadderInfo()
        {
            // Same as ShowMyHonorInfo for the 3v3 ladder row, with the 3v3 band table.
            if (IsShow)
            {
                PlayerHonorInfo info = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.LADDER_KING, UserData.GetInstance().charId);
                if (info != null)
                {
                    mMyLadderInfo = info;
                }
                if (mMyLadderInfo == null)
                {
                    return;
                }
                PlayerHonorData minfo = PlayerHonorDataManager.GetInstance().Get33LadderDataByValue(mMyLadderInfo.Honor);
                ShowMyInfo(PlayerRankTypeDefine.TYPE_5V5_LADDER, mMyLadderInfo.WinTimes,
                    mMyLadderInfo.WinTimes + mMyLadderInfo.LoseTimes, mMyLadderInfo.Honor, minfo, UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_t));
            }
        }

        //防止数据没有更新，录制Panel信息
        public void ShowMyLadder5v5Info()
        {
            // Same again for the GOD_KING row, whose band comes from GetLadderDataByValue.
            if (IsShow)
            {
                PlayerHonorInfo info = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.GOD_KING, UserData.GetInstance().charId);
                if (info != null)
                {
                    mMyLadder5v5Info = info;
                }
                if (mMyLadder5v5Info == null)
                {
                    return;
                }
                PlayerHonorData minfo = PlayerHonorDataManager.GetInstance().GetLadderDataByValue(mMyLadder5v5Info.Honor);
                ShowMyInfo(PlayerRankTypeDefine.TYPE_5V5_LADDER, mMyLadder5v5Info.WinTimes,
                    mMyLadder5v5Info.WinTimes + mMyLadder5v5Info.LoseTimes, mMyLadder5v5Info.Honor, minfo, UIStringHelper.GetUIStringInfo(StringDefine.UIHonorPanel_t));
            }
        }

        /// <summary>
        /// The win and total labels are always written; the title and slider only when a band was
        /// found for the value.
        /// </summary>
        private void ShowMyInfo(PlayerRankTypeDefine type, int winTime, int totalTime, int honorValue, PlayerHonorData honorData,string title)
        {
            if (mWinTimesLabel)
            {
                mWinTimesLabel.text = string.Format("{0}  {1}", UIHelper.getString(StringDefine.UIHonorPanel_ch), winTime);
            }
            if (mTotalTimesLabel)
            {
                mTotalTimesLabel.text = string.Format("{0}  {1}", UIHelper.getString(StringDefine.UIHonorPanel_cj), totalTime);
            }

            if (honorData != null)
            {
                if (mHonorTitleLabel)
                {
                    mHonorTitleLabel.text = honorData.Title;
                }
                ShowExpSliderInfo(honorValue, honorData.MinLimitation, honorData.MaxLimitation,title);
            }
        }

        /// <summary>
        /// The fill is the value's place in its band. Example: min 100, max 199, cur 150 gives
        /// (150-100+1)/(199-100+1) = 0.51, and the label reads "name 50/99". A running fill is
        /// stopped and the slider reset to 0 first; the fill starts only while active, but the
        /// label is always set.
        /// </summary>
        private void ShowExpSliderInfo(int cur, int min, int max,string name)
        {
            if (mHonorExpSlider != null)
            {
                if (gameObject.activeInHierarchy)
                {
                    StopCoroutine("HonorExpSliderAnimation");
                    mHonorExpSlider.value = 0f;
                    float endV = (cur - min + 1) * 1f / (max - min + 1);
                    StartCoroutine("HonorExpSliderAnimation", endV);
                }
                mHonorExpSlider.gameObject.GetComponent<UILabel>().text = string.Format("{0} {1}/{2}", name, cur - min, max - min);
            }
        }

        /// <summary>
        /// Adds 1% of the target each frame, so a fill takes about 100 frames and ends at or just
        /// above endValue. A target of 0 or less ends at once.
        /// </summary>
        IEnumerator HonorExpSliderAnimation(float endValue)
        {
            if (mHonorExpSlider != null)
            {
                while (mHonorExpSlider.value < endValue)
                {
                    mHonorExpSlider.value += endValue * 0.01f;

                    yield return new WaitForEndOfFrame();
                }
            }

            yield break;
        }

        /// <summary>
        /// The component is fetched after one frame on the first run only. It then gets two medals:
        /// the honor medal from UserData's honor value and the own ALL_KING sort rank, and the 3v3
        /// ladder medal from the ladder value and the own 3v3 sort rank.
        /// </summary>
        IEnumerator InitSwordShieldInfoDisplay()
        {
            if (mSwordShield == null)
            {
                yield return new WaitForEndOfFrame();
                if (mSwordShieldGO)
                {
                    mSwordShield = mSwordShieldGO.GetComponent<HonorMedalDisplay>();
                }
            }

            if (mSwordShield != null)
            {
                HonorMedalDisplay.HonorMedalParam shield = new HonorMedalDisplay.HonorMedalParam(PlayerRankTypeDefine.TYPE_KING,
                    UserData.GetInstance().charHonorValue, mMyHonorInfo.SortRank);
                HonorMedalDisplay.HonorMedalParam sword = new HonorMedalDisplay.HonorMedalParam(PlayerRankTypeDefine.TYPE_LADDER,
                    UserData.GetInstance().charLadderValue, mMyLadderInfo.SortRank);
                mSwordShield.InitData(new HonorMedalDisplay.HonorMedalParam[] { shield, sword });

            }
        }

        /// <summary>
        /// Fetches the component the same way, re-reads the own GOD_KING row if it is still null,
        /// and fills the 3v3 and 5v5 medals only when both the component and that row exist.
        /// </summary>
        IEnumerator InitDoubleSwordInfoDisplay()
        {
            if (mDoubleSword == null)
            {
                yield return new WaitForEndOfFrame();
                if (mDoubleSwordGO)
                {
                    mDoubleSword = mDoubleSwordGO.GetComponent<HonorMedalDisplay>();
                }
            }

            if (mMyLadder5v5Info == null)
            {
                mMyLadder5v5Info = PlayerHonorSystem.GetInstance().friendMgr.GetFriendHonorInfo(HonorTypeDefine.GOD_KING, UserData.GetInstance().charId);
            }

            if (mDoubleSword != null && mMyLadder5v5Info != null)
            {
                HonorMedalDisplay.HonorMedalParam sword3v3 = new HonorMedalDisplay.HonorMedalParam(PlayerRankTypeDefine.TYPE_LADDER,
                UserData.GetInstance().charLadderValue, mMyLadderInfo.SortRank);
                HonorMedalDisplay.HonorMedalParam sword5v5 = new HonorMedalDisplay.HonorMedalParam(PlayerRankTypeDefine.TYPE_5V5_LADDER,
                    UserData.GetInstance().charLadder5v5Value, mMyLadder5v5Info.SortRank);
                mDoubleSword.InitData(new HonorMedalDisplay.HonorMedalParam[] { sword3v3, sword5v5 });
            }
        }

        /// <summary>
        /// Runs its setup once: after mPopup is found, later calls do nothing. It fills the 3V3/5V5
        /// entries, adds OnPopupChanged, which RemoveListener takes off, and selects index 1.
        /// </summary>
        IEnumerator InitLadderPopup()
        {
            if (mPopup == null)
            {
                yield return new WaitForEndOfFrame();

                if (mLadderPopupGO)
                {
                    mPopup = mLadderPopupGO.GetComponent<PopupMenuPanel>();
                }

                if (mPopup != null)
                {
                    mPopup.ModifyContents(ladderPopupText);
                    mPopup.OnChanged += OnPopupChanged;
                    mPopup.Value = ladderPopupText[1];
                    mPopup.SelectItem(1);
                }
            }
        }

        /// <summary>
        /// Index 0 opens LadderKing and 1 opens Ladder5v5King; any other index keeps the current
        /// page, which SwitchPage still reloads.
        /// </summary>
        private void OnPopupChanged()
        {
            if (mPopup != null)
            {
                int index = mPopup.Index;
                HonorPage page = currentHonorPage;
                if (index == 0)
                {
                    page = HonorPage.LadderKing;

                }
                else if (index == 1)
                {
                    page = HonorPage.Ladder5v5King;
                }

                SwitchPage(page);
            }
        }

        IEnumerator DelayFreshUI()
        {
            yield return new WaitForSeconds(0.1f);
            FreshUI(mRootTrans);
        }

        //NOTE：UIScrollView 强制有大数据时排序问题
        private void FreshUI(Transform root)
        {
            // A missing root is ignored. GetComponentsInChildren without includeInactive finds
            // only active widgets, so only those are marked changed.
            if (root == null)
            {
                return;
            }

            UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                widget.MarkAsChanged();
            }
        }

        //------------------    DataCenter    --------------------
        //friend列表
        private void ShowFriendListInfo(HonorTypeDefine type)
        {
            // Friend data is rebuilt right before reading; the king version reads what
            // OnKingListChanged last built with InitKingInfo.
            dataCtrl.InitFriendInfo(type);

            List<PlayerHonorInfo> list = dataCtrl.GetFriendList(type);
            ShowListInfo(list);

        }

        private void ShowKingListInfo(HonorTypeDefine type)
        {
            List<PlayerHonorInfo> list = dataCtrl.GetKingList(type);
            ShowListInfo(list);
        }

        private void UpdateFriendListInfo(HonorTypeDefine type)
        {
            List<PlayerHonorInfo> list = dataCtrl.GetFriendList(type);
            UpdateListInfo(list);
        }

        private void UpdateKingListInfo(HonorTypeDefine type)
        {
            List<PlayerHonorInfo> list = dataCtrl.GetKingList(type);
            UpdateListInfo(list);
        }

        /// <summary>
        /// Gives the scroll view a new list together with the row callback; UpdateListInfo below
        /// only passes the new list to UpdateDataList. Both turn on per-frame loading.
        /// </summary>
        private void ShowListInfo(List<PlayerHonorInfo> list)
        {
            if (mDynamicSV != null)
            {
                mDynamicSV.InitData(list, new DynamicScrollView<PlayerHonorInfo>.InitDelegateHandler(OnInitItemCallback));
                if (!mIsUpdate)
                {
                    mIsUpdate = true;
                }
            }
        }

        private void UpdateListInfo(List<PlayerHonorInfo> list)
        {
            if (mDynamicSV != null)
            {
                mDynamicSV.UpdateDataList(list);
                if (!mIsUpdate)
                {
                    mIsUpdate = true;
                }
            }
        }

        /// <summary>
        /// The rank type is chosen from the open page: Ladder and LadderKing use the 3v3 ladder
        /// type, Ladder5v5King the 5v5 type, and every other page the honor type. The item is reset
        /// before the new data is shown.
        /// </summary>
        private void OnInitItemCallback(DynamicScrollItem item, PlayerHonorInfo param)
        {
            if (item != null)
            {
                HonorItem honorItem = item.GetComponent<HonorItem>();
                HonorItemParam info = new HonorItemParam ();
                info.data = param;
                if (currentHonorPage == HonorPage.Ladder || currentHonorPage == HonorPage.LadderKing)
                {
                    info.type = PlayerRankTypeDefine.TYPE_LADDER;
                }
                else if (currentHonorPage == HonorPage.Ladder5v5King)
                {
                    info.type = PlayerRankTypeDefine.TYPE_5V5_LADDER;
                }
                else
                {
                    info.type = PlayerRankTypeDefine.TYPE_KING;
                }

                //为了Honor等4种显示方式写成一个预制体准备
                if (honorItem != null)
                {
                    honorItem.Reset();
                    honorItem.ShowItemInfo(info);
                }
            }
        }

        /// <summary>
        /// After a drag, when the vertical offset needed to bring the contents back inside the
        /// panel is below -100, the next part of the open king list is requested. Friend pages make
        /// no request.
        /// </summary>
        private void OnDragFinished()
        {
            if (mPanel != null && mScrollView != null)
            {
                Bounds sb = mScrollView.bounds;
                Vector2 co = mPanel.CalculateConstrainOffset(sb.min, sb.max);
                if (co.y < -100f)
                {
                    if (currentHonorPage == HonorPage.HonorKings)
                    {
                        PlayerHonorSystem.GetInstance().kingMgr.RequestKingList(HonorTypeDefine.ALL_KING);
                    }
                    else if (currentHonorPage == HonorPage.LadderKing)
                    {
                        PlayerHonorSystem.GetInstance().kingMgr.RequestKingList(HonorTypeDefine.LADDER_KING);
                    }
                    else if (currentHonorPage == HonorPage.Ladder5v5King)
                    {
                        PlayerHonorSystem.GetInstance().kingMgr.RequestKingList(HonorTypeDefine.GOD_KING);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first row whose charID matches and whose widget is visible, or null, so
        /// callers skip rows that are off-screen.
        /// </summary>
        public HonorItem GetHonorItem(int charId)
        {
            if (mRootTrans != null)
            {
                for (int i = 0, imax = mRootTrans.childCount; i < imax; ++i)
                {
                    Transform child = mRootTrans.GetChild(i);
                    DynamicScrollItem scrollItem = child.GetComponent<DynamicScrollItem>();
                    HonorItem honorItem = child.GetComponent<HonorItem>();
                    if (scrollItem != null && honorItem != null && honorItem.charID == charId && scrollItem.widget.isVisible)
                    {
                        return honorItem;
                    }
                }
            }
            return null;
        }
    }
}
