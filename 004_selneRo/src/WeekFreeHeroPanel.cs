/*
 * Lists the heroes that are free this week and shows the free period as a date range. On Show, the
 * code rebuilds freeHeroList by filtering the store's hero items through WeekFreeHeroManager. It
 * then passes the list to a DynamicScrollView whose rows are WeekFreeHeroItem components, filled
 * by OnInitItemCallback. The scroll view is created lazily, the first time a non-empty list is
 * shown. After that, LateUpdate calls DynamicLoad every frame, and delayed coroutines refresh the
 * root's layout after data changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager.UI;
using selneRo.Project.UIScript;
using selneRo.GameLogic.Others.WeekFree;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using PlayerUIManager;

public class WeekFreeHeroPanel : NGUIBasePanel {

    public UILabel freeTimeLabel;

    public Transform freeHeroRoot;
    public GameObject freeHeroItemPrefab;
    DynamicScrollView<StoreItem> mDynamicSV;
    UIScrollView mScrollView;
    /// <summary>
    /// Set on the first InitData or UpdateDataList call and never cleared. From then on, LateUpdate
    /// keeps calling DynamicLoad, including after Hide.
    /// </summary>
    bool mIsUpdate = false;
    /// <summary>
    /// Guards the one-time prefab load and scroll view creation in showItemList.
    /// </summary>
    bool isInit;

    private List<StoreItem> freeHeroList = new List<StoreItem>();

	
	protected override void Awake () 
    {
        XDataWeekFreeHeroPanel item = GetComponent<XDataWeekFreeHeroPanel>();
        if (item != null)
        {
            enabled = item.enabled;
            freeTimeLabel = item.freeTimeLabel;
            // freeHeroItemPrefab is not copied here. Init assigns it when the list is first shown.
            freeHeroRoot = item.freeHeroRoot;
        }

        base.Awake();
	}

    public override void Show()
    {
        base.Show();

        // The list must be filled before UpdateItemList reads freeHeroList. When no hero is free,
        // the list is neither shown nor updated.
        GetWeekFreeHero();

        UpdateItemList();

        StartCoroutine(FreshDiscountUI());
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    void Init()
    {
        freeHeroItemPrefab = (GameObject)FS.LoadUI(UIPrefabManager.UIDefine["WeekFreeHeroItem"], typeof(GameObject));

        // Must run before mDynamicSV.Init below, which receives mScrollView. If freeHeroRoot is
        // missing, mScrollView stays null.
        InitDate();

        mDynamicSV = new DynamicScrollView<StoreItem>();

        if (mDynamicSV != null)
            mDynamicSV.Init(freeHeroItemPrefab, mScrollView, null);
    }

    void InitDate()
    {
        if (freeHeroRoot)
        {
            mScrollView = freeHeroRoot.GetComponent<UIScrollView>();

        }
    }

    private IEnumerator FreshDiscountUI()
    {
        yield return new WaitForSeconds(0.1f);

        UIHelper.FreshUI(freeHeroRoot);
    }

    void LateUpdate()
    {
        if (mIsUpdate)
        {
            if (mDynamicSV != null)
                mDynamicSV.DynamicLoad();
        }
    }

    void ShowListInfo(List<StoreItem> list)
    {
        if (mDynamicSV != null)
        {
            mDynamicSV.InitData(list, OnInitItemCallback);

            if (!mIsUpdate)
                mIsUpdate = true;
        }

    }

    void UpdateListInfo(List<StoreItem> list)
    {
        if (mDynamicSV != null)
        {
            mDynamicSV.UpdateDataList(list, true);

            if (!mIsUpdate)
                mIsUpdate = true;
        }

    }

    void OnInitItemCallback(DynamicScrollItem item, StoreItem param)
    {
        if (item != null)
        {
            WeekFreeHeroItem gameItem = item.GetComponent<WeekFreeHeroItem>();
            gameItem.UpdateItemInfo(param);
        }
    }

    void showItemList(List<StoreItem> listItem)
    {
        if (listItem == null)
        {
            return;
        }

        // On the first call the list is initialised with InitData and then passed again to
        // UpdateListInfo below, with the same data.
        if (!isInit)
        {
            Init();

            isInit = true;

            ShowListInfo(listItem);
        }

        UpdateListInfo(listItem);

        mDynamicSV.ResetPosition();

        // The layout refresh waits 0.05 s. Show also starts FreshDiscountUI, which waits 0.1 s, so
        // a non-empty list causes two refreshes per Show.
        StartCoroutine(_DelayFreshUI(0.05f));
    }

    IEnumerator _DelayFreshUI(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (freeHeroRoot)
            UIHelper.FreshUI(freeHeroRoot);
    }

    private void UpdateItemList()
    {
        if (freeHeroList != null && freeHeroList.Count > 0)
        {
            showItemList(freeHeroList);
        }
    }

    private void GetWeekFreeHero()
    {
        // Cleared first so that repeated Show calls do not add the same heroes again.
        freeHeroList.Clear();

        IList<StoreItem> shopItemList = TSingleton<GameStoreDataManager>.GetInstance().GetItemTypeList(StoreItem.BelongingType.Hero);

        for (int i = 0; i < shopItemList.Count; i++)
        {
            // The free-hero check uses the store item's ID, not its ItemID.
            bool isWeekFreeHero = TSingleton<WeekFreeHeroManager>.GetInstance().IsWeekFreeHero(shopItemList[i].ID);

            if (isWeekFreeHero)
            {
                freeHeroList.Add(shopItemList[i]);
            }
        }

        // The date label changes only when at least one hero is free. Otherwise it keeps its
        // earlier text.
        if (freeHeroList.Count > 0)
        {
            GetDateTime();
        }
    }

    private void GetDateTime()
    {
        System.DateTime endTime = TSingleton<WeekFreeHeroManager>.GetInstance().FreeEndTime();

        // Returning here also avoids subtracting six days from DateTime.MinValue, which would
        // throw.
        if (endTime <= System.DateTime.MinValue)
        {
            return;
        }

        // The start is six days before the end, so the range covers seven calendar days. For
        // example, an end on the 14th gives a start on the 8th.
        System.DateTime startTime = GetStartTime(endTime, 6);

        if (freeTimeLabel)
        {
            // Month and day are zero-padded to two digits, and the year is printed as it is.
            freeTimeLabel.text = string.Format("{0}/{1}/{2} ~ {3}/{4}/{5}", startTime.Year, startTime.Month.ToString("D2"), startTime.Day.ToString("D2")
                                                , endTime.Year, endTime.Month.ToString("D2"), endTime.Day.ToString("D2"));
        }
    }

    System.DateTime GetStartTime(System.DateTime mendTime, int dayNum)
    {
        // Only whole days are subtracted, so the start keeps the end time's time of day.
        System.TimeSpan ts = new System.TimeSpan(dayNum, 0, 0, 0);

        return mendTime - ts;
    }

}
