/*
 * Keeps an NGUI scroll list virtualised: only a window of item widgets around the visible area
 * exists, each bound to one index of a data list. InitData returns the current items to the pool,
 * places one item at the start index, and DynamicLoad then grows or trims both ends of the window
 * from widget visibility. Items are taken from and returned to a queue pool capped at
 * MAX_POOL_COUNT. OnInitItem fills an item from its data, and OnRecycleItem is told before an item
 * is pooled or destroyed. mFirstItem and mLastItem track the two ends of itemList, and new items
 * are placed next to those ends using item sizes, gapDistance and rankNum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicScrollView<T>
{
    ///回调事件
    public delegate void InitDelegateHandler(DynamicScrollItem item, T data);
    /// <summary>
    /// Assigned by InitData, which replaces every earlier subscriber. Called from InitItem and
    /// UpdateItemData to bind an item to its data.
    /// </summary>
    public event InitDelegateHandler OnInitItem;

    ///回调事件
    public delegate void InitLoadItemHandler();
    /// <summary>
    /// Raised from CheckBack while mInit is set. mInit is cleared only after a handler has actually
    /// run, so it fires at most once per InitData.
    /// </summary>
    public event InitLoadItemHandler OnInitLoadItem;

    public delegate void RecycleHandler(DynamicScrollItem item);
    /// <summary>
    /// Runs first in PutItemToPool, before the null check, so a handler can receive null.
    /// </summary>
    public event RecycleHandler OnRecycleItem;

    /// <summary>
    /// 数据结构列表
    /// </summary>
    List<T> itemDataList;
    /// <summary>
    /// 单项Widget之间的距离
    /// </summary>
    public float gapDistance = 0;
    /// <summary>
    /// Item对象池
    /// </summary>
    Queue<DynamicScrollItem> itemPool = new Queue<DynamicScrollItem>();
    /// <summary>
    /// 保存所有已经加载到场景中的Widget
    /// </summary>
    public List<DynamicScrollItem> itemList { get; private set; }

    //最大对象池数量
    public const int MAX_POOL_COUNT = 30;

    /// <summary>
    /// 初始化标志
    /// </summary>
    bool mInit = false;
    /// <summary>
    /// 动态加载Widget的路径
    /// </summary>
    string mItemPrefabPath;
    /// <summary>
    /// 当前滑动的ScrollView
    /// </summary>
    UIScrollView mScrollView;
    /// <summary>
    /// Parent of the created items. Init defaults it to the scroll view's first child, and it stays
    /// null if the view has no children.
    /// </summary>
    GameObject mItemRoot;
    GameObject mItemPrefab;
    /// <summary>
    /// 第一个Item
    /// </summary>
    DynamicScrollItem mFirstItem;
    /// <summary>
    /// 最后一个Item
    /// </summary>
    DynamicScrollItem mLastItem;
    ///// <summary>
    ///// 第一个显示的index
    ///// </summary>
    int mFirstShowIndex = -1;
    ///// <summary>
    ///// 最后一个显示的index
    ///// </summary>
    int mLastShowIndex = -1;

    /// <summary>
    /// 每次加载widget数量
    /// </summary>
    public int loadCount = 2;
    /// <summary>
    /// 预加载widget时的约定数量
    /// </summary>
    public int preloadCount = 3;
    /// <summary>
    /// Looked up lazily by Reposition and cached once found.
    /// </summary>
    UIGrid mGrid;
    UITable mTable;
    /// <summary>
    /// 列数
    /// </summary>
    public int rankNum = 1;
    /// <summary>
    /// InitItem moves every item here before AddToFront or AddToBack offsets it. The first loaded
    /// item therefore sits at the root's origin.
    /// </summary>
    Vector3 itemStartPosition = Vector3.zero;

    /// <summary>
    /// Init ends with InitSet(0, 2, 4), which overwrites any earlier spacing or counts. A custom
    /// InitSet must be called after Init.
    /// </summary>
    public void Init(GameObject itemPrefab,UIScrollView sv, GameObject itemRoot = null)
    {
        mItemPrefab = itemPrefab;
        mScrollView = sv;
        if (itemRoot == null)
        {
            if (mScrollView != null && mScrollView.transform.childCount > 0)
            {
                mItemRoot = mScrollView.transform.GetChild(0).gameObject;
            }
        }
        else
        {
            mItemRoot = itemRoot;
        }
        InitSet(0, 2, 4);
    }

    /// <summary>
    /// 初始化列表数据
    /// </summary>
    /// <param name="dataList">数据列表</param>
    /// <param name="onInitItemCallback">初始化Item回调函数</param>
    public void InitData(List<T> dataList, InitDelegateHandler onInitItemCallback)
    {
        // Loading starts from the first data entry.
        InitData(dataList, 0, onInitItemCallback);
    }

    /// <summary>
    /// 改变默认装载数量及间隔
    /// </summary>
    /// <param name="space">间隔</param>
    /// <param name="loadCount">装载数量</param>
    /// <param name="preCount">预装载数量</param>
    public void InitSet(float space, int loadCount, int preCount)
    {
        // These values are read again on every CheckFront and CheckBack pass, so changes apply
        // from the next DynamicLoad.
        gapDistance = space;
        this.loadCount = loadCount;
        this.preloadCount = preCount;
    }

    /// <summary>
    /// 初始化列表数据
    /// </summary>
    /// <param name="dataList">数据列表</param>
    /// <param name="startIndex">开始标号</param>
    /// <param name="onInitItemCallback">初始化Item回调函数</param>
    public void InitData(List<T> dataList, int startIndex, InitDelegateHandler onInitItemCallback)
    {
        // Old items go back to the pool first. Once the pool holds MAX_POOL_COUNT items, the rest
        // are destroyed.
        ClearItemToPool();
        itemDataList = dataList;
        OnInitItem = onInitItemCallback;
        // Arms the one-shot OnInitLoadItem raised from CheckBack.
        mInit = true;

        // InitLoad places a single anchor item, and DynamicLoad then fills outward from it.
        InitLoad(startIndex);
        DynamicLoad();
    }

    /// <summary>
    /// 更新item对应的数据列表
    /// </summary>
    /// <param name="dataList"></param>
    /// <param name="bAutoUpdateItem">使用默认的方式更新已经存在的item</param>
    public void UpdateDataList(List<T> dataList, bool bAutoUpdateItem = true)
    {

        // Only the list reference changes. Loaded items keep their dataIndex, so with a shorter
        // list, items whose index is now out of range are skipped by UpdateItemData.
        itemDataList = dataList;

        if (bAutoUpdateItem)
        {
            UpdateItemData();
        }
    }

    /// <summary>
    /// 更新item的显示数据
    /// </summary>
    public void UpdateItemData()
    {
        // With no loaded items this falls back to InitLoad(0), which places one item but does not
        // call DynamicLoad.
        if (itemList != null && itemList.Count > 0)
        {
            if (itemDataList != null)
            {
                for (int i = 0, imax = itemList.Count; i < imax; ++i)
                {
                    var item = itemList[i];
                    if (item != null && item.isUsing)
                    {
                        int index = item.dataIndex;
                        // Items whose index is past the current data count keep their old content.
                        if (index < itemDataList.Count && OnInitItem != null)
                        {
                            OnInitItem(item, itemDataList[index]);
                        }
                    }
                }
            }
        }
        else
        {
            InitLoad(0);
        }
    }

    /// <summary>
    /// 初始化添加TEM
    /// </summary>
    /// <param name="startIndex"></param>
    private void InitLoad(int startIndex)
    {
        if (itemList == null)
        {
            itemList = new List<DynamicScrollItem>();
        }
        // Null or empty data loads nothing. So does a startIndex past the end, which leaves
        // itemList empty and the end markers unchanged.
        if (itemList != null && itemDataList != null && itemDataList.Count > 0)
        {
            //使用对象池，取得一个可用子项
            if (startIndex < itemDataList.Count)
            {
                var item = GetItemFromPool();
                InitItem(item, startIndex, itemDataList[startIndex]);
                //设置刚加的子项为底部项与顶部项
                mFirstItem = mLastItem = item;
                //将子项加到显示列表
                itemList.Add(item);
            }
        }
    }

    public void DynamicLoad()
    {
        // An empty itemList counts as all invisible. CheckFront and CheckBack therefore only run
        // while at least one item widget is visible.
        bool allInvisible = true;
        if (itemList != null)
        {
            foreach (var itemInfo in itemList)
            {
                if (itemInfo != null && itemInfo.widget.isVisible)
                {
                    allInvisible = false;
                    break;
                }
            }
        }
        if (allInvisible)
        {
            return;
        }
        // Front first, then back. Each adjusts only its own end and end marker.
        CheckFront();
        CheckBack();
    }

    private void CheckFront()
    {
        //计算顶部显示出的项目数
        int frontCount = 0;
        // Counts the hidden items above the first visible one.
        for (int i = 0, imax = itemList.Count; i < imax; ++i)
        {
            DynamicScrollItem cellInfo = itemList[i];
            if (cellInfo.widget.isVisible == false)
                frontCount++;
            else
                break;
        }
        // Example: preloadCount 4, loadCount 2, frontCount 1, first item at dataIndex 10.
        // needCount is min(3, 2) = 2, so indexes 9 and 8 are added. datas caps the count so it
        // never goes below index 0.
        if (frontCount < preloadCount)
        {
            //数据数
            int datas = mFirstItem.dataIndex;
            int needCount = Mathf.Min(preloadCount - frontCount, loadCount);

            for (int i = 0, imax = Mathf.Min(datas, needCount); i < imax; ++i)
            {
                //从池中取得是重复利用
                DynamicScrollItem item = GetItemFromPool();
                // mFirstItem is replaced on each pass, so the index drops by one per iteration.
                int index = mFirstItem.dataIndex - 1;
                AddToFront(mFirstItem, item, index, itemDataList[index]);
                //把重用加到最前
                mFirstItem = item;
                itemList.Insert(0, item); //加到队列最前面
            }
        }
        else if (frontCount > preloadCount)
        { //frontCount - preloadCount数量>0,
            // Example: 6 hidden items with preloadCount 4 return the top 2 to the pool.
            for (int i = 0, imax = frontCount - preloadCount; i < imax; i++)
            {
                itemList.Remove(mFirstItem); //移除
                PutItemToPool(mFirstItem); //放到池中，达到重用目的
                mFirstItem = itemList[0]; //重新定义移除掉元素后的第一个子项
            }
        }
    }

    private void CheckBack()
    {
        //计算底部显示出的项目数
        int backCount = 0;
        // Same count from the bottom, up to the last visible item.
        for (int i = itemList.Count - 1, imin = 0; i >= imin; i--)
        {
            DynamicScrollItem cellInfo = itemList[i];
            if (cellInfo.widget.isVisible == false)
                backCount++;
            else
                break;
        }
        if (backCount < preloadCount)
        {
            //数据数
            int datas = itemDataList.Count - 1 - mLastItem.dataIndex;
            int needCount = Mathf.Min(preloadCount - backCount, loadCount);

            for (int i = 0, imax = Mathf.Min(datas, needCount); i < imax; ++i)
            {
                DynamicScrollItem item = GetItemFromPool();
                int index = mLastItem.dataIndex + 1;
                AddToBack(mLastItem, item, index, itemDataList[index]);
                //把重用加到最后
                mLastItem = item;
                itemList.Add(item); //加到队列最后
            }
            //执行一次回掉
            if (mInit && datas == 0)
            {
                if (OnInitLoadItem != null)
                {
                    OnInitLoadItem();
                    mInit = false;
                }
            }
        }
        else
        {
            //执行一次回掉
            if (mInit)
            {
                if (OnInitLoadItem != null)
                {
                    OnInitLoadItem();
                    mInit = false;
                }
            }

            // When backCount equals preloadCount this runs zero times and only the one-shot
            // callback may fire.
            for (int i = 0, imax = backCount - preloadCount; i < imax; i++)
            {
                itemList.Remove(mLastItem); //移除
                PutItemToPool(mLastItem); //放到池中，达到重用目的
                mLastItem = itemList[itemList.Count - 1]; //重新定义移除掉元素后的最后一个子项
            }
        }
    }

    /// <summary>
    /// 在上部加一项
    /// </summary>
    /// <param name="priorItem">上一项</param>
    /// <param name="newItem">新项</param>
    /// <param name="newIndex">新建数据的下标</param>
    private void AddToFront(DynamicScrollItem priorItem, DynamicScrollItem newItem, int newIndex, T newData)
    {
        InitItem(newItem, newIndex, newData);
        // InitItem runs first, so the sizes read below are those after OnInitItem filled the new
        // item.
        if (mScrollView != null && mScrollView.movement == UIScrollView.Movement.Vertical)
        {
            float priorExHeight = priorItem.height * 0.5f;
            float addHeight = newItem.height * 0.5f;
            float addWidth = priorItem.width * 0.5f + gapDistance + newItem.width * 0.5f;
            float topHeight = priorExHeight + gapDistance + addHeight;
            // 0 means the same row, so the new item goes one slot to the left. Otherwise it goes
            // to the last column of the row above. Example with rankNum 3: index 5 before index 6
            // gives 1 - 2 = -1, so it moves up topHeight and right two columns.
            int spaceRank = SpaceRank(newIndex, priorItem.dataIndex);
            if (spaceRank == 0)
            {
                newItem.transform.localPosition = priorItem.transform.localPosition - new Vector3(addWidth, 0, 0);
            }
            else
            {
                newItem.transform.localPosition = priorItem.transform.localPosition + new Vector3(addWidth * (rankNum - 1), topHeight, 0);
            }

        }
        else if (mScrollView != null && mScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            // Horizontal lists fill columns of rankNum rows. Within the same column the new item
            // goes above the prior one; otherwise it goes one column left and down to the bottom
            // row.
            float priorExWidth = priorItem.width * 0.5f;
            float addWidth = newItem.width * 0.5f;
            float addHeight = priorItem.height * 0.5f + gapDistance + newItem.height * 0.5f;
            float leftWidth = priorExWidth + gapDistance + addWidth;
            int spaceRank = SpaceRank(newIndex, priorItem.dataIndex);
            if (spaceRank == 0)
            {
                newItem.transform.localPosition = priorItem.transform.localPosition + new Vector3(0, addHeight, 0);
            }
            else
            {
                newItem.transform.localPosition = priorItem.transform.localPosition - new Vector3(leftWidth, addHeight * (rankNum - 1), 0);
            }
        }

    }

    /// <summary>
    /// 在底部加一项
    /// </summary>
    /// <param name="backItem">底部项</param>
    /// <param name="newItem">新项</param>
    /// <param name="newIndex">新建数据的下标</param>
    private void AddToBack(DynamicScrollItem backItem, DynamicScrollItem newItem, int newIndex, T newData)
    {
        InitItem(newItem, newIndex, newData);
        if (mScrollView != null && mScrollView.movement == UIScrollView.Movement.Vertical)
        {

            // Only a negative extraHeight on the back item widens the vertical gap; a positive
            // value is ignored.
            float backExHeight = backItem.extraHeight < 0 ? Mathf.Abs(backItem.extraHeight) : 0;
            float backWidth = backItem.width * 0.5f;
            float deltaWidth = backWidth + gapDistance + newItem.width * 0.5f;

            float backHeight = backItem.height * 0.5f;
            float deltaHeight = backHeight + backExHeight + gapDistance + newItem.height * 0.5f;
            // With rankNum 0 or less the new item stays at itemStartPosition.
            if (rankNum > 0)
            {
                // An index divisible by rankNum starts a new row: down by deltaHeight and back
                // left over rankNum - 1 columns. Example with rankNum 2: index 4 after index 3
                // moves down one row and left one column.
                if (newIndex % rankNum == 0)
                {
                    newItem.transform.localPosition = backItem.transform.localPosition - new Vector3(deltaWidth * (rankNum - 1), deltaHeight, 0);
                }
                else
                {
                    newItem.transform.localPosition = backItem.transform.localPosition + new Vector3(deltaWidth, 0, 0);
                }
            }
        }
        else if (mScrollView != null && mScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            float backExHeight = backItem.extraHeight < 0 ? Mathf.Abs(backItem.extraHeight) : 0;

            float backWidth = backItem.width * 0.5f;
            float deltaWidth = backWidth + gapDistance + newItem.width * 0.5f;

            float backHeight = backItem.height * 0.5f;
            float deltaHeight = backHeight + backExHeight + gapDistance + newItem.height * 0.5f;

            if (rankNum > 0)
            {
                // Horizontal mirror: a new column goes right by deltaWidth and up over rankNum - 1
                // rows; otherwise the item goes one row down.
                if (newIndex % rankNum == 0)
                {
                    newItem.transform.localPosition = backItem.transform.localPosition + new Vector3(deltaWidth, deltaHeight * (rankNum - 1), 0);
                }
                else
                {
                    newItem.transform.localPosition = backItem.transform.localPosition - new Vector3(0, deltaHeight, 0);
                }
            }
        }
    }

    /// <summary>
    /// 从对象池中获取可重用项
    /// </summary>
    /// <returns></returns>
    DynamicScrollItem GetItemFromPool()
    {
        DynamicScrollItem item = null;
        // An empty pool creates a new item. That returns null, logged below, when the root or
        // prefab is missing.
        if (itemPool.Count <= 0)
        {
            item = CreateDynamicItem();
        }
        else
        {
            item = itemPool.Dequeue();
        }

        if (item != null)
        {
            // Reactivated because PutItemToPool deactivates pooled items.
            item.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("Get Item From Pool is Null");
        }

        return item;
    }

    /// <summary>
    /// 将重用项放到对象池中
    /// </summary>
    /// <param name="item"></param>
    public void PutItemToPool(DynamicScrollItem item)
    {
        if (OnRecycleItem != null)
        {
            OnRecycleItem(item);
        }
        // Once 30 rows are pooled, further returns are destroyed rather than kept.
        if (itemPool.Count >= MAX_POOL_COUNT)
        {
            if (item != null)
            {
                UnityEngine.Object.DestroyImmediate(item.gameObject);
            }
            return;
        }
        if (item != null)
        {
            // Reset so a pooled item carries no stale index or in-use flag.
            item.dataIndex = -1;
            item.isUsing = false;
            item.gameObject.SetActive(false);
            itemPool.Enqueue(item);
        }
    }

    /// <summary>
    /// 移除显示对象
    /// </summary>
    /// <param name="t">显示对象的Transform</param>
    public void RemoveDynamicItem(Transform t)
    {
        if (t == null)
        {
            return;
        }
        DynamicScrollItem item = t.GetComponent<DynamicScrollItem>();
        if (item == null)
        {
            return;
        }
        // Items whose Transform has no DynamicScrollItem are ignored.
        RemoveDynamicItem(item);
    }

    /// <summary>
    /// 移除显示对象
    /// </summary>
    /// <param name="item">显示对象</param>
    public void RemoveDynamicItem(DynamicScrollItem item)
    {
        if (item == null)
        {
            return;
        }
        if (itemList != null)
        {
            // Matches by dataIndex rather than by reference, then destroys the given item
            // outright. It is not pooled, OnRecycleItem is not raised, and mFirstItem and
            // mLastItem are left as they are.
            int index = itemList.FindIndex((DynamicScrollItem data) =>
            {
                return data.dataIndex == item.dataIndex;
            });
            if (index >= 0)
            {
                itemList.RemoveAt(index);
                UnityEngine.Object.DestroyImmediate(item.gameObject);
            }
        }
    }

    /// <summary>
    /// 创建视图对象
    /// </summary>
    DynamicScrollItem CreateDynamicItem()
    {
        if (mItemRoot == null || mItemPrefab == null)
        {
            Debug.LogError("The Root is null " + (mItemRoot == null) + " or Prefab is null " + (mItemPrefab == null));
            return null;
        }
        // AddChild parents the instance under mItemRoot. GetComponent returns null if the prefab
        // has no DynamicScrollItem.
        GameObject go = NGUITools.AddChild(mItemRoot, mItemPrefab);
        go.SetActive(true);
        DynamicScrollItem item = go.GetComponent<DynamicScrollItem>();
        return item;
    }

    /// <summary>
    /// 初始化Item
    /// </summary>
    void InitItem(DynamicScrollItem item, int dataIndex, T data)
    {
        if (item == null)
        {
            Debug.LogError("The Init Item is Null");
            return;
        }
        // The callback runs before the position reset, so any position it sets is overwritten
        // here. Sizes it changes are still used by the placement code afterwards.
        item.dataIndex = dataIndex;
        item.isUsing = true;
        if (OnInitItem != null)
        {
            OnInitItem(item, data);
        }
        item.transform.localPosition = itemStartPosition;
    }

    /// <summary>
    /// 清理物品列表
    /// </summary>
    public void ClearItemToPool()
    {
        // Each item goes through PutItemToPool, so OnRecycleItem fires for each one. mFirstItem
        // and mLastItem are not reset here.
        if (itemList != null && itemList.Count > 0)
        {
            for (int i = 0, imax = itemList.Count; i < imax; ++i)
            {
                PutItemToPool(itemList[i]);
            }
            itemList.Clear();
        }
    }

    /// <summary>
    /// 复位
    /// </summary>
    public void ResetPosition()
    {
        if (mScrollView != null)
        {
            mScrollView.ResetPosition();
        }
    }
    public void Reposition()
    {
        // UIGrid wins over UITable when both are present. A component not found yet is looked up
        // again on each call.
        if (mItemRoot != null)
        {
            if (mGrid == null)
            {
                mGrid = mItemRoot.GetComponent<UIGrid>();
            }
            if (mTable == null)
            {
                mTable = mItemRoot.GetComponent<UITable>();
            }
            if (mGrid != null)
            {
                mGrid.Reposition();
            }
            else if (mTable != null)
            {
                mTable.Reposition();
            }
        }
    }

    /// <summary>
    /// 判断是否是换行
    /// </summary>
    /// <param name="indexA"></param>
    /// <param name="indexB"></param>
    /// <returns></returns>
    public int SpaceRank(int indexA, int indexB)
    {
        // Returns the row difference of two indexes. Example with rankNum 3: indexes 5 and 6 give
        // 1 - 2 = -1. When rankNum is 0 every pair counts as the same row.
        if (rankNum == 0)
        {
            return 0;
        }
        int lineA = indexA / rankNum;
        int lineB = indexB / rankNum;
        return (lineA - lineB);
    }
}
