/*
 * Builds and shows the store's discount page. On Show it collects the store items that are on
 * sale, use a discount sell type and fall between their begin and end times, then groups them as
 * heroes, weapons, skins, runes and decorations. Each group is sorted by end time, and the groups
 * are joined into one list for a DynamicScrollView. The first show with a non-empty list creates
 * the scroll view from the item prefab and places a copy of the decoration camera; later shows
 * update the data in place. Once data has been given, LateUpdate lets the scroll view load rows
 * every frame, and each row is filled through DiscountCommodityItem.UpdateItemInfo.
 */
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.UI;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// @brief 商城打折列表
    /// @verson 2014.04.17
    /// </summary>
	public class DiscountCommodityPage : NGUIBasePanel 
	{
        /// <summary>
        /// 折扣集合
        /// </summary>
        private List<StoreItem> discountItemList = new List<StoreItem>();
        /// <summary>
        /// A template that InitDate configures and then copies under the panel's grandparent.
        /// </summary>
        private GameObject camera_Decoration;
        private Transform topLeft;
        private Transform bottomRight;
        /// <summary>
        /// 动态滚动列表组件
        /// </summary>
        private DynamicScrollView<StoreItem> mDynamicSV;
        /// <summary>
        /// 滚动视图组件
        /// </summary>
        private UIScrollView mScrollView;

        /// <summary>
        /// Set once the scroll view first receives data. Until then LateUpdate does nothing.
        /// </summary>
        private bool mIsUpdate = false;
        /// <summary>
        /// Guards Init so the scroll view and the camera copy are created only once.
        /// </summary>
        private bool isInit = false;

        private Transform itemRoot = null;
        
        /// <summary>
        /// 列表项预设
        /// </summary>
        private GameObject itemPrefab = null;

        private int ranksNum = 1;

        protected override void Awake()
        {
            XDataDiscountCommodityPage xData = GetComponent<XDataDiscountCommodityPage>();
            if (xData != null)
            {
                // The fields are copied before base.Awake runs.
                enabled = xData.enabled;
                itemRoot = xData.itemRoot;
                camera_Decoration = xData.camera_Decoration;
                topLeft = xData.topLeft;
                bottomRight = xData.bottomRight;
            }
            base.Awake();
        }

        public override void Show()
        {
            base.Show();

            // The list must be rebuilt before UpdateItemList reads it.
            GetDiscountItemList();

            UpdateItemList();
         
            // Each Show starts a new coroutine; it refreshes the layout under itemRoot 0.4 seconds
            // later.
            StartCoroutine(FreshDiscountUI());
        }


        public override bool Hide()
        { 
            return base.Hide();
        }


        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // InitDate has to run first, because it sets mScrollView, which the scroll view's Init
            // receives below.
            InitDate();
            itemPrefab = (GameObject)cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["DiscounItem"], typeof(GameObject));

            mDynamicSV = new DynamicScrollView<StoreItem>();
            if (null != mDynamicSV)
            {
                mDynamicSV.Init(itemPrefab, mScrollView, null);
            }
        }

        private void InitDate()
        {
            if (itemRoot)
            {
                mScrollView = itemRoot.GetComponent<UIScrollView>();
            }
            // Clearing the lists here only empties them, since GetDiscountItemList has already
            // filled and copied them by the time Init runs.
            discountDecoration.Clear();
            discountRune.Clear();
            discountSkin.Clear();
            discountWeapon.Clear();
            discountHero.Clear();
            if (camera_Decoration)
            {
                XDataViewportInit XData = camera_Decoration.GetComponent<XDataViewportInit>();
                UIAnchor uiAnchor = camera_Decoration.GetComponent<UIAnchor>();
                uiAnchor.container = itemRoot.gameObject;
                XData.topLeft = topLeft;
                XData.bottomRight = bottomRight;
                // The camera copy goes two levels above this panel, so the panel needs a parent
                // and a grandparent.
                GameObject go = base.transform.parent.parent.gameObject;
                // The configured template is copied and the copy is activated. Because Init runs
                // once, only one copy is made.
                NGUITools.AddChild(go,camera_Decoration).SetActive(true);
            }
        }

        System.Collections.IEnumerator FreshDiscountUI()
        {
            yield return new WaitForSeconds(0.4f);
            UIHelper.FreshUI(itemRoot);
        }

        private void LateUpdate()
        {
            if (mIsUpdate && null != mDynamicSV)
            {
                mDynamicSV.DynamicLoad();
            }
        }

        #region  更新滚动view
        /// <summary>
        /// 显示列表初始化信息
        /// </summary>
        /// <param name="list"></param>
        private void ShowListInfo(List<StoreItem> list)
        {
            if (null != mDynamicSV)
            {
                // OnInitItemCallback is called for each row the scroll view fills, and mIsUpdate
                // then turns on per-frame loading.
                mDynamicSV.InitData(list, OnInitItemCallback);
                if (!mIsUpdate)
                {
                    mIsUpdate = true;
                }
            }
        }

        /// <summary>
        /// 改变列表信息，不改变滚动位置
        /// </summary>
        /// <param name="list"></param>
        private void UpdateListInfo(List<StoreItem> list)
        {
            if (null != mDynamicSV)
            {
                mDynamicSV.UpdateDataList(list, true);
                // UpdateDataList leaves rows past the list's end as they were, so the rows of an
                // emptied list go back to the pool.
                if (list.Count == 0)
                {
                    mDynamicSV.ClearItemToPool();
                }
                if (!mIsUpdate)
                {
                    mIsUpdate = true;
                }
            }
        }

        private void OnInitItemCallback(DynamicScrollItem item, StoreItem param)
        {
            if (null != item)
            {
                DiscountCommodityItem scripSvItem = item.GetComponent<DiscountCommodityItem>();
                scripSvItem.UpdateItemInfo(param);
            }
        }
        #endregion

        /// <summary>
        /// 展示左边列表信息
        /// </summary>
        /// <param name="listItem"></param>
        private void showItemList(List<StoreItem> listItem)
        {
            if (listItem == null)
            {
                return;
            }
            if (isInit == false)
            {
                // The first call builds the view, gives it data, and then resets its position and
                // layout. Every later call only swaps the data.
                Init();
                isInit = true;
                ShowListInfo(listItem);
                if (mDynamicSV != null)
                {
                    mDynamicSV.ResetPosition();
                    mDynamicSV.Reposition();
                }
                
            }
            else
            {
                UpdateListInfo(listItem);
            }
        }

        /// <summary>
        /// 获取左边列表信息
        /// </summary>
        private void UpdateItemList()
        {
            // An empty list is only passed on once the scroll view has been built.
            if (discountItemList != null && (discountItemList.Count > 0 || isInit))
            {
                showItemList(discountItemList);
            }
        }

        /// <summary>
        /// 获取折扣列表
        /// </summary>
        private void GetDiscountItemList()
        {
            if (discountItemList != null && discountItemList.Count > 0)
            {
                discountItemList.Clear();
            }

            if (discountHero != null && discountHero.Count > 0)
            {
                discountHero.Clear();
            }
            if (discountWeapon != null && discountWeapon.Count > 0)
            {
                discountWeapon.Clear();
            }
            if (discountSkin != null && discountSkin.Count > 0)
            {
                discountSkin.Clear();
            }
            if (discountRune != null && discountRune.Count > 0)
            {
                discountRune.Clear();
            }
            if (discountDecoration != null && discountDecoration.Count > 0)
            {
                discountDecoration.Clear();
            }
            // Within each group, items keep the order of this array until AddDiscountList sorts
            // them.
            StoreItem[] items = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetItemsWithSequenceSort();
            if (items == null)
            {
                return;
            }
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    continue;
                }
                // An item is kept only when its begin time has passed and its end time has not.
                // For example, an item that began yesterday and ends tomorrow is kept; one that
                // begins tomorrow is not.
                bool isExpire = GameLogic.GameHallLogic.StoreHelper.HasExpire(items[i].EndTime);
                bool isInvalid = GameLogic.GameHallLogic.StoreHelper.HasExpire(items[i].BeginTime);
                // Only the three discount sell types qualify, and the item must also be marked for
                // sale.
                if (items[i].SellsType == StoreItem.SellType.BothValidPriceCanUse ||
                    items[i].SellsType == StoreItem.SellType.BothValidPriceCanUseTicket ||
                    items[i].SellsType == StoreItem.SellType.SecondValid)
                {
                    if (isInvalid && !isExpire && items[i].OnSell == StoreItem.OnSellType.IsSell)
                    {
                        SortDiscountList(items[i]);
                    }
                }
            }

            // The order of these calls fixes the display order: heroes, weapons, skins, runes,
            // decorations. SortDiscountList has no card-package case, so card packages never
            // appear on this page.
            if (discountHero != null && discountHero.Count > 0)
            {
                AddDiscountList(discountHero);
            }
            if (discountWeapon != null && discountWeapon.Count > 0)
            {
                AddDiscountList(discountWeapon);
            }
            if (discountSkin != null && discountSkin.Count > 0)
            {
                AddDiscountList(discountSkin);
            }
            if (discountRune != null && discountRune.Count > 0)
            {
                AddDiscountList(discountRune);
            }
            if (discountDecoration != null && discountDecoration.Count > 0)
            {
                AddDiscountList(discountDecoration);
            }

        }

        /// <summary>
        /// 分类添加商品列表
        /// </summary>
        /// <param name="item"></param>
        private void SortDiscountList(StoreItem item)
        {
            if (item == null)
            {
                return;
            }
            switch (item.Beloning)
            {
                case StoreItem.BelongingType.HeroSkin:
                    discountSkin.Add(item);
                    break;
                case StoreItem.BelongingType.Hero:
                    discountHero.Add(item);
                    break;
                case StoreItem.BelongingType.Weapon:
                    discountWeapon.Add(item);
                    break;
                case StoreItem.BelongingType.Fuwen:
                    discountRune.Add(item);
                    break;
                case StoreItem.BelongingType.Decoration:
                    discountDecoration.Add(item);
                    break;
            }
        }

        /// <summary>
        /// 集合添加
        /// </summary>
        /// <param name="list"></param>
        private void AddDiscountList(List<StoreItem> list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            // Ascending by end time, so the offer ending soonest comes first in its group. For
            // example, end times 300, 100 and 200 become 100, 200, 300. List.Sort is not stable,
            // so items with equal end times may change order.
            list.Sort((a, b) => { return a.EndTime > b.EndTime ? 1 : (a.EndTime < b.EndTime ? -1 : 0); });

            for (int i = 0; i < list.Count; i++)
            {
                discountItemList.Add(list[i]);
            }
        }

        #region 添加商品列表
        /// <summary>
        /// 筛选的英雄
        /// </summary>
        private List<StoreItem> discountHero = new List<StoreItem>();
        /// <summary>
        /// 筛选的武器
        /// </summary>
        private List<StoreItem> discountWeapon = new List<StoreItem>();
        /// <summary>
        /// 筛选的皮肤
        /// </summary>
        private List<StoreItem> discountSkin = new List<StoreItem>();
        /// <summary>
        /// 筛选的符文
        /// </summary>
        private List<StoreItem> discountRune = new List<StoreItem>();
        /// <summary>
        /// 筛选的装饰品
        /// </summary>
        private List<StoreItem> discountDecoration = new List<StoreItem>();

        #endregion
	}
}
