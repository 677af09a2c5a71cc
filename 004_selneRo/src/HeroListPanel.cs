/*
 * Shows the heroes sold in the game store as a recycled scrolling list and tracks which one the
 * player picked. Awake copies optional settings, builds a DynamicScrollView on the prefab and
 * subscribes to the user hero update event. InitShow, or that event, then rebuilds mAllHeroList
 * from store data, sorts owned heroes first, hands the list to the scroll view and schedules a
 * delayed widget refresh. Each item the view fills passes through OnInitItemCallback, which caches
 * its HeroItem, applies the warn flag from mWarnList and wires the click handler. A click records
 * choosedHeroID and choosedHeroItem, broadcasts under root and raises ClickHeroItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;

public class HeroListPanel : MonoBehaviour 
{
    /// <summary>
    /// Parent of the item objects. Its own parent is where _Init looks for the UIScrollView, and
    /// ClickHeroByHeroID searches only its direct children.
    /// </summary>
    public Transform root;
    public GameObject heroPrefab;

    private bool mFirstShow = true;
    /// <summary>
    /// Data index the list opens at. InitShow sets it from a hero id, and ClickFristHeroItem reads
    /// it to pick the hero to click.
    /// </summary>
    private int mStartIndex = 0;
    private List<StoreItem> mAllHeroList = new List<StoreItem>();
    private List<HeroItem> mHeroItemList = new List<HeroItem>();
    /// <summary>
    /// Hero ids flagged with a warn mark, each held at most once. They are kept apart from the
    /// items so that items filled later still get the flag through IsWarn.
    /// </summary>
    private List<int> mWarnList = new List<int>();

    private UIScrollView mScrollView;
    /// <summary>
    /// Stays false until a list has been handed to the scroll view, so LateUpdate does not drive
    /// DynamicLoad before there is data.
    /// </summary>
    private bool mIsUpdate = false;
    private bool isInit = false;

    private DynamicScrollView<StoreItem> mDynamicSV;
    public int choosedHeroID
    {
        get;
        private set;
    }
    public StoreItem choosedHeroItem
    {
        get;
        private set;
    }

    /// <summary>
    /// A read-only wrapper over the live list, so later rebuilds show through it without handing
    /// out write access.
    /// </summary>
    public IList<StoreItem> allHeroList {
        get {
            return mAllHeroList.AsReadOnly();
        }
    }

    public delegate void ClickHeroItemHandler(int heroId);
    private ClickHeroItemHandler OnClickHeroItem;
    /// <summary>
    /// Add and remove use a compare-and-swap loop. A combined delegate is built from the value read
    /// and stored only if the field still holds that value; if another thread changed it in
    /// between, the loop rebuilds from the newer value and tries again.
    /// </summary>
    public event ClickHeroItemHandler ClickHeroItem
    {
        add
        {
            ClickHeroItemHandler preEvent = OnClickHeroItem;
            ClickHeroItemHandler taEvent;
            do
            {
                taEvent = preEvent;
                preEvent = System.Threading.Interlocked.CompareExchange(ref OnClickHeroItem, taEvent + value, preEvent);
            }
            while (preEvent != taEvent);
        }
        remove
        {
            ClickHeroItemHandler preEvent = OnClickHeroItem;
            ClickHeroItemHandler taEvent;
            do
            {
                taEvent = preEvent;
                preEvent = System.Threading.Interlocked.CompareExchange(ref OnClickHeroItem, taEvent - value, preEvent);
            }
            while (preEvent != taEvent);
        }
    }

    #region enable fuction
    /// <summary>
    /// Settings on an XDataHeroListPanel, when present, override the inspector fields before _Init
    /// reads root and heroPrefab.
    /// </summary>
    void Awake() 
    {
		XDataHeroListPanel dataPanel = GetComponent<XDataHeroListPanel>();
        if (dataPanel != null)
        {
            enabled = dataPanel.enabled;
            root = dataPanel.root;
            heroPrefab = dataPanel.heroPrefab;
        }
        _Init();
    }

    /// <summary>
    /// Unsubscribes from the UserData singleton, which would otherwise keep a delegate pointing at
    /// _OnNotifyUpdateHero on this destroyed panel.
    /// </summary>
    void OnDestroy() 
    {
        _RemoveListener();
        mAllHeroList.Clear();
        mHeroItemList.Clear();
    }
    #endregion

    #region public function
    private void _Init()
    {
        if (root)
        {
            mScrollView = root.transform.parent.GetComponent<UIScrollView>();
        }

        mDynamicSV = new DynamicScrollView<StoreItem>();
        // Without a prefab the scroll view object is still created but is not initialised.
        if (mDynamicSV != null && heroPrefab) 
        {
            mDynamicSV.Init(heroPrefab, mScrollView);
        }
        _InitListener();
    }

    void _InitListener()
    {
        UserData.GetInstance().AddEventListener("UPDATE_USER_HERO", _OnNotifyUpdateHero);
    }
    void _RemoveListener()
    {
        UserData.GetInstance().RemoveEventListener("UPDATE_USER_HERO", _OnNotifyUpdateHero);
    }

    public void SetHerosWarn(IList<int> heroList,bool bActive)
    {
        for (int i = 0, max = heroList.Count; i < max; ++i)
        {
            int heroId = heroList[i];
            SetHeroWarn(heroId,bActive);
        }
    }
    /// <summary>
    /// The item's warn state is set whether or not the list changed. Items not yet cached get the
    /// flag later, when OnInitItemCallback checks IsWarn.
    /// </summary>
    public void SetHeroWarn(int heroId, bool bActive)
    {
        if (!mWarnList.Contains(heroId))
        {
            if (bActive) 
            {
                mWarnList.Add(heroId);
            }
        }
        else
        {
            if (!bActive)
            {
                mWarnList.Remove(heroId);
            }
        }

        HeroItem heroItem = GetHeroItem(heroId);
        if(heroItem != null)
        {
            heroItem.SetWarnState(bActive);
        }
    }

    void LateUpdate() 
    {
        if (mIsUpdate && mDynamicSV != null) 
        {
            mDynamicSV.DynamicLoad();
        }
    }

    void ShowListInfo(List<StoreItem> list, int startIndex)
    {
        if (mDynamicSV != null)
        {            
            mDynamicSV.InitData(list, startIndex, OnInitItemCallback);
            if (!mIsUpdate)
            {
                mIsUpdate = true;
            }            
            mDynamicSV.ResetPosition();
        }
    }

    void UpdateListInfo(List<StoreItem> list) 
    {
        if (mDynamicSV != null)
        {
            mDynamicSV.UpdateDataList(list);
            if (!mIsUpdate)
            {
                mIsUpdate = true;
            }            
            mDynamicSV.ResetPosition();
        }
    }

    void OnInitItemCallback(DynamicScrollItem item, StoreItem param) 
    {
        if (item != null) 
        {
            // Zero-pads the index to four digits so that name order matches index order up to
            // 9999. For example, 7 becomes 0007 and 12 becomes 0012.
            item.name = item.dataIndex.ToString("D4");

			HeroItem heroItem = item.GetComponent<HeroItem>();
			if (heroItem != null)
			{
				heroItem.UpdateHeroItem(param);
                // Each HeroItem that is ever filled is cached once, so GetHeroItem and SetHeroWarn
                // can reach it later.
                _CacheHeroItem(heroItem);
                // 是否有新标志
                heroItem.SetWarnState(IsWarn(param.ItemID));
            }
			// The handler is assigned rather than added, so refilling the same item does not stack
			// handlers.
			UIEventListener.Get(item.gameObject).onClick = _OnClickHeroItem;
        }
    }    

    void ShowItemList(List<StoreItem> listItem, int startIndex) 
    {
        ShowListInfo(listItem, startIndex);
    }
    public void InitShow()
    {
        InitShow(0);
    }
    public void InitShow(int heroId) 
    {
        InitShow(heroId,null);
    }

    /// <summary>
    /// When sortFunc is given, it replaces the owned-first order from _GetAllHeroList. A heroId at
    /// or below zero leaves mStartIndex as it was, which is 0 on first use. An id that is not in
    /// the list gives 0.
    /// </summary>
    public void InitShow(int heroId, Comparison<StoreItem> sortFunc)
    {
        _GetAllHeroList();
        if(sortFunc != null)
        {
            mAllHeroList.Sort(sortFunc);
        }
        if (heroId > 0)
        {
            mStartIndex = GetDataIndex(mAllHeroList, heroId);
        }
        UpdateHeroList();
    }

    void UpdateHeroList() 
    {
        // Both must be set. Otherwise nothing is shown and no refresh is scheduled.
        if (root == null || heroPrefab == null) 
        {
            return;
        }
        ShowItemList(mAllHeroList, mStartIndex);

        // DontRequireReceiver keeps these calls silent when no component handles the message.
        root.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
        transform.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
        // Schedules a widget refresh for 0.15 seconds later, outside the current frame.
        DelayFresh(0.15f);
    }
    public void CancelChooseHero()
    {
        // Looks up the item by id at call time, so nothing happens if no cached item currently
        // shows the chosen hero. choosedHeroID itself is kept.
        HeroItem cacheButton = GetHeroItem(choosedHeroID);
        if (cacheButton != null)
        {
            cacheButton.SetHeroItemState(false);
        }
    }

    public void DelayFresh(float waitTime)
    {
        // Started by method name so the coroutine receives the wait time as its single argument.
        StartCoroutine("_DelayFreshUI", waitTime);
    }

    IEnumerator _DelayFreshUI(float waitTime) 
    {
        yield return new WaitForSeconds(waitTime);

        if (root != null) 
        {            
            // Only active widgets are found, because includeInactive is not passed.
            UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
            for (int i = 0, imax = widgets.Length; i < imax; i++)
            {
                widgets[i].MarkAsChanged();
            }
        }

        transform.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);

        if (mScrollView)
        {
            // Passing true pulls the content back inside the panel bounds in one step rather than
            // gradually.
            mScrollView.RestrictWithinBounds(true);
        }
    }
    public void ClickFristHeroItem()
    {
        // Picks the hero at mStartIndex, the one the list opened on, which is not necessarily the
        // first entry. Does nothing when the list is shorter than that index.
        if (mStartIndex < mAllHeroList.Count)
        {
            StoreItem item = mAllHeroList[mStartIndex];
            if(item != null)
            {
                ClickHeroByHeroID(item.ItemID);
            }
        }
    }
    public void ClickHeroByHeroID(int heroId)
    {
        if(root != null && root.childCount > 0)
        {
            // Only direct children of root are searched, and every child showing heroId is
            // clicked, not just the first.
            for(int i = 0,count = root.childCount; i < count; i++)
            {
                HeroItem heroItem = root.GetChild(i).GetComponent<HeroItem>();
                if(heroItem != null && heroItem.currentHeroID == heroId)
                {
                    _OnClickHeroItem(root.GetChild(i).gameObject);               
                }
            }
        }
    }


    void _OnClickHeroItem(GameObject go)
    {
        HeroItem heroItem = go.GetComponent<HeroItem>();

        if (root != null && heroItem != null)
        {
            // The selection is stored before notifying, so broadcast receivers and event handlers
            // can already read choosedHeroID and choosedHeroItem.
            choosedHeroItem = heroItem.currentStoreItem;
            choosedHeroID = heroItem.currentHeroID;
            root.BroadcastMessage("ClickHeroItem", choosedHeroID);
            if(OnClickHeroItem != null)
            {
                OnClickHeroItem(heroItem.currentHeroID);
            }
        }
    }
    #endregion

    #region help function

    void _GetAllHeroList() 
	{
        // When the store returns null, the old list is not cleared; it is only sorted again.
        var storeItems = GameStoreDataManager.GetInstance().GetItemsWithSequenceSort();
		if ( storeItems != null ) 
		{
            mAllHeroList.Clear();
			for ( int i = 0 ; i < storeItems.Length ; i++ ) 
			{
				// Keeps only hero items that also have character data.
				if ( storeItems[i].Beloning != StoreItem.BelongingType.HERO )   continue;

                var cInfo = DynamicCharactorDataMgr.GetInstance().GetData(storeItems[i].ItemID);
                if (cInfo == null) continue;

				mAllHeroList.Add( storeItems[i] );
			}
		}

        _SortHeroList(mAllHeroList);
	}
    void _SortHeroList(List<StoreItem> list)
    {
        if (list == null) return;

        // Owned heroes come before unowned ones, and within each group a lower SequenceID comes
        // first. For example, an owned hero with sequence 5 goes before an unowned one with
        // sequence 1, and two owned heroes with sequences 8 and 3 give 3 first.
        list.Sort((StoreItem a, StoreItem b) =>
        {
            if (_CheckIsOwn(a))
            {
                if (_CheckIsOwn(b))
                {
                    return a.SequenceID.CompareTo(b.SequenceID);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (_CheckIsOwn(b))
                {
                    return 1;
                }
            }

            return a.SequenceID.CompareTo(b.SequenceID);
        });
    }

    /// <summary>
    /// 所有者判断
    /// </summary>
    bool _CheckIsOwn(StoreItem item) 
    {
        // A linear search of the user's usable heroes by id, repeated for both sides of every
        // comparison during the sort.
        var data = UserData.GetInstance().CanUseHeroList.Find((CharHeroData find) =>
        {
            return find.hero_id == item.ItemID;
        });

        if (data != null) return true;

        return false;
    }
    #endregion

    #region get item info
    /// <summary>
    /// 缓存HeroItem用于更新
    /// </summary>
    void _CacheHeroItem(HeroItem item)
    {
        if (mHeroItemList.Contains(item))
        {
            return;
        }
        mHeroItemList.Add(item);
    }

    /// <summary>
    /// Returns the position of heroId, or 0 when the list is null or has no match. For example,
    /// with ids 5, 9 and 12, heroId 9 gives 1 and heroId 7 gives 0.
    /// </summary>
    int GetDataIndex(List<StoreItem> list, int heroId)
    {
        if (list == null)
        {
            return 0;
        }
        int index = list.FindIndex((StoreItem data) => { return data.ItemID == heroId; });
        if (index >= 0)
        {
            return index;
        }
        return 0;
    }

    bool IsWarn(int heroId)
    {
        return mWarnList.Contains(heroId);
    }

    /// <summary>
    /// Returns the first cached item whose current hero id matches at this moment, or null if none
    /// does.
    /// </summary>
    public HeroItem GetHeroItem(int heroId)
    {
        for (int i = 0; i < mHeroItemList.Count; ++i)
        {
            if (mHeroItemList[i].currentHeroID == heroId)
            {
                return mHeroItemList[i];
            }
        }
        return null;
    }
    #endregion

    #region net callback
    /// <summary>
    /// Rebuilds with the default owned-first order. A sortFunc passed to InitShow is not reapplied,
    /// and mStartIndex is kept.
    /// </summary>
    void _OnNotifyUpdateHero(System.Object sender, System.EventArgs param)
    {
        _GetAllHeroList();
        UpdateHeroList();
    }
    #endregion
}
