/*
 * Drives a tabbed screen: a scrollable menu of buttons, each named by a four-digit page number,
 * next to a content area that shows one sub-panel at a time. Initialize fills the menu from
 * operator activity, kings, store and user flag data and then binds click handlers. On first show
 * a coroutine collects the highlight components and then selects the page stored in
 * UIJumpStateManager. A menu click parses the button name back to a page number and goes through
 * ChangeState, which hides the previous page's panel and shows the new one. Sub-panels are loaded
 * on first use and cached by type name, and Hide returns to the empty page and resets the menu
 * scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using galvaTra;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.Others.WeekFree;
using selneRo.GameLogic;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript { 
    public class PackageMenuPanel : NGUIBasePanel
    {
        #region Members

        /// <summary>
        /// Page numbers shared by menu item names, ChangeState and the jump state. Single pages
        /// have fixed values, while activity kinds use half-open ranges: 60 to 79, 80 to 99 and 100
        /// to 899 each select one panel type. The End of each range equals the Begin of the next.
        /// </summary>
        private const int PageNone = 0;
        private const int PageAccumulateAward = 1;
        private const int PageKingsReturnActivity = 2;
        private const int PageRecharge = 3;
        private const int PageKingsSkinActivity = 4;
        private const int PageTextureActivityBegin = 60;
        private const int PageTextureActivityEnd = 80;
        private const int PageTempActivityBegin = 80;
        private const int PageTempActivityEnd = 100;
        private const int PageOperatorActivityBegin = 100;
        /// <summary>
        /// Operator activity keys at or above this value get no menu item in InitOperatorMenu.
        /// </summary>
        private const int PageOperatorActivityEnd = 900;
        private const int PageDiscount = 1000;
        private const int PageWeekFreeHero = 1001;
        private const int PagePresell = 1002;
        private const int PageActivityCode = 9999;

        /// <summary>
        /// Sub-panel instances created by GetPackagePanel, keyed by the full type name of their
        /// panel component; each one is instantiated once and reused across page switches.
        /// </summary>
        private Dictionary<string, NGUIBasePanel> mPackagePanelDic = new Dictionary<string, NGUIBasePanel>();
        /// <summary>
        /// Menu button prefab cloned by AddExtendMenu, taken from XDataPackageMenuPanel in Awake.
        /// </summary>
        private GameObject mMenuObj;
        /// <summary>
        /// Parent of the instantiated page panels; while it is null GetPackagePanel returns null.
        /// </summary>
        private Transform mPanelRoot;
        /// <summary>
        /// Hint objects that LateUpdate toggles to show whether the menu can scroll further up or
        /// down.
        /// </summary>
        private GameObject mUpTag;
        private GameObject mDownTag;
        private UIScrollView mMenuSv;
        private UIGrid mMenuRoot;
        private Transform mMenuRootTrans;

        /// <summary>
        /// Set once DelayInit has collected mMenuItems; InitShow uses it to choose between starting
        /// the coroutine and selecting the default page directly.
        /// </summary>
        private bool mIsInit = false;
        /// <summary>
        /// Highlight components of the menu children in child order, filled by DelayInit;
        /// SelectMenuItem has no effect while this is null.
        /// </summary>
        private CommonHighLight[] mMenuItems;
        private List<StoreItem> discountItemList = new List<StoreItem>();
        /// <summary>
        /// Starts true and is set false by GetDiscountItemList when no discount item qualifies;
        /// InitExtraMenu reads it to decide on the discount menu item.
        /// </summary>
        private bool haveDiscountList = true;
        /// <summary>
        /// Rebuilt by BWeekFreeHero with the store heroes that are free this week.
        /// </summary>
        private List<StoreItem> freeHeroList = new List<StoreItem>();
        private GameObject mAcitivityCodePage;
        /// <summary>
        /// Animation on the pages root, played when a page is entered and stopped when it is left.
        /// </summary>
        private Animation mPageAnimation;

        private GameObject mActivityIntroBtn;
        #endregion

        #region Methods
        /// <summary>
        /// Copies the references configured on the XDataPackageMenuPanel component before
        /// base.Awake runs. The menu prefab and pages root taken here are needed later:
        /// AddExtendMenu creates nothing without the prefab, and GetPackagePanel returns null
        /// without the root.
        /// </summary>
        protected override void Awake()
        {
            XDataPackageMenuPanel menuPanel = GetComponent<XDataPackageMenuPanel>();
            if (menuPanel != null)
            {
                // The panel's own enabled state follows the data component's.
                base.enabled = menuPanel.enabled;
                mMenuObj = menuPanel.menuItem;
                mPanelRoot = menuPanel.pagesRoot;
                mUpTag = menuPanel.upTag;
                mDownTag = menuPanel.downTag;
            }

            base.Awake();
        }

        public override void Show()
        {
            base.Show();

			// Registers this instance for back-key handling; Update checks this registration and
			// Hide removes it.
			ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            InitShow();
        }

        public override bool Hide()
        {
			ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            // Moving to PageNone runs OnExit for the current page, which hides its sub-panel and
            // stops the page animation. It also ensures a later ChangeState to any real page is
            // not skipped as a repeat.
            ChangeState(PageNone);
            ResetHide();
            return base.Hide();
        }

		/// <summary>
		/// Shows the up and down hints each frame according to whether the menu scroll view can
		/// still move that way.
		/// </summary>
		private void LateUpdate ()
		{
			if(mMenuSv != null)
			{
                UITools.SetActive(mUpTag, UIHelper.ShouldMoveUp(mMenuSv));
                UITools.SetActive(mDownTag, UIHelper.ShouldMoveDown(mMenuSv));
			}
		}

		/// <summary>
		/// InitComponent must run first, because it finds the menu grid and computes
		/// haveDiscountList, and InitMenu relies on both.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			InitComponent();
		    InitMenu();
		}

	    private void InitComponent()
		{
		    Transform tran = transform;
            // Filled here, before InitMenu runs, so that haveDiscountList is current when the
            // discount menu item is decided.
            GetDiscountItemList();
            //重置跳转状态
		    Transform returnBtn = tran.Find("ReturnButton/ReturnButton");
			if(returnBtn)
			{
				// The return button leads back to the main menu through OnClickReturn.
				UIEventListener.Get(returnBtn.gameObject).onClick = OnClickReturn;
			}

            // Grid that holds the menu buttons; its transform is the parent that AddExtendMenu
            // adds new items under.
            Transform menuTran = tran.Find("Menu/ScrollView/Menu");
            if (menuTran)
            {
                mMenuRootTrans = menuTran;
                mMenuRoot = menuTran.GetComponent<UIGrid>();
            }

            Transform scrollTran = tran.Find("Menu/ScrollView");
            if (scrollTran)
            {
                mMenuSv = scrollTran.GetComponent<UIScrollView>();
            }

            // Activity intro button, which SetActiveProfileBtnState shows or hides.
            mActivityIntroBtn = GetObj("Menu/ActivityButton");

            if (mPanelRoot != null)
            {
                mPageAnimation = mPanelRoot.GetComponent<Animation>();
            }
		}

	    /// <summary>
	    /// Attaches OnClickMenuItem to every current child of the menu grid. It has to run after
	    /// all AddExtendMenu calls, because an item added later would get no click handler.
	    /// </summary>
	    private void InitButtonEvent()
	    {
            //按钮事件
            if (mMenuRootTrans != null)
            {
                for (int i = 0, icnt = mMenuRootTrans.childCount; i < icnt; i++)
                {
                    Transform item = mMenuRootTrans.GetChild(i);
                    if (item != null)
                    {
                        UIEventListener.Get(item.gameObject).onClick = OnClickMenuItem;
                    }
                }
            }
	    }

        /// <summary>
        /// Waits until the end of the frame, then caches the CommonHighLight of each menu child in
        /// child order, marks the panel as initialised and selects the default page. Until this
        /// finishes mMenuItems stays null, so a selection made in the meantime has no highlight
        /// effect.
        /// </summary>
        IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();

            if (mMenuRootTrans != null)
            {
                int count = mMenuRootTrans.childCount;
                if (count > 0)
                {
                    // Sized to the child count at this moment, so only children present now can be
                    // highlighted.
                    mMenuItems = new CommonHighLight[count];

                    for (int i = 0; i < count; i++)
                    {
                        mMenuItems[i] = mMenuRootTrans.GetChild(i).GetComponent<CommonHighLight>();
                    }
                }
            }

            mIsInit = true;

            DefaultSelectMenuItem();
        }

	    /// <summary>
	    /// Runs on every Show and refreshes the operator menu items first. The default page is then
	    /// selected at once, or on the first show only after DelayInit has run.
	    /// </summary>
	    private void InitShow()
	    {
            UpdateOperatorMenu();

	        if (!mIsInit)
	        {
	            StartCoroutine("DelayInit");
	        }
	        else
	        {
                DefaultSelectMenuItem();
	        }
	    }

        /// <summary>
        /// Sets isInitShow on OperatorActivityPanel only if that panel is already cached, so hiding
        /// never loads it. The menu scroll view is then reset to its start.
        /// </summary>
        private void ResetHide()
        {
            if (mPackagePanelDic.ContainsKey(typeof(OperatorActivityPanel).ToString()))
            {
                var panel = GetPackagePanel<OperatorActivityPanel>(UIPrefabManager.UIDefine["OperatorActivityPanel"]);
                panel.isInitShow = true;
            }

            ResetPosition();
        }

        /// <summary>
        /// Opens the page stored in UIJumpStateManager, cast to its int page number; a value of
        /// zero or below leaves the current page unchanged.
        /// </summary>
        private void DefaultSelectMenuItem()
        {
            PackageType page = TSingleton<UIJumpStateManager>.GetInstance().packageInitPanelState;
			if((int)page > 0)
			{
                SelectMenuItem((int)page);
                ChangeState((int)page);
			}
        }

		/// <summary>
		/// Menu items are named with their page number padded to four digits, so the name parses
		/// straight back: "0003" gives 3 and "1001" gives 1001. Names that do not parse, or that
		/// parse to zero or less, are ignored.
		/// </summary>
		private void OnClickMenuItem(GameObject go)
		{
			int menuIndex = 0;
		    if (int.TryParse(go.name, out menuIndex) && menuIndex > 0)
		    {
                SelectMenuItem(menuIndex);
                ChangeState(menuIndex);
		    }
		}

        /// <summary>
        /// Finds the item by formatting the page number the way AddExtendMenu named it, so 3
        /// becomes "0003", and marks it selected. Items at grid index 5 or later, the sixth onward,
        /// are scrolled into view; the first five are left where they are.
        /// </summary>
        void SelectMenuItem(int index)
        {
            if (mMenuItems != null && mMenuItems.Length > 0)
            {
                CommonHighLight item = GetGoalMenu(index.ToString("D4"));
                if (item != null)
                {
                    item.IsSelected = true;
                    if (mMenuRoot != null && mMenuRoot.GetIndex(item.transform) > 4)
                    {
                        UIHelper.OnShowInPanel(item.transform);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of the cached highlights by GameObject name; returns null when nothing
        /// matches or when DelayInit has not run yet.
        /// </summary>
        CommonHighLight GetGoalMenu(string name)
		{
			if(mMenuItems != null && mMenuItems.Length > 0)
			{
				for (int idx = 0, cnt = mMenuItems.Length; idx < cnt; idx++ )
				{
					if(mMenuItems[idx].name == name)
					{
						return mMenuItems[idx];
					}
				}
			}
			return null;
		}

        /// <summary>
        /// When back-key support is registered for this instance, releasing Escape acts like the
        /// return button.
        /// </summary>
        void Update()
        {
			if (ThirdPtfMgr.Instance.IsSupportKeyBack (GetInstanceID ()) && Input.GetKeyUp (KeyCode.Escape)) 
			{
                OnClickReturn(null);
            }
		}

        /// <summary>
        /// Resets the stored start page before switching the game state to the main menu. The next
        /// Show therefore opens the AccumulateAward page unless other code changes the value first.
        /// </summary>
        void OnClickReturn(GameObject go)
        {
            ResetJumpState();
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_MAINMENU);
        }

        void ResetJumpState()
        {
            TSingleton<UIJumpStateManager>.GetInstance().packageInitPanelState = PackageType.AccumulateAward;
        }

        #region 菜单项初始化
        /// <summary>
        /// Builds the menu with operator activity items first and then the fixed extra items, so
        /// child order follows the order of the AddExtendMenu calls. The grid is repositioned and
        /// the scroll view reset only after every item exists. Click handlers are bound last,
        /// because InitButtonEvent covers only the children present at that moment.
        /// </summary>
        void InitMenu()
        {
            InitOperatorMenu();
            InitExtraMenu();


            if (mMenuRoot)
            {
                mMenuRoot.Reposition();
            }

            ResetPosition();
            InitButtonEvent();
            SetActiveProfileBtnState();
        }

        #region 初始化折扣列表
        /// <summary>
        /// Collects the store items that are currently discounted. An item qualifies when its sell
        /// type is REBATE or REBATE_LIMIT, StoreHelper.HasExpire is true for its begin time and
        /// false for its end time, Price_1 lies strictly between 1 and 10000, and it is marked
        /// OnSell. For example, a REBATE item with Price_1 500 inside its time window is added,
        /// while the same item with Price_1 of 1 or 10000 is not.
        /// </summary>
        private void GetDiscountItemList()
        {
            if (discountItemList != null && discountItemList.Count > 0)
            {
                discountItemList.Clear();
            }

            var item = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem();
            if (item == null)
            {
                // With no store data the list stays empty and haveDiscountList keeps the value it
                // already had.
                return;
            }

            for (var i = 0; i < item.Length; i++)
            {
                if (item[i] == null)
                {
                    continue;
                }
                bool bHasExpire = StoreHelper.HasExpire(item[i].EndTime);
                bool bHasBegin = StoreHelper.HasExpire(item[i].BeginTime);
                if (item[i].SellsType == StoreItem.SellType.REBATE || item[i].SellsType == StoreItem.SellType.REBATE_LIMIT)
                {
                    //如果已过期或者没有开始，或者该商品被隐藏，或者价格不在有效范围内，都认为该商品不可购买
                    if (bHasBegin && !bHasExpire
                        && item[i].Price_1 < 10000 &&
                        item[i].Price_1 > 1
                        && item[i].OnSell == StoreItem.OnSellType.OnSell)
                    {
                        discountItemList.Add(item[i]);
                    }
                }
            }
            if (discountItemList == null || discountItemList.Count == 0)
            {
                haveDiscountList = false;
            }
        }
        #endregion

        /// <summary>
        /// Adds one menu item for each operator activity key below PageOperatorActivityEnd, titled
        /// with that activity's localised mainTitle. The keys are copied into an array before the
        /// loop, which then looks each activity up by key. A key of 900 or more, such as 1000, gets
        /// no item.
        /// </summary>
        void InitOperatorMenu()
        {
            int operatorAcCnt = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic.Keys.Count;
            int[] pageArr = new int[operatorAcCnt];
            TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic.Keys.CopyTo(pageArr, 0);

            if (mMenuRootTrans == null || mMenuObj == null || pageArr == null || pageArr.Length == 0)
            {
                return;
            }
            for (int i = 0, length = operatorAcCnt; i < length; i ++)
            {
                int ac = pageArr[i];
                if (ac < PageOperatorActivityEnd)
                {
                    AddExtendMenu(mMenuRootTrans, mMenuObj, ac, UIStringHelper.GetLanguageString(TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic[ac].mainTitle));
                }
            }
        }

        /// <summary>
        /// 添加扩展菜单项
        /// </summary>
        void InitExtraMenu()
        {
            // Adds the fixed items in this order: activity code (only when the user's Activity
            // function flag is set), recharge, kings pages, discount, weekly free heroes and
            // presell. The last three depend on current store data.
            if (CouldShowActivityCode())
            {
                AddExtendMenu(mMenuRootTrans, mMenuObj, PageActivityCode, UIStringHelper.GetUIStringInfo(755));
            }

            AddExtendMenu(mMenuRootTrans, mMenuObj, PageRecharge, UIStringHelper.GetUIStringInfo(752));

            InitKingsMenu();

            
            if (haveDiscountList)
            {
                AddExtendMenu(mMenuRootTrans, mMenuObj, PageDiscount, UIStringHelper.GetUIStringInfo(805));
            }

            if (BWeekFreeHero())
            {
                AddExtendMenu(mMenuRootTrans, mMenuObj, PageWeekFreeHero, UIStringHelper.GetUIStringInfo(754));
            }
                        
            bool bpresell = HavePresell();
            if (bpresell)
            {
                AddExtendMenu(mMenuRootTrans, mMenuObj, PagePresell, "新品预售");
            }
        }

        /// <summary>
        /// Adds a menu item for each valid kings page, using the page number and the menu text
        /// stored with it; a null dictionary adds nothing.
        /// </summary>
        void InitKingsMenu()
        {
            var dict = TSingleton<PackageSystem>.GetInstance().kingsMgr.pageDict;
            if (dict != null)
            {
                foreach (var info in dict.Values)
                {
                    if (info != null && info.isValid)
                    {
                        AddExtendMenu(mMenuRootTrans, mMenuObj, info.page, info.menu);
                    }
                }
            }
        }

        /// <summary>
        /// 添加扩展菜单项
        /// </summary>
        /// <param name="root"></param>
        /// <param name="prefab"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        void AddExtendMenu(Transform root, GameObject prefab, int type, string name)
        {
            if (root == null || prefab == null)
            {
                return;
            }
            // NGUITools.AddChild creates the clone under the root, and the clone's name and labels
            // are then set from the page number and caption.
            GameObject go = NGUITools.AddChild(root.gameObject, prefab);
            if (go != null)
            {
                Transform item = go.transform;
                // The rename applies only when the clone still carries Unity's default "(Clone)"
                // suffix. The new name is the page number padded to four digits, such as 2 to
                // "0002" or 9999 to "9999", and OnClickMenuItem and SelectMenuItem rely on this
                // format.
                if (item.name == prefab.name + "(Clone)")
                {
                    item.name = type.ToString("D4");
                    // Both the selected and the unselected label get the same caption, so the text
                    // stays the same when the highlight switches.
                    Transform tTran = item.Find("Selected");
                    if (tTran)
                    {
                        var btnName1 = tTran.GetComponent<UILabel>();
                        if (btnName1 != null)
                        {
                            btnName1.text = name;
                        }
                    }

                    tTran = item.Find("UnSelected");
                    if (tTran)
                    {
                        var btnName2 = tTran.GetComponent<UILabel>();
                        if (btnName2)
                        {
                            btnName2.text = name;
                        }
                    }
                }
            }
        }
        #endregion

        #region Menu菜单处理函数
        /// <summary>
        /// Shows or hides each operator activity's menu item according to its isValid flag, finding
        /// the item by its activityPage formatted to four digits. The grid is then repositioned
        /// after the visibility changes.
        /// </summary>
        private void UpdateOperatorMenu()
        {
            var list = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic;
            if (list != null)
            {
                foreach (var info in list.Values)
                {
                    if (info != null)
                    {
                        SetActivityMenuState(info.activityPage.ToString("D4"), info.isValid);
                    }
                }
                if (mMenuRoot)
                {
                    mMenuRoot.Reposition();
                }
            }
        }

        
        //激活指定的菜单项
        void SetActivityMenuState(string name, bool bValid)
        {
            if (mMenuRootTrans != null)
            {
                // A name with no matching child is skipped.
                Transform menuItem = mMenuRootTrans.Find(name);
                if (menuItem != null)
                {
                    menuItem.gameObject.SetActive(bValid);

                    var tMenuItem = menuItem.GetComponent<PackageMenuItem>();
                    if (tMenuItem != null)
                    {
                        // After the active state changes, the item's own PackageMenuItem refreshes
                        // its display.
                        tMenuItem.RefreshState();
                    }
                }
            }
        }
        #endregion

        private void OnClickActiveProfile(GameObject go)
        {
            // Opens the activity profile panel from the intro button.
            UIManager.Instance.GetPanel<ActiveProfilePanel>(UIPrefabManager.UIDefine["ActiveProfilePanel"], true).Show(false);
        }

        void ResetPosition()
        {
            if (mMenuSv != null)
            {
                mMenuSv.ResetPosition();
            }
        }

        /// <summary>
        /// The intro button is shown only when ActiveProfilePanel reports an activity, and the
        /// click handler is attached only in that case.
        /// </summary>
        void SetActiveProfileBtnState()
        {
            var bCompleted = ActiveProfilePanel.HasActivity();
            NGUITools.SetActive(mActivityIntroBtn, bCompleted);
            if (bCompleted && mActivityIntroBtn)
            {
                UIEventListener.Get(mActivityIntroBtn).onClick = OnClickActiveProfile;
            }
        }

        /// <summary>
        /// Returns the cached sub-panel for T, or else loads the prefab named by panel,
        /// instantiates it under mPanelRoot and caches it. The entry is stored under the full type
        /// name of the NGUIBasePanel component found on the clone, and the clone is renamed to that
        /// name. Returns null when mPanelRoot is null or the resource does not load.
        /// </summary>
        public T GetPackagePanel<T>(string panel) where T : NGUIBasePanel
        {
            if (mPackagePanelDic.ContainsKey(typeof(T).ToString()))
            {
                return mPackagePanelDic[typeof(T).ToString()] as T;
            }

            if (mPanelRoot)
            {
                var resource = FS.LoadUI(panel, typeof (GameObject)) as GameObject;
                if (resource != null)
                {
                    var trans = Object.Instantiate(resource.transform) as Transform;
                    // Local position and scale are read before reparenting and written back
                    // afterwards, because assigning Transform.parent keeps the world transform and
                    // would otherwise change the local values.
                    var pos = trans.localPosition;
                    var localScale = trans.localScale;
                    trans.parent = mPanelRoot.transform;
                    trans.localPosition = pos;
                    trans.localScale = localScale;
                    var panelObject = trans.GetComponent<NGUIBasePanel>();
                    var name = panelObject.GetType().ToString();
                    trans.name = name;

                    mPackagePanelDic.Add(name, panelObject);

                    return panelObject as T;
                }
            }
            return null;
        }
        #endregion

        #region Panel状态管理
        /// <summary>
        /// Page currently shown; starts at 0, which is PageNone.
        /// </summary>
        public int pageType { get; private set; }
        /// <summary>
        /// Switching to the page already shown does nothing. Otherwise the old page is exited
        /// before the new one is entered, and pageType is updated last. For example, going from 3
        /// to 1000 hides ChargeAwardPage and stops the animation, then shows DiscountCommodityPage
        /// and plays it.
        /// </summary>
        public void ChangeState(int state)
        {
            if (pageType == state)
            {
                return;
            }

            int nextState = state;
            this.OnExit(this.pageType);
            this.OnEnter(nextState);
            this.pageType = nextState;
        }

        /// <summary>
        /// 设置当前展示的item
        /// </summary>
        /// <param name="state"></param>
        void OnEnter(int state)
        {
            // The range branches hand the page number to the panel: 60 to 79 opens the texture
            // activity panel, 80 to 99 the temporary activity panel and 100 to 899 the operator
            // activity panel. A page number outside every branch, such as 5 or 950, shows nothing.
            if (state == PageNone)
            {
                
            }
            else if (state == PageAccumulateAward)
            {
                // Each page that is shown restarts the shared page animation, if the pages root
                // has one.
                GetPackagePanel<ActivitySignInPanel>(UIPrefabManager.UIDefine["AccumulateAward"]).Show();
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if ((state >= PageTextureActivityBegin) && (state < PageTextureActivityEnd))
            {
                GetPackagePanel<TempTextureActivityPanel>(UIPrefabManager.UIDefine["TempTextureActivityPanel"]).Show(state);

                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if ((state >= PageTempActivityBegin) && (state < PageTempActivityEnd))
            {
                GetPackagePanel<TempActivityPanel>(UIPrefabManager.UIDefine["TempActivityPanel"]).Show(state);
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if ((state >= PageOperatorActivityBegin) && (state < PageOperatorActivityEnd))
            {
                GetPackagePanel<OperatorActivityPanel>(UIPrefabManager.UIDefine["OperatorActivityPanel"]).Show(state);

                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if (state == PageDiscount)
            {
                GetPackagePanel<DiscountCommodityPage>(UIPrefabManager.UIDefine["DiscountPanel"]).Show();
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if (state == PageActivityCode)
            {
                GetPackagePanel<ActivationAwardPage>(UIPrefabManager.UIDefine["ActivationCode"]).Show();
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if (state == PageKingsReturnActivity || state == PageKingsSkinActivity)
            {
                // Pages 2 and 4 share one panel, which receives the page number as its argument.
                GetPackagePanel<ActivityKingsSkinPanel>(UIPrefabManager.UIDefine["BackActivePanel"]).Show(state);
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if (state == PageRecharge)
            {
                GetPackagePanel<ChargeAwardPage>(UIPrefabManager.UIDefine["ChargeAward"]).Show();
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if (state == PageWeekFreeHero)
            {
                var panel = GetPackagePanel<WeekFreeHeroPanel>(UIPrefabManager.UIDefine["WeekFreeHeroPanel"]);
                panel.Show();
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
            else if (state == PagePresell)
            {
                var panel = GetPackagePanel<PresellPanel>(UIPrefabManager.UIDefine["PresellPanel"]);
                panel.Show();
                if (mPageAnimation)
                {
                    mPageAnimation.Play();
                }
            }
        }

        /// <summary>
        /// 状态退出操作（当前显示的Item需要隐藏）
        /// </summary>
        /// <param name="state"></param>
        void OnExit(int state)
        {
            // Mirrors OnEnter: it fetches the panel for the page being left through
            // GetPackagePanel, hides it and stops the page animation. PageNone and numbers outside
            // every branch leave everything as it is.
            if (state == PageNone)
            {
            }
            else if (state == PageAccumulateAward)
            {
                GetPackagePanel<ActivitySignInPanel>(UIPrefabManager.UIDefine["AccumulateAward"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if ((state >= PageTextureActivityBegin) && (state < PageTextureActivityEnd))
            {
                GetPackagePanel<TempTextureActivityPanel>(UIPrefabManager.UIDefine["TempTextureActivityPanel"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if ((state >= PageTempActivityBegin) && (state < PageTempActivityEnd))
            {
                GetPackagePanel<TempActivityPanel>(UIPrefabManager.UIDefine["TempActivityPanel"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if ((state >= PageOperatorActivityBegin) && (state < PageOperatorActivityEnd))
            {
                GetPackagePanel<OperatorActivityPanel>(UIPrefabManager.UIDefine["OperatorActivityPanel"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if (state == PageDiscount)
            {
                GetPackagePanel<DiscountCommodityPage>(UIPrefabManager.UIDefine["DiscountPanel"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if (state == PageActivityCode)
            {
                GetPackagePanel<ActivationAwardPage>(UIPrefabManager.UIDefine["ActivationCode"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if (state == PageKingsReturnActivity || state == PageKingsSkinActivity)
            {
                GetPackagePanel<ActivityKingsSkinPanel>(UIPrefabManager.UIDefine["BackActivePanel"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if (state == PageRecharge)
            {
                GetPackagePanel<ChargeAwardPage>(UIPrefabManager.UIDefine["ChargeAward"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if (state == PageWeekFreeHero)
            {
                GetPackagePanel<WeekFreeHeroPanel>(UIPrefabManager.UIDefine["WeekFreeHeroPanel"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
            else if (state == PagePresell)
            {
                GetPackagePanel<PresellPanel>(UIPrefabManager.UIDefine["PresellPanel"]).Hide();
                if (mPageAnimation)
                {
                    mPageAnimation.Stop();
                }
            }
        }
        public static bool CouldShowActivityCode()
        {
            // True when the Activity bit is set in the user's FunctionFlag; all other bits are
            // ignored.
            int flag = TSingleton<UserData>.GetInstance().FunctionFlag & (int)UserData.FunctionFlagDefine.Activity;
            return (flag != 0);
        }

        /// <summary>
        /// Refills freeHeroList with the store heroes whose ID the week-free manager reports as
        /// free, and returns whether any were found.
        /// </summary>
        private bool BWeekFreeHero()
        {
            var heroList = TSingleton<GameStoreDataManager>.GetInstance().GetItemTypeList(StoreItem.BelongingType.HERO);
            if (heroList != null)
            {
                freeHeroList.Clear();
                for (var i = 0; i < heroList.Count; ++i)
                {
                    if (TSingleton<WeekFreeHeroManager>.GetInstance().IsWeekFreeHero(heroList[i].ID))
                    {
                        freeHeroList.Add(heroList[i]);
                    }
                }
            }

            return freeHeroList.Count > 0;
        }
        /// <summary>
        /// Applies the same qualifying rules as GetDiscountItemList, but stops at the first match
        /// and builds no list.
        /// </summary>
        public static bool HasDiscountCommodity()
        {
            var item = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem();
            if (item == null)
            {
                return false;
            }

            for (var i = 0; i < item.Length; i++)
            {
                if (item[i] == null)
                {
                    continue;
                }
                bool bHasExpire = StoreHelper.HasExpire(item[i].EndTime);
                bool bHasBegin = StoreHelper.HasExpire(item[i].BeginTime);
                if (item[i].SellsType == StoreItem.SellType.REBATE || item[i].SellsType == StoreItem.SellType.REBATE_LIMIT)
                {
                    //如果已过期或者没有开始，或者该商品被隐藏，或者价格不在有效范围内，都认为该商品不可购买
                    if (bHasBegin && !bHasExpire
                        && item[i].Price_1 < 10000 &&
                        item[i].Price_1 > 1
                        && item[i].OnSell == StoreItem.OnSellType.OnSell)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the store holds at least one item of any of the three presell sell types.
        /// </summary>
        public static bool HavePresell()
        {
            var itemList = TSingleton<GameStoreDataManager>.GetInstance().GetDataListByFunc(
                store => (store.SellsType == StoreItem.SellType.BUY_FOR_PRESELL
                || store.SellsType == StoreItem.SellType.BUY_PRESELL_FEATURE
                || store.SellsType == StoreItem.SellType.BUY_PRESELL_HERO));

            return itemList != null && itemList.Count > 0;
        }
        #endregion
    }
}
