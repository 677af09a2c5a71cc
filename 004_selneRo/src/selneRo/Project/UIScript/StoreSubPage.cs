/*
 * Runs one store page, chosen by pageType, and shows or hides it with enter and exit animations.
 * Show resets dynamic loading and calls UpdateItemList, which builds the page's data. Hero and
 * inscription pages use a DynamicScrollView, whose item prefab is loaded on first use, and slide
 * their items in. Decoration and month-card pages fill a DragPanelManager directly. isInit makes
 * the prefab load and scroll view setup happen once. mIsUpdate gates the per-frame DynamicLoad in
 * LateUpdate and is set after list data is given, or at the end of the slide-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using cybeZo;
using UnityEngine;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.DataManager;

namespace selneRo.Project.UIScript
{
    public class StoreSubPage : StoreItem_UI
    {
        public StoreUIDefine.PageType   pageType;
        public Animation                pageAnim;
        public string                   strEnterAnimName = "StorePageAnimation";
        public string                   strExitAnimName = "StorePageBackAnimation";
        public GameObject               objPageRoot;
        public Transform                itemRoot;
        private DragPanelManager        mDragPanelMgr;

        private Transform               cachedTrans;
        private Transform               trans;
        private GameObject              itemPrefab;
        private string                  itemType;
        private DynamicScrollView<StoreItem> mDynamicSV;
        private UIScrollView            mScrollView;
        private bool                    mIsUpdate = false;
        private bool                    isInit;
        /// <summary>
        /// Horizontal spacing per item index in local units: 156 on the hero page and 140 on the
        /// inscription page, set in showItemList.
        /// </summary>
        private int                     ItemWeight = 156;

        private List<StoreItem>         mGemList = new List<StoreItem>();
        private List<StoreItem>         mHeroList = new List<StoreItem>();
        private List<StoreItem>         listItems = new List<StoreItem>();
        
        public void Show()
        {
            // This stops LateUpdate's dynamic loading until the new list is given or the slide-in
            // animation finishes.
            mIsUpdate = false;
            if (objPageRoot)
            {
                objPageRoot.SetActive(true);
            }
            UpdateItemList();
            if (pageAnim)
            {
                pageAnim.Stop();
                pageAnim.Play(strEnterAnimName);
            }

            //动画播放完后，刷新UI，解决重影问题
            if (gameObject.activeInHierarchy)
            {
                // Started by name so the Hide methods' StopAllCoroutines cancels it. It is only
                // started when active, because Unity cannot start a coroutine on an inactive
                // object.
                StartCoroutine("DelayFresh");
            }
        }

        IEnumerator DelayFresh()
        {
            // Waits for the enter clip's length, or 0.1 s when there is no Animation, before
            // reactivating the root and refreshing its UI.
            float time = (pageAnim != null) ? pageAnim[strEnterAnimName].length : 0.1f;
            yield return new WaitForSeconds(time);
            objPageRoot.SetActive(true);
            UIHelper.FreshUI(objPageRoot.transform);
        }

        public void HideWithAnimation()
        {
            // Cancels a pending DelayFresh, slide-in or DelayResetPos, so none of them reactivates
            // or moves the page after it is hidden.
            StopAllCoroutines();
            if (pageAnim)
            {
                pageAnim.Stop();
                pageAnim.Play(strExitAnimName);
            }
        }
        
        public void HideImmediately()
        {
            StopAllCoroutines();
            if (pageAnim)
            {
                pageAnim.Stop();
            }
            if (objPageRoot)
            {
                objPageRoot.SetActive(false);
            }
        }

        void Awake()
        {  
            var xData = GetComponent<XDataStoreSubPage>();
            if(null != xData)
            {
                this.enabled        = xData.enabled;
                strEnterAnimName    = xData.strEnterAnimName;
                strExitAnimName     = xData.strExitAnimName;
                itemRoot            = xData.itemRoot;
                objPageRoot         = xData.objPageRoot;
                pageAnim            = xData.pageAnim;
                pageType            = xData.pageType;
            }

            // Built after the XData copy, so the panel manager uses XData's itemRoot when there is
            // one.
            mDragPanelMgr = new DragPanelManager(itemRoot);
            mDynamicSV = new DynamicScrollView<StoreItem>();
            
            InitComponent();
        }

        /// <summary>
        /// Needs mScrollView already set; UpdateHeroList and UpdateRuneList set it before
        /// showItemList calls this.
        /// </summary>
        void Init()
        {
            InitDate();

            if (mDynamicSV != null && itemPrefab)
            {
                mDynamicSV.Init(itemPrefab, mScrollView, null);
            }
        }

        /// <summary>
        /// Maps the page type to an item type name; reserved pages leave itemType unset, and a
        /// prefab loads only when the address is non-empty.
        /// </summary>
        void InitDate()
        {
            switch (pageType)
            {
                case StoreUIDefine.PageType.RESERVED :
                    break;
                case StoreUIDefine.PageType.HERO :
                    itemType = "StoreHeroItem";
                    break;
                case StoreUIDefine.PageType.RESERVED_2 :
                    break;
                case StoreUIDefine.PageType.INSCRIPTION :
                    itemType = "StoreInscriptionItem";
                    break;
                case StoreUIDefine.PageType.DECORATION:
                    itemType = "StoreDecorationItem";
                    break;
                case StoreUIDefine.PageType.MONTH_CARD:
                    itemType = "MonthCardItem";
                    break;
                case StoreUIDefine.PageType.RESERVED_3:
                    break;
            }

            string address = DragPanelItemDefine.GetPrefabAddress(itemType);
            if (address != string.Empty)
            {
                itemPrefab = FS.LoadUI(address);
            }
        }
        
        void InitComponent()
        {
            cachedTrans = transform;
        }

        void LateUpdate()
        {
            if (mIsUpdate && mDynamicSV != null)
            {
                mDynamicSV.DynamicLoad();
            }
        }

        void ShowListInfo(List<StoreItem> list)
        {
            if (mDynamicSV != null)
            {
                mDynamicSV.InitData(list, OnInitItemCallback);
                if(!mIsUpdate)
                {
                    mIsUpdate = true;
                }
            }
        }

        void UpdateListInfo(List<StoreItem> list)
        {
            if (mDynamicSV != null)
            {
                mDynamicSV.UpdateDataList(list);
                if(!mIsUpdate)
                {
                    mIsUpdate = true;
                }
            }
        }

        void OnInitItemCallback(DynamicScrollItem item, StoreItem param)
        {
            if (item != null)
            {
                // Items are named by data index, zero-padded to four digits (index 7 becomes
                // "0007"). enterAnimation, filterByVisible and SortByName parse these names back
                // to ints.
                item.name = item.dataIndex.ToString("D4");
                switch (pageType)
                {
                    case StoreUIDefine.PageType.RESERVED :
                        break;
                    case StoreUIDefine.PageType.HERO :
                        StoreHeroItemInfo_UI heroItemInfo = item.GetComponent<StoreHeroItemInfo_UI>();
                        // The inherited StoreItem_UI update runs on this page before the item's
                        // own info component gets the data.
                        base.UpdateItemInfo(param);
                        heroItemInfo.UpdateItemInfo(param);
                        break;
                    case StoreUIDefine.PageType.RESERVED_2 :
                        break;
                    case StoreUIDefine.PageType.INSCRIPTION :
                        StoreInscriptionItem_UI inscriptionInfo = item.GetComponent<StoreInscriptionItem_UI>();
                        base.UpdateItemInfo(param);
                        inscriptionInfo.UpdateItemInfo(param);
                        break;
                }
            }
        }

        /// <summary>
        /// The first call does the one-time setup and loads data; later calls only update the data
        /// list. On hero and inscription pages mIsUpdate stays false here and is turned on when the
        /// slide-in ends. Other pages turn it on at once through ShowListInfo or UpdateListInfo.
        /// </summary>
        void showItemList(List<StoreItem> listItem)
        {
            if(pageType == StoreUIDefine.PageType.INSCRIPTION || pageType == StoreUIDefine.PageType.HERO)
            {
                if(pageType == StoreUIDefine.PageType.HERO)
                {
                    ItemWeight = 156;
                }
                if(pageType == StoreUIDefine.PageType.INSCRIPTION)
                {
                    ItemWeight = 140;
                }
                if(!isInit)
                {
                    isInit = true;
                    Init();
                    if (mDynamicSV != null)
                    {
                        //传的参考这里传的OnInitItemCallback方法是有用处的
                        //初始化子节点
                        mDynamicSV.InitData(listItem, OnInitItemCallback);
                        //动态加载显示项
                        mDynamicSV.DynamicLoad();
                        mDynamicSV.DynamicLoad();
                        //重置位置
                        mDynamicSV.ResetPosition();
                        if(mScrollView)
                        {
                            mScrollView.RestrictWithinBounds(true);
                        }
                        enterAnimation(itemRoot);
                    }
                }
                else
                {
                    if (mDynamicSV != null)
                    {
                        //此处有更新UIGrid中的数据
                        mDynamicSV.UpdateDataList(listItem);
                    }
                    enterAnimation(itemRoot);                    
                }
            }
            else
            {
                if(!isInit)
                {   
                    isInit = true;
                    Init();
                    ShowListInfo(listItem);
                    if (mDynamicSV != null)
                    {
                        mDynamicSV.ResetPosition();
                    }
                }
                else
                {
                    UpdateListInfo(listItem);
                }
            }           
        }

        /// <summary>
        /// Takes the grid's visible children plus one more and sorts them by index. Each target is
        /// index * ItemWeight on x; for example, "0003" on the hero page goes to x = 3 * 156 = 468.
        /// </summary>
        void enterAnimation(Transform itemRoot)
        {
            List<Transform> itemTransfroms = new List<Transform>();
            List<Vector3> itemTranPos = new List<Vector3>();

            UIGrid mItemRoot = itemRoot.GetComponent<UIGrid>();
            itemTransfroms = mItemRoot.GetChildList();

            //抛弃非可见项
            itemTransfroms = filterByVisible(itemTransfroms);

            //排序
            itemTransfroms.Sort(SortByName);

            for(int i = 0; i < itemTransfroms.Count; i++)
            {
                itemTranPos.Add(new Vector3(int.Parse(itemTransfroms[i].name) * ItemWeight, 0, 0));
            }

            StartCoroutine(animation(itemTransfroms, itemTranPos));
        }

        List<Transform> filterByVisible(List<Transform> trans)
        {
            int i;
            for(i = 0; i < trans.Count; i++)
            {
                // Every child is first snapped to its final slot, so visibility is tested where
                // the item will end up.
                trans[i].localPosition = new Vector3(int.Parse(trans[i].name) * ItemWeight, 0, 0);
            }

            List<Transform> lis = new List<Transform>();

            for(int j = 0; j < trans.Count; j++)
            {
                UIScrollView p = NGUITools.FindInParents<UIScrollView>(trans[j]);
                if(p.panel.IsVisible(trans[j].position))
                {
                    lis.Add(trans[j]);
                }
            }
            // One item past the visible ones is kept: the element at position lis.Count of the
            // unsorted input. For example, with 5 of 8 visible, trans[5] is added.
            if(lis.Count < trans.Count)
            {
                lis.Add(trans[lis.Count]);
            }
            return lis;
        }

        /// <summary>
        /// Orders by the numeric value of the names, so every name must parse as an int or
        /// int.Parse throws.
        /// </summary>
        int SortByName(Transform a, Transform b)
        {
            if (int.Parse(a.name) > int.Parse(b.name))
            {
                return 1;
            }
            else if (int.Parse(a.name) == int.Parse(b.name))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        IEnumerator animation(List<Transform> heroTransforms, List<Vector3> heroTranPos)
        {
            // Items start one ItemWeight past the last target; targets 0, 156 and 312 start at
            // 468. Each 0.2 s tween starts 0.1 s after the previous one, so they overlap. 0.1 s
            // after the last tween starts, dynamic loading is turned on.
            Vector3 startPos = heroTranPos[heroTranPos.Count - 1] + new Vector3(ItemWeight, 0, 0);
            foreach (var item in heroTransforms)
            {
                item.localPosition = startPos;
            }
            for (int i = 0; i < heroTransforms.Count; i++)
            {
                TweenPosition.Begin(heroTransforms[i].gameObject, 0.2f, heroTranPos[i]);
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.1f);
            mIsUpdate = true;
        }

        void UpdateItemList()
        {
            switch (pageType)
            {
                case StoreUIDefine.PageType.RESERVED :
                    break;
                case StoreUIDefine.PageType.HERO :
                    UpdateHeroList();
                    break;
                case StoreUIDefine.PageType.RESERVED_2 :
                    break;
                case StoreUIDefine.PageType.INSCRIPTION :
                    UpdateRuneList();
                    break;
                case StoreUIDefine.PageType.DECORATION :
                    UpdateDecorationList(mDragPanelMgr);
                    break;
                case StoreUIDefine.PageType.MONTH_CARD :
                    UpdateMonthCardList(mDragPanelMgr);
                    break;
                case StoreUIDefine.PageType.RESERVED_3 :
                    break;
            }

            // Decoration and month-card pages fill their panel themselves and leave listItems
            // untouched, so for them showItemList runs only if listItems already holds items.
            if(listItems.Count > 0)
            {
                showItemList(listItems);
            }
        }

        void UpdateHeroList()
        {
            if (cachedTrans != null)
            {
                trans = cachedTrans.Find("HeroPage/PageRoot/ItemList");
            }
            if (trans)
            {
                mScrollView = trans.GetComponent<UIScrollView>();
            }
            // listItems now refers to StoreLogic's own list object, not a copy.
            listItems = TSingleton<StoreLogic>.GetInstance().storeHeroPage.storeHeroList;
        }

        void UpdateRuneList()
        {
            trans = cachedTrans.Find("RunePage/PageRoot/ItemList");
            if (trans)
            {
                mScrollView = trans.GetComponent<UIScrollView>();
            }
            // Copies the Gem-type store items into listItems, replacing its previous contents.
            var itemList = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetItemTypeList(StoreItem.BelongingType.Gem);
            listItems.Clear();
            for(int i = 0; i < itemList.Count; i ++)
            {
                listItems.Add(itemList[i]);
            }
        }
        
        void UpdateCloudList()
        {
            trans = cachedTrans.Find("RunePage/PageRoot/ItemList");
            if (trans)
            {
                mScrollView = trans.GetComponent<UIScrollView>();
            }
            var itemList = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetItemTypeList(StoreItem.BelongingType.Gem);
            listItems.Clear();
            for(int i = 0; i < itemList.Count; i ++)
            {
                listItems.Add(itemList[i]);
            }
        }

        /// <summary>
        /// Static, so it only touches the manager passed in. The panel position is reset before the
        /// items are replaced, and the scroll view is reset and clamped afterwards.
        /// </summary>
        static void UpdateDecorationList(DragPanelManager dragPanelMgr)
        {
            if(dragPanelMgr == null)
            {
                return;
            }
            List<StoreItem> itemList = cybeZo.TSingleton<GameStoreDataManager>.GetInstance()
                                                                                    .GetDataListByFunc(FilterDecorationFunc);
            dragPanelMgr.ResetPanelPosition();
            dragPanelMgr.UpdateItems("StoreDecorationItem", itemList);
            if(dragPanelMgr.ScrollView)
            {
                dragPanelMgr.ScrollView.ResetPosition();
                dragPanelMgr.ScrollView.RestrictWithinBounds(true);
            }
        }

        /// <summary>
        /// Keeps only non-null decoration items that are on sale; a time-limited sale is dropped
        /// once its EndTime has passed.
        /// </summary>
        static bool FilterDecorationFunc(StoreItem item)
        {
            if(null != item && StoreItem.BelongingType.Decoration == item.Beloning)
            {
                if(StoreItem.OnSellType.OnSell != item.OnSell)
                {
                    return false;
                }
                if(StoreItem.SellType.LimitSellTime == item.SellsType
                    && StoreHelper.HasExpire(item.EndTime))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        void UpdateMonthCardList(DragPanelManager dragPanelMgr)
        {
            if(dragPanelMgr == null)
            {
                return;
            }
            List<DynamicChargeData> itemList = TSingleton<ChargeSystem>.GetInstance().GetShowProductList_MonthCard();
           
            // The background colours are set on the list before it is given to the panel.
            TSingleton<ChargeSystem>.GetInstance().UpdateBgColor(itemList);
            dragPanelMgr.ResetPanelPosition();
            dragPanelMgr.UpdateItems<DynamicChargeData>("MonthCardItem", itemList);

            // The panel position is reset a second time 0.1 s later, after the frame that updated
            // the items.
            StartCoroutine("DelayResetPos", dragPanelMgr);
        }

        private IEnumerator DelayResetPos(DragPanelManager dragPanelMgr)
        {
            yield return new WaitForSeconds(0.1f);
            dragPanelMgr.ResetPanelPosition();
        }

        /// <summary>
        /// 1,2,3,4,not sift list
        /// </summary>
        public void SiftGemList(int index)
        {
            if(mDragPanelMgr == null)
            {
                return;
            }
            mGemList.Clear();
            IList<StoreItem> itemList = cybeZo.TSingleton<GameStoreDataManager>.GetInstance()
                                                                                     .GetItemTypeList(StoreItem.BelongingType.Gem);
            if(index > 0)
            {
                for (int i = 0, len = itemList.Count; i < len; i++)
                {
                    int ItemTemplateID = itemList[i].ItemID;
                    BattleProp data = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(ItemTemplateID);
                    if(data != null)
                    {
                        //2级与其他纹章品阶上有1级差异
                        if(index > 1)
                        {
                            if (data.SpellLevel == index + 1)
                            {
                                mGemList.Add(itemList[i]);
                            }
                        }
                        else
                        {
                            if (data.SpellLevel == index)
                            {
                                mGemList.Add(itemList[i]);
                            }
                        }
                    }
                }
            }
            else
            {
                mGemList.AddRange(itemList);
            }
            ShowListInfo(mGemList);
            if (mDynamicSV != null)
            {
                mDynamicSV.ResetPosition();
            }
        }
    }
}
