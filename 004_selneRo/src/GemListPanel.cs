/*
 * Shows the player's gems grouped by type in a scrolling table, either for equipping onto a page
 * or for upgrading. Show sets the mode and asks GemSystem's itemMgr to rebuild its display set for
 * the chosen level. On first use it defers setup to DelayInit, which caches one GemTypeItem per
 * configured object and hooks the level popup. ShowTypeItemInfo then filters each type's list and
 * hands it to its GemTypeItem, which reports clicks back through OnSelectGemItem and open or close
 * changes through CheckAllTypeState and ResetTable. itemMgr events and the popup keep the view
 * current while the panel is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using ProtoTable;
using selneRo.GameLogic.Others.GemSystem;
using UnityEngine.Events;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.DataManager.UI;

public class GemListPanel : NGUIBasePanel
{
    /// <summary>
    /// Mode the list runs in. Equip hides gems already on the target page and routes the buy button
    /// to onClickBuyGem; any other mode skips that filter and opens the store instead.
    /// </summary>
    public enum ListType
    {
        None,
        Equip,
        Upgrade,
    }

    private int _curGemLv = 0;
    /// <summary> 当前等级 </summary>
    public int currentGemLevel {
        get { return _curGemLv; }
        // Only a real change rebuilds itemMgr's display set, so picking the same popup level again
        // does no work.
        private set { if (_curGemLv != value) { _curGemLv = value; OnGemLevelChanged(); } }
    }

    private GemType _curGemType = GemType.None;
    /// <summary> 当前选择的宝石类型 </summary>
    public GemType currentGemType {
        get { return _curGemType; }
        private set { if (_curGemType != value) { _curGemType = value; } }
    }

    public ListType listType {
        get;
        private set;
    }

    /// <summary>
    /// Raised by OnClickBuyGem only in Equip mode, with the current mode.
    /// </summary>
    public UnityAction<ListType> onClickBuyGem;
    /// <summary>
    /// Raised on every gem pick, even a repeat of the selected one, with the mode and the picked
    /// instance ID.
    /// </summary>
    public UnityAction<ListType, int> onSelectGemItem;

    #region 名字异化
    /// <summary>
    /// Page whose equipped gems GetShowGemList leaves out in Equip mode.
    /// </summary>
    internal int equipPageID { get; set; } // 装载的页面
    #endregion

    #region 表、Xml 、配置
    /// <summary>
    /// Popup labels indexed by gem level; UpdatePopupListContent copies entries 0 to max from here.
    /// </summary>
    string[] GemLevelArray = new string[]
    { 
        UIHelper.getString(311), 
        UIHelper.getString(312), 
        UIHelper.getString(313), 
        UIHelper.getString(314), 
        UIHelper.getString(315), 
        UIHelper.getString(316) 
    };    
    #endregion

    #region 控件、预设对象
    /// <summary>
    /// Last picked GemItem object, kept so its highlight can be cleared on the next pick.
    /// </summary>
    private GameObject mSelectedItemObj;
    #endregion

    #region  成员变量
    private GameObject[] mGemTypeObjs;
    private GemTypeItem[] mTypeItemArray;

    private Dictionary<GemType, GemTypeController> mDicGemType = new Dictionary<GemType, GemTypeController>();

    private GameObject mPopupMenuObj;
    private GameObject mBuyGemBtn;

    //自定义变量
    private PopupMenuPanel mPopupMenuPanel;
    private UITable mTable;

    //标识变量
    private bool mIsInitFinished = false;
    #endregion
    /// <summary>
    /// Setup order: XData supplies the type objects, InitComponent finds the children and wires the
    /// buy button, and AddListener subscribes to itemMgr. The GemTypeItem lookup waits for
    /// DelayInit.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        InitXData();
        
        InitComponent();

        AddListener();
    }

    protected override void OnDestroy()
    {
        // Drops the itemMgr handlers and, if DelayInit ran, the popup handler, so the singleton
        // keeps no link to a destroyed panel.
        RemoveListener();

        base.OnDestroy();
    }

    void InitXData()
    {
        // Optional per-object config; without it mGemTypeObjs stays null and no type rows are ever
        // shown.
        XDataGemListPanel data = this.GetComponent<XDataGemListPanel>();
        if (data != null)
        {
            this.enabled = data.enabled;

            mGemTypeObjs = data.GemTypes;
        }
    }

    void InitComponent()
    {
        Transform tfBefore = this.transform;
        mPopupMenuObj = UITools.GetUIGameObject(tfBefore, "Anchor_Right/PopupMenuPanel");

        mTable = UITools.GetUIComponent<UITable>(tfBefore, "Anchor_Right/ListPanel/Table");
        mSv = UITools.GetUIComponent<UIScrollView>(tfBefore, "Anchor_Right/ListPanel");
        mBuyGemBtn = UITools.GetUIGameObject(tfBefore, "Anchor_Right/GetGemButton");
        // The handler is set here once; the button's visibility is managed by CheckAllTypeState.
        if (mBuyGemBtn) { UIEventListener.Get(mBuyGemBtn).onClick = OnClickBuyGem; }
    }

    IEnumerator DelayInit()
    {
        // Runs at the end of the frame after the first Show; until mIsInitFinished is set, Show
        // only records the mode.
        yield return new WaitForEndOfFrame();

        if (mGemTypeObjs != null)
        {
            int iLength = mGemTypeObjs.Length;
            // Keeps the configured order, which is the order rows are refreshed and searched by
            // GetTypeItem.
            mTypeItemArray = new GemTypeItem[iLength];
            for (int i = 0; i < iLength; i++)
            {
                mTypeItemArray[i] = mGemTypeObjs[i].GetComponent<GemTypeItem>();
            }
        }

        if (mPopupMenuPanel == null)
        {
            if (mPopupMenuObj) { mPopupMenuPanel = mPopupMenuObj.GetComponent<PopupMenuPanel>(); }
            if (mPopupMenuPanel != null)
            {
                // Subscribed only while mPopupMenuPanel is still null, so a second DelayInit run
                // does not add the handler twice.
                mPopupMenuPanel.OnChanged += OnPopupChanged;
            }
        }
        mIsInitFinished = true;

        // Fills the rows for the mode Show stored, then sizes the level popup to the owned gems.
        ShowTypeItemInfo();
        UpdatePopupListContent();
    }

    public void Show(ListType type)
    {
        base.Show();

        // Rebuilds the display set for the current level on every Show, before any row is read.
        cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.UpdateShowGemDict(currentGemLevel);

        if (mIsInitFinished)
        {
            // Switching modes puts the popup back on its first entry.
            if (listType != type && mPopupMenuPanel != null)
            {
                mPopupMenuPanel.SelectIndex(0);
            }
            listType = type;
            ShowTypeItemInfo();
        }
        else
        {
            listType = type;
            // Coroutines cannot start on an inactive object, so an inactive panel stays
            // uninitialised until a later Show while active.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("DelayInit");
            }
        }

        // The scroll view returns to its start on every Show.
        ResetScorllView();
    }
    ///<summary>
    /// 更新物品列表
    /// </summary>
    public void ShowTypeItemInfo()
    {   
        // Nothing to fill before DelayInit has run.
        if (mTypeItemArray == null) { return; }

        for (int i = 0; i < mTypeItemArray.Length; i++)
        {
            // Each row gets its type's list from itemMgr after the mode filter; a null list makes
            // the row hide its switch and close.
            List<GemInstanceItemInfo> list = GetShowGemList(cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.GetShowGemList(mTypeItemArray[i].itemType));
            mTypeItemArray[i].Show(list, listType);
        }
        // Button visibility and layout are updated once, after all rows have changed.
        CheckAllTypeState();
        ResetTable();
    }
    ///<summary>
    /// 打开一个类型的item
    /// </summary>
    /// <param name="type"></param>
    public void OpenTypeItem(GemType type)
    {
        GemTypeItem item = GetTypeItem(type);
        // Rows with no gems are never opened, but the others are still closed, so the result can
        // be every row closed.
        if (item != null && item.hasItem && !item.isOpen)
        {
            item.SetState(true);
        }
        CloseAllTypeItemWithout(type);
    }
    ///<summary>
    /// 关闭一个类型以外的所有类型item
    /// </summary>
    /// <param name="type"></param>
    public void CloseAllTypeItemWithout(GemType type)
    {
        if (mTypeItemArray != null)
        {
            for (int i = 0; i < mTypeItemArray.Length; i++)
            {
                // Empty rows are left as they are.
                if (mTypeItemArray[i].itemType != type && mTypeItemArray[i].hasItem && mTypeItemArray[i].isOpen)
                {
                    mTypeItemArray[i].SetState(false);
                }
            }
        }
    }

    /// <summary>
    /// 设置宝石类型的状态为打开状态或者关闭
    /// </summary>
    /// <param name="type">宝石类型</param>
    /// <param name="bOpen"></param>
    public void SetTypeItemState(GemType type, bool bOpen)
    {
        GemTypeItem item = GetTypeItem(type);
        if (item != null && item.hasItem)
        {
            // SetState is called only on a real change, which keeps CheckAllTypeState and the
            // re-layout from running needlessly.
            if ((bOpen && !item.isOpen) || (!bOpen && item.isOpen))
            {
                item.SetState(bOpen);
            }
        }
    }
    #region list: get filter
    private List<GemInstanceItemInfo> GetShowGemList(List<GemInstanceItemInfo> list)
    {
        // null passes through so GemTypeItem.Show can hide the row; otherwise a new list is
        // returned and itemMgr's list is left untouched.
        if (list == null) { return null; }
        List<GemInstanceItemInfo> newList = new List<GemInstanceItemInfo>();
        if (listType == ListType.Equip)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Example: with equipPageID 3, a gem for which IsEquipInPage(3) is true is dropped
                // and every other gem stays.
                if (!list[i].IsEquipInPage(equipPageID))
                {
                    newList.Add(list[i]);
                }
            }
        }
        else
        {
            newList.AddRange(list);
        }
        return newList;
    }
    #endregion

    void OnGemLevelChanged()
    {
        // The panel redraws when itemMgr raises onShowGemListChanged, which is handled by
        // OnShowGemListChanged.
        cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.UpdateShowGemDict(currentGemLevel);
    }

    void UpdatePopupListContent()
    {
        if (mPopupMenuPanel != null)
        {
            // Example: if the highest owned level is 2, the popup gets three entries,
            // GemLevelArray[0] to [2], and the popup index is later used as the level.
            int max = cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.GetMaxLevelOfOwnGem();
            int length = max + 1;
            String[] popupList = new String[length];
            for (int i = 0; i < length; i++)
            {
                popupList[i] = GemLevelArray[i];
            }
            mPopupMenuPanel.ModifyContents(popupList);
        }
    }

    #region show and reset
    ///<summary>
    /// 重排
    /// </summary>
    public void ResetTable()
    {
        if (mTable != null)
        {
            // NGUI lays the table out again on its next update, not right away.
            mTable.repositionNow = true;
        }
    }

    private UIScrollView mSv;
    private void ResetScorllView()
    {
        if (mSv)
        {
            mSv.ResetPosition();
        }
    }

    /// <summary>
    /// 检查所有类型宝石项是否都没打开
    /// </summary>
    public void CheckAllTypeState()
    {
        // Stays false while rows are not loaded, so the buy button stays hidden until DelayInit
        // has run.
        bool state = false;
        if (mTypeItemArray != null)
        {
            int i = 0;
            for (; i < mTypeItemArray.Length; i++)
            {
                if (mTypeItemArray[i].isOpen && mTypeItemArray[i].hasItem)
                {
                    break;
                }
            }
            // The loop ran to the end, so no row is both open and filled; only then is the buy
            // button shown.
            if (i >= mTypeItemArray.Length)
            {
                state = true;
            }
        }
        UITools.SetActive(mBuyGemBtn, state);
    }

    /// <summary>
    /// 选中某个宝石项
    /// </summary>
    /// <param name="go">宝石项gameObject</param>
    /// <param name="insId">宝石实例ID</param>
    internal void OnSelectGemItem(GameObject go, int insId)
    {
        // Picking the same object again skips the highlight swap but still raises onSelectGemItem.
        if (mSelectedItemObj != go)
        {
            GemItem item;
            if (mSelectedItemObj != null)
            {
                item = mSelectedItemObj.GetComponent<GemItem>();
                if (item != null) { item.OnSelected(false); }
            }

            item = go.GetComponent<GemItem>();
            if (item != null) { item.OnSelected(true); }

            mSelectedItemObj = go;
        }

        if (onSelectGemItem != null)
        {
            onSelectGemItem(listType, insId);
        }

        ResetTable();
    }
    #endregion

    #region listener
    private void AddListener()
    {
        GemSystem system = cybeZo.TSingleton<GemSystem>.GetInstance();
        system.itemMgr.onShowGemListChanged += OnShowGemListChanged;
        system.itemMgr.onOwnGemCountChanged += OnOwnGemCountChanged;
        system.itemMgr.onOwnGemInfoChanged += OnOwnGemInfoChanged;
    }

    private void RemoveListener()
    {
        GemSystem system = cybeZo.TSingleton<GemSystem>.GetInstance();
        system.itemMgr.onShowGemListChanged -= OnShowGemListChanged;
        system.itemMgr.onOwnGemCountChanged -= OnOwnGemCountChanged;
        system.itemMgr.onOwnGemInfoChanged -= OnOwnGemInfoChanged;
        if (mPopupMenuPanel != null)
        {
            mPopupMenuPanel.OnChanged -= OnPopupChanged;
        }
    }

    void OnOwnGemCountChanged()
    {
        // Events are ignored while the panel is hidden; Show rebuilds the state when it reappears.
        if (!gameObject.activeInHierarchy) { return; }
        UpdatePopupListContent();
        // Refreshes the popup range first, then the display set for the current level.
        cybeZo.TSingleton<GemSystem>.GetInstance().itemMgr.UpdateShowGemDict(currentGemLevel);
    }

    void OnOwnGemInfoChanged(int insId)
    {
        if (!gameObject.activeInHierarchy) { return; }
        // The instance ID is not used; any change redraws every row.
        OnShowGemListChanged();
    }

    void OnShowGemListChanged()
    {
        if (!gameObject.activeInHierarchy) { return; }
        ShowTypeItemInfo();
    }

    void OnPopupChanged()
    {
        if (mPopupMenuPanel != null)
        {
            // Setting the property rebuilds itemMgr's display set only if the index differs from
            // the current level.
            currentGemLevel = mPopupMenuPanel.Index;
        }
    }

    void OnClickBuyGem(GameObject go)
    {
        // In Equip mode the owner handles buying; otherwise the store is told to open on the jewel
        // tab and the game state switches to the store.
        if (listType == ListType.Equip)
        {
            if (onClickBuyGem != null)
            {
                onClickBuyGem(listType);
            }
        }
        else
        {
            cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Jewel;
            cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GAME_STATE_STORE);
        }
    }
    #endregion

    public GemTypeItem GetTypeItem(GemType type)
    {
        // Returns the first row with this type, or null before DelayInit or when no row matches.
        if (mTypeItemArray == null) { return null; }
        for (int i = 0; i < mTypeItemArray.Length; i++)
        {
            if (mTypeItemArray[i].itemType == type)
            {
                return mTypeItemArray[i];
            }
        }
        return null;
    }

}
