/*
 * Lists store items whose sell type is presell, recommend-discount or limited in a dynamic scroll
 * view of PresellItem cells. Initialize loads the cell prefab and sets up the scroll view. Each
 * Show queries the store data again and hands the list to the scroll view. After that, LateUpdate
 * loads items every frame, and each cell receives its StoreItem through OnInitItem.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

public class PresellPanel : NGUIBasePanel {

    /// <summary>
    /// Looked up in the prefab table when the panel instance is created.
    /// </summary>
    public readonly string itemPath = UIPrefabManager.UIDefine["PresellItem"];
    
    private UILabel mTipLb;
    private UILabel mTimeLb;
    
    private UIScrollView mSv;
    private DynamicScrollView<StoreItem> mDynamicSv;
    
    private List<StoreItem> mStoreList;
    
    private bool mIsLateUpdate = false;
    
    /// <summary>
    /// init
    /// </summary>
    protected override void  Awake()
    {
        XDataPresellPanel XDataPresell = gameObject.GetComponent<XDataPresellPanel>();
        if (XDataPresell != null)
        {
            enabled = XDataPresell.enabled;
            mTipLb = XDataPresell.tip;
            mTimeLb = XDataPresell.time;
            mSv = XDataPresell.scrollView;
        }
        
        // UI references are copied before base.Awake runs.
        base.Awake();
    }
    
    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }
    
    protected override void Initialize()
    {
        base.Initialize();
        
        InitData();
    }
    
    private void InitData()
    {
        GameObject itemObj = (GameObject)cybeZo.FS.LoadUI(itemPath, typeof(GameObject));
        mDynamicSv = new DynamicScrollView<StoreItem>();
        if (itemObj != null && mSv != null)
        {
            mDynamicSv.Init(itemObj, mSv);
        }
    }
    
    public override void Show()
    {
        base.Show();
        InitShow();
    }
    
    private void InitShow()
    {
        InitStoreList();
        ShowListInfo(mStoreList);
    }
    
    private void InitStoreList()
    {
        // Rebuilt on every Show, so store changes made between shows appear in the list.
        mStoreList = TSingleton<GameStoreDataManager>.GetInstance().GetDataListByFunc(delegate(StoreItem store)
        {
            return (store.SellsType == StoreItem.SellType.PRESELL)
                || (store.SellsType == StoreItem.SellType.RECOMMEND_DISCOUNT)
                || (store.SellsType == StoreItem.SellType.LIMITED);
        });
    }
    
    private void ShowListInfo(List<StoreItem> list)
    {
        if (list == null)
        {
            return;
        }
        
        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
    }
    
    private void OnInitItem(DynamicScrollItem item, StoreItem info)
    {
        if (item != null)
        {
            // The index is not zero-padded, so dataIndex 7 becomes "7".
            item.name = item.dataIndex.ToString();
            PresellItem comItem = item.GetComponent<PresellItem>();
            if (comItem != null)
            {
                // A null info is passed on as well, which makes the cell clear itself.
                comItem.ShowItemInfo(info);
            }
        }
    }
}
