/*
 * Shows one page of a kings activity and keeps its items in step with the kings manager in the
 * package system. Show(page) stores the page index and copies that page's activity list. It then
 * shifts the item grid horizontally by page and fills one child per entry through SendMessage. It
 * also sets the description and shows either a fixed date range or a countdown that refreshes
 * every second. Initialize looks up the widgets, subscribes to activityInfoChanged and loads the
 * item prefab; OnDestroy unsubscribes. When an activity changes, the matching item gets its new
 * state, and on two page types a guide dialog follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using cybeZo;

public class ActivityKingsSkinPanel : NGUIBasePanel {

    /// <summary>
    /// Page index passed to Show; it is cast to PackageType to choose the grid offset and which
    /// guide dialog follows a state change.
    /// </summary>
    public int page { get; private set; }

    private UILabel mDescLb;
    private UILabel mTimeLb;
    private UIGrid mGrid;
    private Transform mItemRoot;
    private GameObject mItemPrefab;

    private bool mIsInit = false;

    /// <summary>
    /// Copy of the current page's activity list, cleared and refilled on each show; if the page's
    /// list is null, the previous contents stay and are drawn again.
    /// </summary>
    private List<KingsActivityInfo> mInfoList = new List<KingsActivityInfo>();

    protected override void Awake() {
        base.Awake();
    }

    public void Show(int page) {
        base.Show();
        this.page = page;
        InitWhenShow(page);
    }

    public override bool Hide() {
        return base.Hide();
    }

    protected override void Initialize() {
        base.Initialize();

        InitComponent();
        AddListener();
        InitData();
    }

    protected override void OnDestroy() {
        RemoveListener();
        base.OnDestroy();
    }

    private void InitComponent() {
        Transform trans = transform;
        mDescLb = this.GetComponent<UILabel>("Scroll View/Label_2");
        mTimeLb = this.GetComponent<UILabel>("Label_1");
        // mGrid and mItemRoot refer to the same "Center/Grid" node: one for layout, one for
        // reaching its children.
        mGrid = this.GetComponent<UIGrid>("Center/Grid");
        mItemRoot = this.GetComponent<Transform>("Center/Grid");
    }

    private void AddListener() {
        TSingleton<PackageSystem>.GetInstance().kingsMgr.activityInfoChanged += OnNotifyChanged;
    }

    private void RemoveListener() {
        TSingleton<PackageSystem>.GetInstance().kingsMgr.activityInfoChanged -= OnNotifyChanged;
    }

    private void InitData() {
        // Template for item rows; until it is loaded, ShowListInfo returns without drawing
        // anything.
        mItemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["BackActiveItem"], typeof(GameObject));
    }

    #region 界面显示操作
    private void InitWhenShow(int page) {
        // The dictionary indexer throws KeyNotFoundException for an unknown page, so the null
        // check below only covers a null value stored under the key.
        KingsActivityPage pageData = TSingleton<PackageSystem>.GetInstance().kingsMgr.pageDict[page];
        if(pageData != null)
        {
            List<KingsActivityInfo> listInfo = pageData.activityList;
            if (listInfo != null)
            {
                mInfoList.Clear();
                mInfoList.AddRange(listInfo);
            }

            // SetAwardTransformInfo reads the page property, so page must already be set, which
            // Show does before calling here.
            SetAwardTransformInfo((PackageType)page);
            ShowListInfo(mInfoList);

            if (mDescLb) mDescLb.text = pageData.desc;
            ShowActivityTime(pageData.beginTime, pageData.endTime);
        }
    }
    private void ShowActivityTime(DateTime beginTime, DateTime endTime) {
        // One server branch shows a static range from string 608 with both dates as yyyy/MM/dd;
        // otherwise a live countdown to endTime is started.
        if (ServerInfoManager.GetInstance().IsChina) {
            if (mTimeLb) mTimeLb.text = string.Format(UIStringHelper.GetUIStringInfo(608), beginTime.ToString("yyyy/MM/dd"), endTime.ToString("yyyy/MM/dd"));
        }
        else if (gameObject.activeSelf) {
            // Stopping by name first keeps a single countdown running when the panel is shown
            // again; the string form is what lets StopCoroutine find it. StartCoroutine is only
            // attempted while the object is active.
            StopCoroutine("TimeCountDown");
            StartCoroutine("TimeCountDown", endTime);
        }
    }

    /// <summary>
    /// Rebuilds the remaining-time text once a second until the coroutine is stopped or the object
    /// is deactivated. Zero days, hours or minutes are left out, but seconds always appear. For
    /// example, 1 day 0 h 0 min 5 s gives "1"+s282+"5"+s285, prefixed by s937. When GetRemainTime
    /// returns TimeSpan.MaxValue, the loop ends without writing the label.
    /// </summary>
    private IEnumerator TimeCountDown(DateTime time) {
        while (true) {
            TimeSpan remainTime = ActiveProfilePanel.GetRemainTime(time);
            string strTime = string.Empty;
            if (remainTime >= TimeSpan.MaxValue) {
                strTime = UIHelper.getString(843);
                yield break;
            }
            int day = remainTime.Days;
            if (day > 0) {
                strTime += day + UIStringHelper.GetUIStringInfo(282);
            }
            int hour = remainTime.Hours;
            if (hour > 0) {
                strTime += hour + UIStringHelper.GetUIStringInfo(283);
            }
            int minute = remainTime.Minutes;
            if (minute > 0) {
                strTime += minute + UIStringHelper.GetUIStringInfo(284);
            }
            strTime += remainTime.Seconds + UIStringHelper.GetUIStringInfo(285);
            if (mTimeLb) mTimeLb.text = UIStringHelper.GetUIStringInfo(937) + strTime;
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion
    #region 列表信息显示操作
    private void ShowListInfo(List<KingsActivityInfo> list) {
        if (list == null) {
            Debug.LogError("The list is null!");
            return;
        }

        int totalCount = list.Count;

        if (mItemRoot == null  || mItemPrefab == null) return;

        // GetChild(i) below needs at least totalCount children under mItemRoot after this call.
        UIHelper.PreparePrefab(mItemRoot, totalCount, mItemPrefab);
        for (int i = 0, cnt = totalCount; i < cnt; i++) {
            Transform child = mItemRoot.GetChild(i);

            // Zero-padded four-digit names, e.g. index 7 becomes "0007", so the name order follows
            // the list order.
            child.name = i.ToString("D4");

            if (i > totalCount) 
                break;
            // Delivers the entry to any ShowItemInfo method on the child; DontRequireReceiver
            // avoids an error if none exists.
            child.gameObject.SendMessage("ShowItemInfo", list[i], SendMessageOptions.DontRequireReceiver);
            
        }
        if (mGrid != null) {
            // Lays the children out again after their contents have changed.
            mGrid.Reposition();
        }
    }

    /// <summary>
    /// Moves only the x position, to -20 for KingsPharah and -222 for every other page; y and z are
    /// kept.
    /// </summary>
    private void SetAwardTransformInfo(PackageType type) {
        if (mItemRoot != null) {
            if (page == (int)PackageType.KingsPharah) {
                mItemRoot.localPosition = new Vector3(-20, mItemRoot.localPosition.y, mItemRoot.localPosition.z);
            }
            else {
                mItemRoot.localPosition = new Vector3(-222, mItemRoot.localPosition.y, mItemRoot.localPosition.z);
            }
        }
    }
    #endregion

    /// <summary>
    /// Does nothing unless the item is among the current children and the manager has info with
    /// data for the ID. Otherwise the state is always updated, and ProfileSkin and KingsPharah
    /// pages then show their guide dialog; other pages get the state update only.
    /// </summary>
    private void OnNotifyChanged(int id) {
        ActivityKingsSkinItem item = GetItemByID(id);
        KingsActivityInfo activityInfo = TSingleton<PackageSystem>.GetInstance().kingsMgr.GetInfoByID(id);

        if(item != null && activityInfo != null && activityInfo.data != null)
        {
            item.SetItemState(activityInfo.state);

            if(page == (int)PackageType.ProfileSkin)
            {
                GuideAngelWeapon(activityInfo.state, activityInfo.data.heroID, item);
            }
            else if(page == (int)PackageType.KingsPharah)
            {
                GuidBuy(activityInfo.state, activityInfo.data.heroID, item);
            }
        }
    }

    /// <summary>
    /// Shows an OK dialog only for StateNotLife (609) and StateGot (606); any other state shows
    /// nothing.
    /// </summary>
    private void ShowMessage(KingsActivityInfo.State state) {
        string msgString = string.Empty;
        if (state == KingsActivityInfo.State.StateNotLife) {
            msgString = UIStringHelper.GetUIStringInfo(609);
        }
        else if (state == KingsActivityInfo.State.StateGot) {
            msgString = UIStringHelper.GetUIStringInfo(606);
        }

        if (!string.IsNullOrEmpty(msgString)) {
            MessageOKPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
            panel.ShowMessage(msgString, MessageTipType.Default);
        }
    }

    /// <summary>
    /// StateNotLife is checked first, so ownership is not consulted in that case. Both StateNotLife
    /// (611) and an owned hero (612) get a dialog whose callback runs item.GuideAngelWeapon.
    /// Otherwise 613 is shown without a callback, and only if the string is not empty.
    /// </summary>
    private void GuideAngelWeapon(KingsActivityInfo.State state, int heroId, ActivityKingsSkinItem item)
    {
        if (item == null) return;

        string msgString = string.Empty;

        if(state == KingsActivityInfo.State.StateNotLife)
        {
            msgString = UIStringHelper.GetUIStringInfo(611);
            MessageOKPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
            panel.ShowMessage(msgString, delegate()
            {
                item.GuideAngelWeapon();
            },MessageTipType.Long);
        }
        else if(IsOwnHero(heroId))
        {
            msgString = UIStringHelper.GetUIStringInfo(612);
            MessageOKPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
            panel.ShowMessage(msgString, delegate() { item.GuideAngelWeapon(); },MessageTipType.Long);
        }
        else
        {
            msgString = UIStringHelper.GetUIStringInfo(613);
            if(!string.IsNullOrEmpty(msgString))
            {
                MessageOKPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
                panel.ShowMessage(msgString,MessageTipType.Long);
            }
            
        }
    }

    /// <summary>
    /// StateNotLife shows 1174 with only an OK button. Any other state shows 1175 in a check dialog
    /// with labels 107 and 64; the first callback runs item.GuideBuy and the second is null.
    /// </summary>
    private void GuidBuy(KingsActivityInfo.State state, int heroId, ActivityKingsSkinItem item)
    {
        if (item == null) return;

        string msgString = string.Empty;

        if(state == KingsActivityInfo.State.StateNotLife)
        {
            msgString = UIStringHelper.GetUIStringInfo(1174);
            MessageOKPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
            panel.ShowMessage(msgString, MessageTipType.Long);
        }
        else
        {
            
            msgString = UIStringHelper.GetUIStringInfo(1175);
            MessageCheckPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true);
            panel.ShowMessage(msgString,UIStringHelper.GetUIStringInfo(107), UIStringHelper.GetUIStringInfo(64), delegate()
            {
                item.GuideBuy();
            }, null, MessageTipType.Long);
        }
    }

    private bool IsOwnHero(int heroId)
    {
        // Ownership is looked up under the Kings belonging type, keyed by the hero ID.
        return UserItemOwnStateMgr.GetInstance().GetItemOwnState(StoreItem.BelongingType.Kings, heroId);
    }

    /// <summary>
    /// Scans the children in order and returns the first item whose ID matches; returns null if the
    /// root is missing or nothing matches.
    /// </summary>
    private ActivityKingsSkinItem GetItemByID(int Id) {
        if(mItemRoot != null)
        {
            for (int i = 0, count = mItemRoot.childCount; i < count; i++)
            {
                Transform child = mItemRoot.GetChild(i);
                if (child != null)
                {
                    ActivityKingsSkinItem itemComponet = child.GetComponent<ActivityKingsSkinItem>();
                    if (itemComponet != null && itemComponet.ID == Id)
                    {
                        return itemComponet;
                    }
                }
            }
        }

        return null;
    }
}
