/*
 * Drives a cumulative sign-in reward panel: Awake copies UI references from an
 * XDataActivityCumulateSignIn component, sets the title, builds a dynamic scroll view from the
 * AccumulateAwardItem prefab and subscribes to two values on the PackageSystem sign-in manager.
 * The can-get flag swaps the claim button with the got tag. The first got-days notification fills
 * the list once, starting at a computed index, and LateUpdate then lets the scroll view load items
 * each frame. Clicking claim caches the next reward for the acquire-prop panel and then sends the
 * claim request. OnDestroy removes both listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.DataManager.Others;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.UIScript;

public class ActivityCumulateSignIn : MonoBehaviour {

    private UILabel mTitleLb;
    
    private GameObject mGetBtn;

    private GameObject mGotTagObj;

    private UIScrollView mSv;
    /// <summary>
    /// Stays false until ShowListInfo hands data to the scroll view, so LateUpdate does no loading
    /// before then.
    /// </summary>
    private bool mIsLateUpdate = false;
    /// <summary>
    /// Set after the first got-days notification, so later changes of that value never rebuild the
    /// list.
    /// </summary>
    private bool mIsInitList = false;
    private DynamicScrollView<AccumulateAwardData> mDynamicSv;
    public string UIDefine { get; set; }
    
    private void Awake()
    {
        XDataActivityCumulateSignIn XData = gameObject.GetComponent<XDataActivityCumulateSignIn>();
        if (XData != null)
        {
            // Mirrors the enabled flag of the data component. Init still runs when that component
            // is missing, leaving the references null, which InitComponent and InitData check for.
            enabled = XData.enabled;
            mTitleLb = XData.title;
            mGetBtn = XData.getBtn;
            mGotTagObj = XData.gotTag;
            mSv = XData.scrollView;
        }
        Init();
    }
    
    private void OnDestroy()
    {
        RemoveListener();
    }
    
    private void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }
    
    private void Init()
    {
        InitComponent();
        InitData();
        AddListener();
    }
    
    private void InitComponent()
    {
        if (mGetBtn)
        {
            UIEventListener.Get(mGetBtn).onClick = OnClickGet;
        }
        if (mTitleLb)
        {
            mTitleLb.text = UIStringHelper.GetUIStringInfo(3001);
        }
    }
    
    private void InitData()
    {
        GameObject itemObj = (GameObject)cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["AccumulateAwardItem"], typeof(GameObject));
        mDynamicSv = new DynamicScrollView<AccumulateAwardData>();
        if (itemObj != null && mSv != null)
        {
            // Without both the prefab and the scroll view, the dynamic scroll view is created but
            // never initialised, and later InitData calls go to it uninitialised.
            mDynamicSv.Init(itemObj, mSv);
        }
    }
    
    private void AddListener()
    {
        TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.AddListener(OnCanGetStateChanged);
        TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.AddListener(OnCurGotDays);
    }
    private void RemoveListener()
    {
        TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.RemoveListener(OnCanGetStateChanged);
        TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.RemoveListener(OnCurGotDays);
    }
    
    private void OnCanGetStateChanged(bool bCur, bool bLast)
    {
        NGUITools.SetActive(mGetBtn, bCur);
        NGUITools.SetActive(mGotTagObj, !bCur);
    }
    
    private void OnCurGotDays(int iCur, int iLast)
    {
        if (!mIsInitList)
        {
            List<AccumulateAwardData> accumulateList = TSingleton<PackageSystem>.GetInstance().signMgr.accumulateAwardList;
            // OnClickGet uses the got-days count as the index of the next reward. When that reward
            // can be claimed, the list starts there; otherwise it starts one entry earlier.
            // Example: iCur 3 gives start 3 if claimable and 2 if not.
            int startIndex = TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.Value ? iCur : (iCur - 1);
            ShowListInfo(accumulateList, startIndex);
            mIsInitList = true;
        }
    }
    private void ShowListInfo(List<AccumulateAwardData> list, int startIndex)
    {
        if (list == null)
        {
            return;
        }
        
        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, startIndex, OnInitItem);
            mIsLateUpdate = true;
        }
    }
    
    private void OnInitItem(DynamicScrollItem item, AccumulateAwardData info)
    {
        if (item != null && info != null)
        {
            // Names the item by its zero-padded index, so dataIndex 7 becomes "0007".
            item.name = item.dataIndex.ToString("D4");
            AccumulateAwardItem comItem = item.GetComponent<AccumulateAwardItem>();
            if (comItem != null)
            {
                comItem.UpdateItemInfo(info);
            }
        }
    }
    
    private void OnClickGet(GameObject go)
    {
        // The bounds check skips the cache once got-days reaches the list length, but the claim
        // request below is still sent.
        if (TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.Value < TSingleton<PackageSystem>.GetInstance().signMgr.accumulateAwardList.Count)
        {
            AccumulateAwardData data = TSingleton<PackageSystem>.GetInstance().signMgr.accumulateAwardList[TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.Value];
            List<AcquirePropPanel.PropParam> tempPropItemList = new List<AcquirePropPanel.PropParam>();
            AcquirePropPanel.PropParam prop = new AcquirePropPanel.PropParam();
            prop.itemID = data.ItemID;
            prop.itemCount = data.Num;
            prop.endTime = data.TimeLimit;
            tempPropItemList.Add(prop);
            // The reward is queued for AcquirePropPanel before the request is issued.
            AcquirePropPanel.AddCache(tempPropItemList);
        }
        TSingleton<PackageSystem>.GetInstance().signMgr.RequestGetAccumulateAward();
    }
}
