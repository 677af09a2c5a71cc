/*
 * Popup panel for one store package: the title, the package contents in a dynamically loaded
 * scroll list, and either the purchase prices or the reason it cannot be bought. Show(StoreItem)
 * stores the package and fills the list at once. State and prices need the ManyPriceDisplay, which
 * DelayInit fetches at the end of the frame after Initialize. Until then InitShow leaves that work
 * to the coroutine, and afterwards it runs it directly. The package's suit list is copied and
 * handed to DynamicScrollView, which calls OnInitItem to fill a StorePackageMsgItem per row.
 * Either price button sends a buy request for one unit in that price's currency and hides the
 * panel. The static helpers deduct the return price of already-owned contents from the package
 * price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class StorePackageMsgPanel : NGUIBasePanel
    {
        #region member
        // 商品信息list
        private List<ItemSuitParam> mPackageItemList = new List<ItemSuitParam>();

        private GameObject mPriceTag;
        private GameObject mOwnTag;

        // 动态列表控件
        private UIScrollView mSv;

        private GameObject mReturnBtn;

        private Transform mTopLeft;
        private Transform mBottomRight;

        // 不可激活原因（已拥有或者超过限期）
        private UILabel mUnactiveReasonLb;

        // 标题文本
        private UILabel mTitleLb;

        // 提示文本
        private UILabel mTipsLb;

        // 奖励内容父物体（backGround）
        private UIWidget mBuyWgt;

        // 直接显示的按钮类型
        private ManyPriceDisplay mPriceDisplay;

        // 防止新手引导时重复执行初始化
        private bool mAddBuyListener = false;

        /// <summary>
        /// Set by DelayInit once the price display has been fetched; while false, InitShow hands
        /// state and price display to the coroutine.
        /// </summary>
        private bool mIsInitFinished = false;

        // 动态列表控件
        private DynamicScrollView<ItemSuitParam> mDynamicSv;

        /// <summary>
        /// Resolved from UIPrefabManager.UIDefine when the panel is constructed; InitData loads the
        /// row prefab from it.
        /// </summary>
        public readonly string packageMsgItemPath = UIPrefabManager.UIDefine["StorePackageMessageItem"];

        // 是否最后帧刷新
        private bool mIsLateUpdate = false;
        #endregion

        #region Property
        public StoreItem currentStore { get; private set; }
        #endregion
        #region unity function

        protected override void Awake()
        {
            var dataScript = GetComponent<XDataStorePackageMsgPanel>();

            if (null != dataScript)
            {
                this.enabled = dataScript.enabled;
                mSv = dataScript.scrollView;
                mOwnTag = dataScript.own;
                mPriceTag = dataScript.price;
                mReturnBtn = dataScript.returnBtn;
                mUnactiveReasonLb = dataScript.unactiveReason;
                mTitleLb = dataScript.title;
                mTipsLb = dataScript.tips;
            }

            base.Awake();

        }

        private void LateUpdate()
        {
            if (mIsLateUpdate && mDynamicSv != null)
            {
                // Called every frame so the dynamic list keeps loading rows as needed.
                mDynamicSv.DynamicLoad();
            }
        }

        private void Start()
        {
            // Called again in InitShow on each show.
            SetWeaponCamera(transform);
        }
        #endregion
        #region Function
        public void Show(StoreItem store)
        {
            base.Show();
            // Registers this instance for back-key handling; Update then treats an Escape release
            // as the return button.
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            InitShow(store);
        }

        public override void Show()
        {
            base.Show();

            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    OnClickReturn(null);
                }
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitComponent();
            InitData();
            AddListener();
            // When the panel is inactive here, InitShow starts DelayInit later instead.
            if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        protected override void OnDestroy()
        {
            RemoveListener();
            base.OnDestroy();
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        private void InitComponent()
        {
            if (mReturnBtn)
            {
                // Assigning onClick replaces any handler already set on the button.
                UIEventListener.Get(mReturnBtn).onClick = OnClickReturn;
            }
        }

        /// <summary>
        /// 初始化商店数据
        /// </summary>
        private void InitData()
        {
            mDynamicSv = new DynamicScrollView<ItemSuitParam>();
            // The dynamic list is initialized only when both the scroll view and the row prefab
            // exist; otherwise InitData and ResetPosition on it have no rows to work with.
            var item = (GameObject)cybeZo.FS.LoadUI(packageMsgItemPath, typeof(GameObject));
            if (mDynamicSv != null && mSv != null && item != null)
            {
                mDynamicSv.Init(item, mSv, null);
            }
        }

        /// <summary>
        /// 延迟初始化
        /// </summary>
        private IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();

            if (mPriceTag != null)
            {
                mPriceDisplay = mPriceTag.GetComponent<ManyPriceDisplay>();
            }

            mIsInitFinished = true;

            if (!mAddBuyListener && mPriceDisplay != null)
            {
                // OnClickBuy is subscribed here, after the price display is found.
                mPriceDisplay.onClickPrice += OnClickBuy;
                mAddBuyListener = true;
            }

            // Applies a package set by Show before initialization had finished.
            if (currentStore != null)
            {
                SetState();
                ShowPackagePrice(currentStore);
            }
        }

        /// <summary>
        /// 添加监听
        /// </summary>
        private void AddListener()
        {
            if (mDynamicSv != null)
            {
                mDynamicSv.OnInitLoadItem += OnInitLoadFinished;
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        private void RemoveListener()
        {
            if (mDynamicSv != null)
            {
                mDynamicSv.OnInitLoadItem -= OnInitLoadFinished;
            }
            // mPriceDisplay stays null if DelayInit never ran, so the buy handler is removed only
            // when it could have been added.
            if (mPriceDisplay != null)
            {
                mPriceDisplay.onClickPrice -= OnClickBuy;
            }
        }

        /// <summary>
        /// 初始化购买
        /// </summary>
        private void InitShow(StoreItem store)
        {
            // The panel is already shown by Show at this point, so a null package leaves it open
            // with its previous contents.
            if (store == null)
            {
                Debug.LogError("The store is null!");
                return;
            }
            // Re-applies the weapon camera view on every show, as Start does on the first.
            SetWeaponCamera(transform);
            currentStore = store;
            // Prices need mPriceDisplay from DelayInit, so before initialization this step is
            // deferred while the list below is filled right away.
            if (mIsInitFinished)
            {
                SetState();
                ShowPackagePrice(store);
            }
            else if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
            SetPackageList(store.suitList);
            if (mTitleLb != null)
            {
                mTitleLb.text = UIStringHelper.GetLanguageString(currentStore.name);
            }
        }

        /// <summary>
        /// 设置界面显示状态
        /// </summary>
        private void SetState()
        {
            bool isOwn = StorePackagePanel.IsOwn(currentStore);

            bool beforeValid = TSingleton<GameStoreDataManager>.GetInstance().IsValidTime(currentStore);

            // Purchasable only when not owned and the store manager reports the package within its
            // valid time; otherwise the owned tag and a reason replace the price.
            var flag = (!isOwn && beforeValid);

            NGUITools.SetActive(mPriceTag, flag);
            NGUITools.SetActive(mOwnTag, !flag);
            if (!flag && mUnactiveReasonLb)
            {
                // Ownership is checked before the time window, so an owned, expired package shows
                // the owned reason.
                if (isOwn)
                {
                    mUnactiveReasonLb.text = UIStringHelper.GetUIStringInfo(104);
                }
                else if (!beforeValid)
                {
                    mUnactiveReasonLb.text = UIStringHelper.GetUIStringInfo(596);
                }
                else
                {
                    mUnactiveReasonLb.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// 设置礼包list
        /// </summary>
        private void SetPackageList(List<ItemSuitParam> list)
        {
            if (list != null)
            {
                mPackageItemList.Clear();
                mPackageItemList.AddRange(list);
            }
            ShowListInfo(mPackageItemList);

            if (mDynamicSv != null)
            {
                // Moves the list back to its start for the new package.
                mDynamicSv.ResetPosition();
            }
        }
        /// <summary>
        /// 显示价格
        /// </summary>
        private void ShowPackagePrice(StoreItem store)
        {
            if (mPriceDisplay != null && store != null)
            {
                // Example: price one 100, contents returning 30 owned → 70 < 100, so 70 is shown
                // with 100 passed alongside; with nothing owned both are equal and the plain price
                // is shown.
                if (store.GetDiscountPrice_1() > GetPackageDiscountPrice(store, BasePriceType.BPT_ONE))
                {
                    mPriceDisplay.ShowPrice(BasePriceType.BPT_ONE, GetPackageDiscountPrice(store, BasePriceType.BPT_ONE), new int[] { store.GetDiscountPrice_1() });
                }
                else
                {
                    mPriceDisplay.ShowPrice(BasePriceType.BPT_ONE, store.GetDiscountPrice_1(), null);
                }
                // Price two is shown as is, without deducting owned contents.
                mPriceDisplay.ShowPrice(BasePriceType.BPT_TWO, store.GetDiscountPrice_2(), null);
            }
        }

        /// <summary>
        /// 展示list
        /// </summary>
        /// <param name="list"></param>
        private void ShowListInfo(List<ItemSuitParam> list)
        {
            if (list == null)
            {
                return;
            }
            if (mDynamicSv != null)
            {
                // Rows are created lazily by the dynamic list, which calls OnInitItem with each
                // row and its data.
                mDynamicSv.InitData(list, OnInitItem);
                mIsLateUpdate = true;
            }
        }

        /// <summary>
        /// 初始化item
        /// </summary>
        private void OnInitItem(DynamicScrollItem item, ItemSuitParam info)
        {
            if (item != null)
            {
                // Row names are the data index padded to four digits, e.g. 7 becomes "0007".
                item.name = item.dataIndex.ToString("D4");
                var awardItem = item.GetComponent<StorePackageMsgItem>();
                if (awardItem != null)
                {
                    awardItem.ShowItemInfo(info);
                }
            }
        }

        /// <summary>
        /// 初始加载结束
        /// </summary>
        private void OnInitLoadFinished()
        {
            // After the first load, the content pivot is set with Center and TopLeft and the list
            // position is reset.
            UITools.SetScrollViewContentPivot(mSv, UIWidget.Pivot.Center, UIWidget.Pivot.TopLeft);
            if (mDynamicSv != null)
            {
                mDynamicSv.ResetPosition();
            }
        }

        /// <summary>
        /// 点击购买
        /// </summary>
        private void OnClickBuy(BasePriceType type)
        {
            // Each price button buys one unit in that price's own currency type.
            if (type == BasePriceType.BPT_TWO)
            {
                if (currentStore != null)
                {
                    GameStoreStrategy.RequestBuyGameStoreItem(currentStore.ID, 1, currentStore.ItemPriceType_2);
                }
            }
            else if (type == BasePriceType.BPT_ONE)
            {
                if (currentStore != null)
                {
                    GameStoreStrategy.RequestBuyGameStoreItem(currentStore.ID, 1, currentStore.ItemPriceType_1);
                }
            }
            // Hides the panel right after sending the request, whatever its outcome.
            Hide();
        }

        /// <summary>
        /// 点击返回
        /// </summary>
        private void OnClickReturn(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// 设置购买背景中武器
        /// </summary>
        /// <param name="weaponRoot"></param>
        private void SetWeaponCamera(Transform weaponRoot)
        {
            if (null == weaponRoot)
                return;

            // Finds the three view anchors by child name; any missing one is passed on as null,
            // and nothing happens without a WeaponViewCamera instance.
            Transform tl = weaponRoot.Find("ViewTopLeft");
            Transform br = weaponRoot.Find("ViewBottomRight");
            Transform cameraRoot = weaponRoot.Find("CameraView");

            if (null != WeaponViewCamera.Instance)
                WeaponViewCamera.Instance.SetViewParam(tl, br, cameraRoot);
        }
        #endregion

        #region static function
        /// <summary>
        /// Returns the chosen discounted price minus the return price of each suit entry the player
        /// owns; 0 for a null store or an unknown price type. Example: 100 with owned returns 40
        /// and 70 gives -10, as nothing clamps the result.
        /// </summary>
        public static int GetPackageDiscountPrice(StoreItem store, BasePriceType type)
        {
            if (store == null)
            {
                return 0;
            }
            int price = 0;

            if (type == BasePriceType.BPT_TWO)
            {
                price = store.GetDiscountPrice_2();
            }
            else if (type == BasePriceType.BPT_ONE)
            {
                price = store.GetDiscountPrice_1();
            }
            else
            {
                price = 0;
            }

            var list = store.suitList;

            if (list != null)
            {
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    var one = list[i];
                    if (IsOwn(one.itemID))
                    {
                        price -= one.returnPrice;
                    }
                }
            }
            return price;
        }

        /// <summary>
        /// 是否拥有这个物品item
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public static bool IsOwn(int itemId)
        {
            // Uses the same lookup and permanence test as StorePackageMsgItem, so the rows marked
            // owned are the entries deducted; items with no store entry count as not owned.
            var storeItem = TSingleton<GameStoreDataManager>.GetInstance().GetDataByFunc(
            (data) =>
            {
                return data.ItemID == itemId;
            });

            if (storeItem != null)
            {
                var ownType = storeItem.Beloning;
                return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(ownType, itemId);
            }
            return false;
        }
        #endregion
    }
}
