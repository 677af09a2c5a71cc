/*
 * Drives an NGUI scroll list. For each item type and datum, it reuses or instantiates a
 * DragPanelItem child under one root and fills it. It then hides the pooled items left unused and
 * repositions the root's grid or table. Pooled items carry a Used/Unused flag that each update
 * resets before handing them out again, and _curShowItems lists those shown by the last update, in
 * data order. The WaitAndUpdateItems coroutines destroy all children first and rebuild at frame
 * end without reuse.
 */
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using UnityEngine;

public class DragPanelManager
{
    /// <summary>
    /// Every DragPanelItem managed under the root, shown or hidden; children already present at
    /// construction join it.
    /// </summary>
    private List<DragPanelItem> _itemCachePool = new List<DragPanelItem>();
    private Transform _itemRoot;
    private UIGrid _itemGrid;
    private UITable _itemTable;
    private UIScrollView mScrollView;
    private List<DragPanelItem> _curShowItems = new List<DragPanelItem>();
    public UIScrollView ScrollView
    {
        get
        {
            return mScrollView;
        }
    }
    public IList<DragPanelItem> CurShowItems
    {
        get { return _curShowItems.AsReadOnly(); }
    }
    /// <summary>
    /// Reused by the generic update and overwritten on each call.
    /// </summary>
    private List<DragPanelItemParam> _paramListBuffer = new List<DragPanelItemParam>();

    public DragPanelManager(Transform itemRoot)
    {
        // With no root, updates create nothing, because GetItemByCreate needs _itemRoot and the
        // pool stays empty.
        if (itemRoot == null)
        {
            Debug.LogError("DragPanelManager : error");
            return;
        }
        _itemRoot = itemRoot;
        // A UIGrid wins; UITable is looked up only when there is no grid, and repositioning uses
        // whichever was found.
        _itemGrid = itemRoot.GetComponent<UIGrid>();
        if (null == _itemGrid)
        {
            _itemTable = itemRoot.GetComponent<UITable>();
        }
        mScrollView = UIHelper.FindInParents<UIScrollView>(_itemRoot);
        if (null == mScrollView)
        {
            Debug.LogError("DragPanelManager : Can not find scroll view. ");
        }

        // Only direct children with a DragPanelItem join the pool; they start Unused, so the first
        // update reuses or hides them.
        foreach (Transform child in itemRoot)
        {
            DragPanelItem item = child.GetComponent<DragPanelItem>();
            if (item == null)
            {
                continue;
            }
            _itemCachePool.Add(item);
        }
    }

    public void UpdateItems<T>(string itemType, IList<T> dataList)
    {
        this._UpdateItems<T>(itemType, dataList, true);
    }

    public void UpdateItems(List<DragPanelItemParam> itemParamList)
    {
        _UpdateItems(itemParamList, true);
    }

    private void _UpdateItems<T>(string itemType, IList<T> dataList, bool useRecycleItem)
    {
        if (dataList == null)
        {
            return;
        }
        // Example: three hero records become three params, all typed itemType.
        _paramListBuffer.Clear();
        for (int i = 0; i < dataList.Count; i++)
        {
            _paramListBuffer.Add(new DragPanelItemParam{
                type = itemType,
                data = dataList[i]
            });
        }
        _UpdateItems(_paramListBuffer, useRecycleItem);
    }

    private void _UpdateItems(List<DragPanelItemParam> itemParamList, bool useRecycleItem)
    {
        if (itemParamList == null)
        {
            return;
        }
        // Every pooled item is reset to Unused here. The items picked below become Used, and the
        // loop after this one hides whatever stays Unused.
        ClearItemsUseState();
        _curShowItems.Clear();
        for (int i = 0; i < itemParamList.Count; i++)
        {
            DragPanelItem item = null;
            if (useRecycleItem)
            {
                item = GetItemFromCachePool(itemParamList[i].type);
            }
            else
            {
                // Without reuse each param gets a new instance; the WaitAndUpdateItems callers
                // empty the pool beforehand.
                item = GetItemByCreate(itemParamList[i].type);
                if (item != null)
                {
                    _itemCachePool.Add(item);
                }
            }
            if (item == null)
            {
                // A type with no prefab is skipped, so _curShowItems can be shorter than the list,
                // and the names below keep gaps.
                continue;
            }
            item.gameObject.SetActive(true);
            // Zero-padding (7 gives 000007) keeps name order equal to data order when the grid
            // sorts; unpadded, 10 would sort before 2.
            item.name = i.ToString("D6");
            item.UpdateItemInfo(itemParamList[i].data);
            _curShowItems.Add(item);
        }
        //隐藏没用到的
        for (int i = 0; i < _itemCachePool.Count; i++)
        {
            // Items made with recycling off are pooled too, so this loop hides them when unused.
            if (_itemCachePool[i].UseState == ItemUseState.Unused)
            {
                _itemCachePool[i].gameObject.SetActive(false);
            }
        }
        //重新排序位置
        if (_itemGrid != null)
        {
            _itemGrid.sorted = true;
            _itemGrid.Reposition();
        }
        else if (_itemTable != null)
        {
            _itemTable.Reposition();
        }
    }

