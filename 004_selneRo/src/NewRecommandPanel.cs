/*
 * Lists the recommendation entries tagged SecondEligible as NewRecommendItem cells in a
 * dynamically loaded scroll view. Initialize reads the scroll view, prepares the scroll helper
 * with the cell prefab, builds the list and subscribes to list changes and purchase results, which
 * OnDestroy removes again. The list is re-bound when the panel is enabled, or, while it is active,
 * when the list changes or a purchase succeeds, and from then on LateUpdate calls DynamicLoad
 * every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.UIScript;

public class NewRecommandPanel : NGUIBasePanel
{
    UIScrollView mSv;
    StoreMenuPanel mMenuPanel;

    /// <summary>
    /// Filled by UpdateStoreList and handed to the scroll helper by ShowList.
    /// </summary>
    List<StoreItem> mStoreList = new List<StoreItem>();
    List<RecommendStoreItem> mRecommendList;
    DynamicScrollView<StoreItem> mDynamicSv = new DynamicScrollView<StoreItem>();
    /// <summary>
    /// Set by ShowList; until then LateUpdate does not call DynamicLoad.
    /// </summary>
    private bool mIsLateUpdate;
    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitData();

        AddListener();
    }

    /// <summary>
    /// The store singletons keep delegates to this panel until they are removed here.
    /// </summary>
    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    void InitXData()
    {
        XDataNewRecommandPanel xdata = GetComponent<XDataNewRecommandPanel>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mSv = xdata.scrollView;
        }
    }

    /// <summary>
    /// Uses mSv set by InitXData; when the prefab or scroll view is absent, the helper stays
    /// uninitialised while the list is still filled.
    /// </summary>
    void InitData()
    {
        GameObject go = cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["NewRecommendItem"], typeof(GameObject)) as GameObject;
        if (mDynamicSv != null && go != null && mSv != null)
        {
            mDynamicSv.Init(go, mSv);
        }
        UpdateStoreList();
    }

    /// <summary>
    /// Re-binds the list on every enable, so changes made while the panel was hidden appear, then
    /// points WeaponViewCamera at this panel's view markers.
    /// </summary>
    void OnEnable()
    {
        ShowList();
        SetWeaponCamera(transform);

    }

    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv !=null)
        {
            mDynamicSv.DynamicLoad();
        }

    }

    void ShowList()
    {
        if (mStoreList != null && mDynamicSv != null)
        {
            mDynamicSv.InitData(mStoreList, OnInitItem);
        }
        mIsLateUpdate = true;
        if(mDynamicSv != null)
        {
            mDynamicSv.ResetPosition();
        }
        
    }

    void OnInitItem(DynamicScrollItem item, StoreItem info)
    {
        if (item != null)
        {
            // Zero-pads the data index to four digits, e.g. 12 becomes "0012".
            item.name = item.dataIndex.ToString("D4");
            NewRecommendItem script = item.GetComponent<NewRecommendItem>();

            if (script != null)
            {
                script.ShowInfo(info);
            }
        }
    }

    void SetWeaponCamera(Transform weaponRoot)
    {
        if (weaponRoot == null) return;

        Transform viewTopLeft = weaponRoot.Find("ViewTopLeft");
        Transform viewBottomRight = weaponRoot.Find("ViewBottomRight");
        Transform cameraView = weaponRoot.Find("CameraView");

        if (WeaponViewCamera.Instance != null)
        {
            WeaponViewCamera.Instance.SetViewParam(viewTopLeft, viewBottomRight, cameraView);
        }
    }

    void AddListener()
    {
        RecommendStoreMgr recommendStoreMgr = cybeZo.TSingleton<StoreSystem>.GetInstance().recommendStoreMgr;
        recommendStoreMgr.onStoreListChanged += OnStoreListChanged;

        GameStoreStrategy.AddBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);
    }

    void RemoveListener()
    {
        RecommendStoreMgr recommendStoreMgr = cybeZo.TSingleton<StoreSystem>.GetInstance().recommendStoreMgr;
        recommendStoreMgr.onStoreListChanged -= OnStoreListChanged;

        GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);
    }

    /// <summary>
    /// The list is always rebuilt, but it is only re-bound when the panel is active; otherwise the
    /// next OnEnable binds it.
    /// </summary>
    void OnStoreListChanged()
    {
        UpdateStoreList();

        if (this.gameObject.activeInHierarchy)
        {
            ShowList();
        }
    }

    /// <summary>
    /// Only a purchase with no error re-binds the list, so each cell can refresh its owned state.
    /// </summary>
    void OnNotifyBuyItemResult(int buyId, ErrorData error, int count)
    {
        if (!gameObject.activeInHierarchy) return;

        if (error == null)
        {
            ShowList();
        }
    }

    /// <summary>
    /// Recommendations are ordered by descending sort, e.g. 2, 8, 4 becomes 8, 4, 2. Each one is
    /// then mapped to a selling store entry with the same ItemID, and entries with no match are
    /// skipped.
    /// </summary>
    void UpdateStoreList()
    {
        mRecommendList = StoreSystem.GetInstance().recommendStoreMgr.GetStoreItemListByFunc(item =>
        {
            return item.IsValidTag(BaseStoreItem.Tag.SecondEligible);
        });

        mStoreList.Clear();
        if (mRecommendList != null)
        {
            mRecommendList.Sort((a, b) => a.sort.CompareTo(b.sort) * -1);
            for (int i = 0; i < mRecommendList.Count; i++)
            {
                StoreItem storeItem = GameStoreDataManager.GetInstance().GetDataByFunc(item =>
                {
                    return item.OnSell == StoreItem.OnSellType.Selling && item.ItemID == mRecommendList[i].itemID;
                });

                if (storeItem != null)
                {
                    mStoreList.Add(storeItem);
                }
            }
        }
    }
}
