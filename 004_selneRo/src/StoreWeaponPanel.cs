/*
 * Weapon store panel. It builds a list of weapon IDs, either for one chosen hero or from every
 * weapon store entry sold in both modes, and sorts it. A DynamicScrollView turns the list into
 * StoreWeaponItem_UI entries through OnInitItem and loads more of them each LateUpdate. Show sets
 * the weapon camera view and returns to the recommended list, hero 0. On the first show it hands
 * popup and hero-list setup to the DelayInit coroutine. For the HERO panel type, heroes are sorted
 * by last use and the first one is clicked after 0.1 seconds. The panel keeps one selected item,
 * rebuilds the list when a weapon or hero is obtained, and redraws an item after a rebuild result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PlayerUIManager;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.DataManager.WeaponData;
using selneRo;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager;

public class StoreWeaponPanel : NGUIBasePanel
{
    /// <summary>
    /// Decides whether list entries show the hero icon, which is set by OnSelectHeroItem before
    /// each list refresh.
    /// </summary>
    public enum ItemShowType
    {
        Default,
        ShowHeroIcon
    }

    #region ucd

    /// <summary>
    /// Index of the level popup's current entry; index 0 is the first label in mWeaponLvStrArr.
    /// </summary>
    private int filterWeaponLevel;
    public int filtWeaponLevel
    {
        get
        {
            return filterWeaponLevel;
        }
        private set
        {
            filterWeaponLevel = value;
        }
    }

    private int heroId;
    public int currentHeroID
    { 
        get
        {
            return heroId;
        }
        private set
        {
            heroId = value;
        }
    }

    private int selectedWeaponId;
    public int currentSelectedWeaponID
    {
        get
        {
            return selectedWeaponId;
        }
        private set
        {
            selectedWeaponId = value;
        }
    }

    /// <summary>
    /// Default while a hero is chosen; ShowHeroIcon for the recommended list.
    /// </summary>
    private ItemShowType type = ItemShowType.Default;
    public ItemShowType itemShowType
    {
        get
        {
            return type;
        }
        private set
        {
            type = value;
        }
    }

    private XDataStoreWeaponPanel.PanelType pType;
    public XDataStoreWeaponPanel.PanelType panelType
    {
        get
        {
            return pType;
        }
        private set
        {
            pType = value;
        }
    }
    #endregion

    //武器列表
    private DynamicScrollView<Int32> mDynamicSv = new DynamicScrollView<Int32>();
    /// <summary>
    /// Weapon IDs backing the scroll view; UpdateWeaponList clears, refills and sorts it.
    /// </summary>
    private List<Int32> mList = new List<Int32>();
    /// <summary>
    /// Item that currently shows the selected tag, so the previous one can be cleared on a new
    /// click.
    /// </summary>
    private StoreWeaponItem_UI mSelectedItem;

	//英雄和武器等级过滤
    private GameObject mPopupMenuObj;
    private PopupMenuPanel mWeaponLvPopupPanel;
    /// <summary>
    /// Popup labels; the index of the chosen label becomes filtWeaponLevel.
    /// </summary>
    private string[] mWeaponLvStrArr = new string[] { 
        "全部",
        "初始",
        "优秀",
        "精良",
        "稀有",
        "史诗",
        "传奇"
    };

    private UIScrollView mSv;

    //英雄推荐榜
    private GameObject mHeroListObj;
    private GameObject mRecommendBtnSelectTag;
    private HeroListPanel mHeroListPanel;

    private GameObject mRecommendBtn;
    
    //是否是__初始化__完成
    private bool mIsInitFinished;
    /// <summary>
    /// Stays false until the first ShowList, after which the scroll view loads items every
    /// LateUpdate.
    /// </summary>
    private bool mIsLateUpdate;
    public GameObject objTipButton = null;//tip

    /// <summary>
    /// InitXData must run first, because InitComponent uses objTipButton and InitData uses mSv,
    /// which both come from the data component.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        InitXData();

        InitComponent();

        InitData();
        
        AddListener();
    }

    /// <summary>
    /// Unsubscribes from the singleton managers and from child panels, so that they stop calling
    /// back into the destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }

    private void InitXData()
    {
        XDataStoreWeaponPanel xData = GetComponent<XDataStoreWeaponPanel>();

        if (xData != null)
        {
            enabled = xData.enabled;
            mPopupMenuObj = xData.popupMenu;
            mSv = xData.itemRoot;
            mHeroListObj = xData.heroList;
            panelType = xData.type;
            objTipButton = xData.objTipButton;
        }
    }

    private void InitComponent()
    {
        Transform oTrans = transform;

        mRecommendBtn = UITools.GetUIGameObject(oTrans, "RunePage/HeroBottom/NewButton");
        if(mRecommendBtn)
        {
            UIEventListener.Get(mRecommendBtn).onClick = OnClickRecommendBtn;
            mRecommendBtnSelectTag = mRecommendBtn.transform.Find("Line_On").gameObject;
        }
        UIEventListener.Get(objTipButton).onClick = onClickTip;//tip
    }

    private void InitData()
    {
        // Loads the item prefab and gives it to the scroll view. If the prefab or the scroll view
        // root is missing, the scroll view is never set up.
        UnityEngine.Object obj = cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["StoreWeaponItem_UI"], typeof(GameObject));
        if (mDynamicSv != null && obj != null && mSv != null)
        {
            mDynamicSv.Init((GameObject)obj, mSv, null);
        }
    }

    //第一次打开此面板进行初始化
    private IEnumerator DelayInit()
    {
        // Waits until the end of the frame before fetching the child panels. The null checks mean
        // each component is fetched and subscribed to at most once.
        yield return new WaitForEndOfFrame();

        if (mPopupMenuObj != null && mWeaponLvPopupPanel == null)
        {
            mWeaponLvPopupPanel = mPopupMenuObj.GetComponent<PopupMenuPanel>();
            if (mWeaponLvPopupPanel != null)
            {
                mWeaponLvPopupPanel.ModifyContents(mWeaponLvStrArr);
                mWeaponLvPopupPanel.OnChanged += OnWeaponPopupChanged;
            }
        }

        if (mHeroListObj != null && mHeroListPanel == null)
        {
            mHeroListPanel = mHeroListObj.GetComponent<HeroListPanel>();
            if (mHeroListPanel != null)
            {
                mHeroListPanel.ClickHeroItem += OnSelectHero;
            }
        }

        if (mHeroListPanel != null)
        {
            if (panelType == XDataStoreWeaponPanel.PanelType.HERO)
            {
                // The HERO panel type sorts the hero list with SortHeroList; other types use the
                // list's default display.
                mHeroListPanel.InitShow(0, SortHeroList);
            }
            else
            {
                mHeroListPanel.InitShow();
            }
        }

        // From here on, InitShow refreshes the hero list directly instead of starting this
        // coroutine again.
        mIsInitFinished = true;

        if (panelType == XDataStoreWeaponPanel.PanelType.HERO)
        {
            if (mHeroListPanel != null)
                StartCoroutine("OnSelectFirstHero");
        }
    }

    private void LateUpdate()
    {
        // Loads more scroll items each frame once a list has been shown.
        if (mIsLateUpdate)
        {
            if (mDynamicSv != null)
            {
                mDynamicSv.DynamicLoad();
            }
        }
    }

    public override void Show()
    {
        base.Show();

        InitShow();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    private void InitShow()
    {
        // Sets the weapon camera view from marker children under RunePage/PageRoot.
        Transform oRef = transform.Find("RunePage/PageRoot");
        SetWeaponCamera(oRef);

        if (mRecommendBtn != null)
        {
            // Each opening returns to the recommended list before the hero list is refreshed.
            OnSelectHeroItem(0);
        }

        // On the first opening the child panels are not fetched yet, so setup is deferred to
        // DelayInit.
        if (mIsInitFinished)
        {
            if (panelType == XDataStoreWeaponPanel.PanelType.HERO)
            {
                if (mHeroListPanel != null)
                {
                    //每次打开页面都要初始化英雄栏，判断条件在SortHeroList
                    mHeroListPanel.InitShow(0, SortHeroList);

                    StartCoroutine("OnSelectFirstHero");
                }
            }
            else
            {
                if (mHeroListPanel != null)
                {
                    mHeroListPanel.InitShow();
                }
            }
        }
        else
        {
            StartCoroutine("DelayInit");
        }
    }

    private IEnumerator OnSelectFirstHero()
    {
        // Waits 0.1 seconds of scaled time, then clicks the first hero entry.
        yield return new WaitForSeconds(0.1f);

        mHeroListPanel.ClickFristHeroItem();
    }

    //刷新武器列表显示
    private void ShowList()
    {
        // Rebinds the list, turns on per-frame loading and scrolls back to the start.
        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(mList, OnInitItem);
            mIsLateUpdate = true;
            mDynamicSv.ResetPosition();
        }
    }

    //动态加载回调
    private void OnInitItem(DynamicScrollItem item, Int32 weaponId)
    {
        if (item != null)
        {
            // Names the item by its data index padded to four digits, so index 7 becomes "0007".
            item.name = item.dataIndex.ToString("D4");

            StoreWeaponItem_UI itemObj = item.GetComponent<StoreWeaponItem_UI>();
            if (itemObj != null)
            {
                itemObj.ShowItemInfo(weaponId, itemShowType);

                // Recycled items have the tag cleared unless their weapon matches
                // currentSelectedWeaponID.
                if (itemObj.currentWeaponID == currentSelectedWeaponID)
                {
                    itemObj.SetSelectState(true);
                }
                else
                {
                    itemObj.SetSelectState(false);
                }
            }
        }
    }

    //单击武器item
    public void OnSelectedWeaponItem(StoreWeaponItem_UI item)
    {
        // Null is ignored; clicking the item that is already selected keeps it selected.
        if (item == null)
        {
            return;
        }

        if (mSelectedItem != item)
        {
            if (mSelectedItem != null)
            {
                mSelectedItem.SetSelectState(false);
            }
            mSelectedItem = item;
        }
        item.SetSelectState(true);
    }
    
    //单击RECOMMENDED按钮
    private void OnClickRecommendBtn(GameObject go)
    {
        // The recommend button selects hero 0, which means the recommended list.
        OnSelectHeroItem(0);
    }

    private void OnSelectHeroItem(int heroId)
    {
        currentHeroID = heroId; 

        // A positive ID means a chosen hero. Zero or less means recommended mode, which clears the
        // hero choice and shows hero icons on the entries.
        if (heroId > 0)
        {
            UITools.SetActive(mRecommendBtnSelectTag, false);
            itemShowType = ItemShowType.Default;
        }
        else
        {
            UITools.SetActive(mRecommendBtnSelectTag, true);

            if (mHeroListPanel != null)
            {
                mHeroListPanel.CancelChooseHero();
            }
            itemShowType = ItemShowType.ShowHeroIcon;
        }

        // itemShowType is set before ShowList, so OnInitItem passes the matching type to each
        // entry.
        UpdateWeaponList(heroId);

        ShowList();
    }

    //武器相机视图
    private void SetWeaponCamera(Transform trans)
    {
        // Any marker that is missing is passed on as null; nothing happens without a
        // WeaponViewCamera instance.
        Transform oLeftTopPos = trans.Find("ViewTopLeft");
        Transform oRightBottomPos = trans.Find("ViewBottomRight");
        Transform oViewCamera = trans.Find("CameraView");
        if (WeaponViewCamera.Instance != null)
        {
            WeaponViewCamera.Instance.SetViewParam(oLeftTopPos, oRightBottomPos, oViewCamera);
        }
    }

    private void AddListener()
    {
        UserItemOwnStateMgr.GetInstance().OnAddNewItem += OnUserObtainNewItem;
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.S2U_ActivityEvent_NotifyWeaponUpLvResult, OnRebuildResult);
    }

    private void RemoveListener()
    {
        UserItemOwnStateMgr.GetInstance().OnAddNewItem -= OnUserObtainNewItem;
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.S2U_ActivityEvent_NotifyWeaponUpLvResult, OnRebuildResult);

        if (mWeaponLvPopupPanel != null)
        {
            mWeaponLvPopupPanel.OnChanged -= OnWeaponPopupChanged;
        }

        if (mHeroListPanel != null)
        {
            mHeroListPanel.ClickHeroItem -= OnSelectHero;
        }
    }

    private void OnUserObtainNewItem(StoreItem.BelongingType itemType, int itemId)
    {
        // Events are ignored while the panel is inactive, and only weapon or hero acquisitions
        // rebuild the list for the current hero.
        if (!gameObject.activeInHierarchy) return;

        if (itemType == StoreItem.BelongingType.WEAPON || itemType == StoreItem.BelongingType.HERO)
        {
            UpdateWeaponList(currentHeroID);
            
            ShowList();
        }
    }

    private void OnRebuildResult(object obj)
    {
        if (!gameObject.activeInHierarchy) return;

        // Only items currently in use by the scroll view are found; others are redrawn when
        // OnInitItem next binds them.
        WeaponUpLvInformation curWeaponUpLvInfo = obj as WeaponUpLvInformation;

        StoreWeaponItem_UI itemObj = GetWeaponItem(curWeaponUpLvInfo.weaponModeId);
        if (itemObj != null)
        {
            itemObj.ShowName();
        }

    }

    private void OnWeaponPopupChanged()
    {
        // Only records the new index; the weapon list is not rebuilt here.
        if (mWeaponLvPopupPanel != null
            && filtWeaponLevel != mWeaponLvPopupPanel.Index)
        {
            filtWeaponLevel = mWeaponLvPopupPanel.Index;
        }
    }

    // 单机英雄列表
    private void OnSelectHero(int heroId)
    {
        OnSelectHeroItem(heroId);
    }

    private void onClickTip(UnityEngine.GameObject go)//tip
    {
        // Shows the tip text from the UI string table in a long message panel.
        MessageOKPanel wnd = UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
        wnd.ShowMessage(UIStringHelper.GetUIStringInfo(3630), MessageTipType.Long);
    }

    //根据英雄更新英雄-武器数据
    private void UpdateWeaponList(int heroId)
    {
        // For a positive hero ID, the list holds that hero's weapons. Otherwise it holds every
        // weapon store entry that passes FStoreWeaponfil. Hero level data is loaded for the chosen
        // hero, or for each weapon's default hero.
        mList.Clear();
        if (heroId > 0)
        {
            //加载英雄最高战力
            ActorLevelDataManager.GetInstance().LoadHerolLevel(heroId, false);

            int[] weaponIds = WeaponHelper.GetWeaponsByHeroID(heroId);
            if (weaponIds != null && weaponIds.Length > 0)
            {
                mList.AddRange(weaponIds);
            }
        }
        else
        {
            GameStoreDataManager storeDataMgr = GameStoreDataManager.GetInstance();
            // The filter delegate is created once and kept in a static field shared by all panels.
            if (storeFilter == null) storeFilter = new GameStoreDataManager.StoreItemFilter(FStoreWeaponfil);
            //仅仅武器
            IList<StoreItem> dataList = storeDataMgr.GetDataListByFunc(storeFilter);
            if (dataList != null)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    mList.Add(dataList[i].ItemID);

                    //加载英雄最高战力
                    ActorLevelDataManager.GetInstance().LoadHerolLevel(WeaponHelper.GetWeaponCanUseDefaultHeroID(dataList[i].ItemID), false);
                }

            }
        }
        //logic sort,根据(武器是否已经购买)、(武器当前的强化等级)、(武器当前数据库熟悉总和)、(Item表中的ID)来排序
        if (panelType == XDataStoreWeaponPanel.PanelType.HERO)
        {
            // Both comparers put higher AttributeLv first, then a higher GetWeaponAttributeLv,
            // then a lower ID. WeaponListSort puts owned weapons first, and WeaponListSort2 puts
            // unowned weapons first.
            mList.Sort(WeaponListSort);
        }
        else
        {
            mList.Sort(WeaponListSort2);
        }
    }

    private int WeaponListSort(int a, int b)
    {
        WeaponData items1 = WeaponeDataManager.GetInstance().GetDataByID(a);
        WeaponData items2 = WeaponeDataManager.GetInstance().GetDataByID(b);

        if (items1 == null || items2 == null)
        {
            return 1;
        }

        // Owned A against unowned B returns -1, so A comes first.
        if (items1.IsOwn != items2.IsOwn)
        {
            return !items1.IsOwn ? 1 : -1;
        }

        int compareValur = 0;

        {
            int lv1 = items1.AttributeLv;
            // Multiplying by -1 makes the order descending: levels 5 and 3 compare to 1, which
            // becomes -1, so level 5 sorts first.
            compareValur = lv1.CompareTo(items2.AttributeLv) * -1;

            if (compareValur == 0)
            {
                int allpoint1 = WeaponeDataManager.GetInstance().GetWeaponAttributeLv(items1.ID);
                compareValur = allpoint1.CompareTo(WeaponeDataManager.GetInstance().GetWeaponAttributeLv(items2.ID)) * -1;

                if (compareValur == 0)
                {
                    compareValur = items1.ID.CompareTo(items2.ID);
                }
            }
        }


        return compareValur;
    }

    private int WeaponListSort2(int a, int b)
    {
        WeaponData items1 = WeaponeDataManager.GetInstance().GetDataByID(a);
        WeaponData items2 = WeaponeDataManager.GetInstance().GetDataByID(b);
        if (items1 == null || items2 == null)
        {
            return 1;
        }

        if (items1.IsOwn != items2.IsOwn)
        {
            // Reversed ownership order: unowned A against owned B returns -1, so A comes first.
            return !items1.IsOwn ? -1 : 1;
        }

        int compareValur = 0;

        {
            int lv1 = items1.AttributeLv;
            compareValur = lv1.CompareTo(items2.AttributeLv) * -1;


            if (compareValur == 0)
            {
                int allpoint1 = WeaponeDataManager.GetInstance().GetWeaponAttributeLv(items1.ID);
                compareValur = allpoint1.CompareTo(WeaponeDataManager.GetInstance().GetWeaponAttributeLv(items2.ID)) * -1;

                if (compareValur == 0)
                {
                    compareValur = items1.ID.CompareTo(items2.ID);
                }
            }
        }

        return compareValur;
    }

    private int SortHeroList(StoreItem a, StoreItem b)
    {
        // Heroes found in UserData.CanUseHeroList come before those that are not. Among found
        // heroes, a larger lastUseTimes comes first, then a smaller hero_id. Two heroes that are
        // both absent compare as 0.
        if (a == null || b == null)
            return 1;

        int val = 0;

        CharHeroData a1 = null;
        CharHeroData b1 = null;
        a1 = UserData.GetInstance().CanUseHeroList.Find((CharHeroData find) => { return find.hero_id == a.ItemID; });
        b1 = UserData.GetInstance().CanUseHeroList.Find((CharHeroData find) => { return find.hero_id == b.ItemID; });

        if (a1 != null && b1 != null)
        {
            {
                int useTime = a1.lastUseTimes;
                val = useTime.CompareTo(b1.lastUseTimes) * -1;

                if (val == 0)
                {
                    val = a1.hero_id.CompareTo(b1.hero_id);
                }
            }
        }
        else if (a1 != null)
            return -1;
        else if (b1 != null)
            return 1;

        return val;
    }
    #region Static Test

    /// <summary>
    /// Shared across instances; built on first use in UpdateWeaponList.
    /// </summary>
    private static GameStoreDataManager.StoreItemFilter storeFilter;

    /// <summary>
    /// 获取武器商店项
    /// </summary>
    public static StoreItem GetWeaponStoreItem(Int32 weaponID)
    {
        // Scans the sequence-sorted store items and returns the first weapon entry whose ItemID
        // matches; it returns null when there is none or when the manager gives no array.
        StoreItem[] items = GameStoreDataManager.GetInstance().GetItemsWithSequenceSort();
        if (null == items) return null;

        for (Int32 i = 0; i < items.Length; i++)
        {
            if (null == items[i]) continue;

            if (items[i].Beloning == StoreItem.BelongingType.WEAPON
                && items[i].ItemID == weaponID)
            {
                return items[i];
            }
        }
        return null;
    }    

    private static bool FStoreWeaponfil(StoreItem store)
    {
        // Keeps weapon entries whose OnSell is BothSell.
        return (store.Beloning == StoreItem.BelongingType.WEAPON
            && store.OnSell == StoreItem.OnSellType.BothSell);
    }

    #endregion

    //武器item
    public StoreWeaponItem_UI GetWeaponItem(int weaponId)
    {
        // Searches only the items the scroll view has in use, so a weapon without a bound item
        // gives null.
        if (mDynamicSv != null)
        {
            List<DynamicScrollItem> itemList = mDynamicSv.itemList;
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i].isUsing)
                    {
                        StoreWeaponItem_UI itemObj = itemList[i].GetComponent<StoreWeaponItem_UI>();
                        if (itemObj != null
                            && itemObj.currentWeaponID == weaponId)
                        {
                            return itemObj;
                        }
                    }
                }
            }
        }
        return null;
    }
}