    public IEnumerator WaitAndUpdateItems<T>(string itemType, IList<T> dataList)
    {
        // Object.Destroy is deferred, so the rebuild waits until frame end, when the old children
        // are gone.
        RemoveItems();
        yield return new WaitForEndOfFrame();
        this._UpdateItems<T>(itemType, dataList, false);
    }

    public IEnumerator WaitAndUpdateItems(List<DragPanelItemParam> itemParamList)
    {
        RemoveItems();
        yield return new WaitForEndOfFrame();
        _UpdateItems(itemParamList, false);
    }
    public void ResetPanelPosition()
    {
        if (mScrollView != null)
        {
            mScrollView.ResetPosition();
        }
    }
    public void RepositionItems()
    {
        if (_itemGrid != null)
        {
            _itemGrid.sorted = true;
            _itemGrid.Reposition();
        }
        else if (_itemTable != null)
        {
            _itemTable.Reposition();
        }
    }
    public void RemoveItems()
    {
        if (null == _itemRoot)
        {
            return;
        }
        // Destroys every child of the root, not only DragPanelItems, and forgets all pooled items.
        foreach (Transform child in _itemRoot)
        {
            GameObject.Destroy(child.gameObject);
        }
        _curShowItems.Clear();
        _itemCachePool.Clear();
    }

    public void FreshUI()
    {
        // Only active widgets are returned here, and each is marked changed so NGUI redraws it.
        UIWidget[] uiWidgets = _itemRoot.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in uiWidgets)
        {
            widget.MarkAsChanged();
        }
    }

    private void ClearItemsUseState()
    {
        for (int i = 0; i < _itemCachePool.Count; i++)
        {
            _itemCachePool[i].UseState = ItemUseState.Unused;
        }
    }

    private DragPanelItem GetItemFromCachePool(string itemType)
    {
        DragPanelItem goal = _itemCachePool.Find((item) => (item.GetItemType() == itemType && item.UseState == ItemUseState.Unused));
        if (goal != null)
        {
            goal.UseState = ItemUseState.Used;
            return goal;
        }
        // No free item of this type is left, so one is instantiated; GetItemByCreate has already
        // marked it Used.
        DragPanelItem newItem = GetItemByCreate(itemType);
        if (newItem == null)
        {
            return null;
        }
        _itemCachePool.Add(newItem);
        return newItem;
    }

    private DragPanelItem GetItemByCreate(string itemType)
    {
        GameObject itemPrefab = DragPanelItemCreator.Instance.CreatePrefab(itemType);
        if (itemPrefab == null || _itemRoot == null)
        {
            return null;
        }
        GameObject itemGo = NGUITools.AddChild(_itemRoot.gameObject, itemPrefab);
        DragPanelItem[] dragItems = itemGo.GetComponents<DragPanelItem>();
        DragPanelItem outItem = null;
        if (dragItems == null || dragItems.Length == 0)
        {
            return null;
        }
        // With several DragPanelItem components, the first one whose type matches is kept, later
        // ones are destroyed, and earlier ones stay. If none matches, the result is null and the
        // new child is left unpooled.
        if (dragItems.Length > 1)
        {
            for (int i = 0; i < dragItems.Length; i++)
            {
                if (outItem != null)
                {
                    GameObject.Destroy(dragItems[i]);
                    continue;
                }
                if (dragItems[i].GetItemType() == itemType)
                {
                    outItem = dragItems[i];
                }
            }
        }
        else
        {
            outItem = dragItems[0];
        }
        if (outItem != null)
        {
            outItem.UseState = ItemUseState.Used;
        }
        return outItem;
    }
}
/// <summary>
/// Pairs an item type key with the object handed to that item's UpdateItemInfo.
/// </summary>
public class DragPanelItemParam
{
    public string type;
    public object data;
}
