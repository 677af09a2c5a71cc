/*
 * Drives the cloud store's main screen. On Show it requests the store list and the player's buy
 * list, and the results arrive as UILogicManager events that fill a dynamic scroll view of items.
 * While the static refresh flag is true, Update asks for detail info on every listed item every
 * two seconds, and a detail reply redraws the list only when something has changed. Tapping an
 * item opens a detail panel and hides the list until that panel's close callback runs. The
 * purchases panel is created once, kept in a static field and hidden together with this one.
 */
using UnityEngine;
using selneRo.GameLogic.Others.CloudSystem;
using PlayerUIManager;
using selneRo.GameLogic.UILogic;
using galvaTra;
using selneRo.Project.Assets.Scripts.DataManager;
using System.Collections.Generic;
using selneRo.Project.UIScript;
using cybeZo;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Store.StoreHeroLevelMgr;

namespace selneRo.Project.UIScript
{
    public class StoreCloudPanel : NGUIBasePanel
    {
        public delegate void DetailCallbackFunc(StoreCloudItem item);
        public delegate void DetailCloseFunc();

        private DynamicScrollView<CloudItemInfo> mDynamicSV = null;
        private UIScrollView mScrollView = null;
        private GameObject itemPrefab = null;

        private GameObject itemListObj = null;

        private UILabel mTimeIntervalLbl = null;// the next time Interval

        /// <summary>
        /// Gates the per-frame DynamicLoad in LateUpdate; Show clears it, and it becomes true again
        /// once list data reaches the scroll view.
        /// </summary>
        private bool mIsUpdate = false;

        /// <summary>
        /// Seconds accumulated toward the next poll. It grows only while refresh is true and is
        /// reset after each poll, so time from an interrupted period carries over when polling
        /// resumes.
        /// </summary>
        private float mWaitTime = 0;

        /// <summary>
        /// Set by the first list result; afterwards, results update the existing scroll view
        /// instead of initialising it again.
        /// </summary>
        private bool isInit = false;//初始化 

        /// <summary>
        /// Shared with other panels. Show, EnableRefresh and StoreCloudMyPanel's close set it;
        /// Hide, opening the purchases panel and opening an item's detail clear it.
        /// </summary>
        public static bool refresh = false;
        private bool isHighLighted = false;

        /// <summary>
        /// OnBuyItemResult calls Hide on this without a check, so it must hold a panel whenever a
        /// purchase result can arrive.
        /// </summary>
        public static StoreBuyManyConfirmPanel sBuyConfirmPanel = null;

        // my cloud buy
        public static StoreCloudMyPanel sMyBuyPanel = null;
      

        UILabel mDate;


        StoreCloudItem mCurrSelItem = null;
        public StoreCloudPanel()
            : base()
        {

        }
        protected override void Awake()
        {
            base.Awake();
            // The gold and credit listeners and the three result listeners are removed only in
            // OnDestroy, so they stay active while the panel is hidden.
            this.InitComponent();
            AddEvent();
           
        }

        protected override void OnDestroy()
        {
            RemoveEvent();
            TSingleton<UserData>.GetInstance().RemoveUserPropertyListener(UserData.USERDATETYPE.USER_GOLD, _OnUserGoldChanged);
            TSingleton<UserData>.GetInstance().RemoveUserPropertyListener(UserData.USERDATETYPE.USER_CREDIT, _OnUserCreditChanged);
            
        }
        public void Show()
        {
            Debug.Log("StoreCloudPanel.show() **************************");
            base.Show();
            mIsUpdate = false;
            // Starts the detail polling in Update.
            StoreCloudPanel.refresh = true;

            _OnUserStoneChanged(TSingleton<StoreHeroLevelInfoManager>.GetInstance().GetHeroStoneCount());
            Transform weaponRoot = base.transform.Find("Center");
            // Points the weapon view camera at the markers under Center.
            this.SetWeaponCamera(weaponRoot);

            // ask for cloud info
            TSingleton<StoreLogic>.GetInstance().ReqCloudStoreInfo();

            // This class registers no listener for the buy-list result; StoreCloudMyPanel listens
            // for it while it is shown.
            TSingleton<StoreLogic>.GetInstance().ReqCloudBuyList();
        }

        public void Hide()
        {
            base.Hide();
            // The purchases panel is created only on its first button click, so it may still be
            // null here.
            if ( null != sMyBuyPanel)
            {
                sMyBuyPanel.Hide();
            }

            StoreCloudPanel.refresh = false;
            isHighLighted = false;
        }
        void InitComponent()
        {
            Transform root = this.transform;
            TSingleton<UserData>.GetInstance().AddUserPropertyListener(UserData.USERDATETYPE.USER_GOLD, _OnUserGoldChanged); //金币
            TSingleton<UserData>.GetInstance().AddUserPropertyListener(UserData.USERDATETYPE.USER_CREDIT, _OnUserCreditChanged);
            GameObject addBtn = null;
           

            addBtn = GetObj("TopRight/Diamond/AddButton");
            // GetObj results are used without a check, so the Center/Time and Center/Duration
            // objects must exist in the hierarchy.
            this.mDate = GetObj("Center/Time").GetComponent<UILabel>();
          

            this.mTimeIntervalLbl = GetObj("Center/Duration").GetComponent<UILabel>();

            if(addBtn)
            {
                UIEventListener.Get(addBtn).onClick = OnClickCharge;
            }
            Transform trans = root.Find("TopRight/ReturnButton");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = OnClickClose;
            }
            trans = root.Find("BottomRight/MyCloudBuyButton");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = OnClickMyCloudBuy;
            }
            trans = root.Find("Center/Rule/RuleButton");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = OnClickRule;
            }

            trans = root.Find("Center/CloudItemList");
            if (trans)
            {
                this.itemListObj = trans.gameObject;
                this.mScrollView = trans.GetComponent<UIScrollView>();

            }
            this.mDynamicSV = new DynamicScrollView<CloudItemInfo>();

            string prefPath = DragPanelItemDefine.GetPrefabAddress("StoreCloudItem");
            if (prefPath != string.Empty)
            {
                this.itemPrefab = FS.LoadUI(prefPath);
            }

            // The scroll view is initialised only if the item prefab address resolved and its load
            // produced an object.
            if (this.mDynamicSV != null && this.itemPrefab)
            {
                this.mDynamicSV.Init(this.itemPrefab, this.mScrollView, null);
            }

            int ot = TSingleton<StoreHeroLevelInfoManager>.GetInstance().GetCost(StoreMoneyType.E_DIAMOND);
            int gt = TSingleton<StoreHeroLevelInfoManager>.GetInstance().GetCost(StoreMoneyType.E_GOLD);

        }

        void AddEvent()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Evt_CloudStore_Result, OnGetCloudStoreInfoList);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Evt_CloudDetailInfo_Result, OnGetDetailInfo);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Evt_BuyCloudItem_Result, OnBuyItemResult);
        }
        void RemoveEvent()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Evt_CloudStore_Result, OnGetCloudStoreInfoList);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Evt_CloudDetailInfo_Result, OnGetDetailInfo);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Evt_BuyCloudItem_Result, OnBuyItemResult);
        }
        //=======================

        void OnClickClose(GameObject go)
        {

            Debug.Log("StoreCloudPanel.OnClickClose()");
            // Switches the game state to the jump manager's quit state before hiding.
            TSingleton<GameStateManager>.GetInstance().ChangeState(TSingleton<StorePanelJumpMgr>.GetInstance().QuitJumpState);
            Hide();
        }
        // click my cloud button
        void OnClickMyCloudBuy(GameObject go)
        {
            Debug.Log("StoreCloudPanel.OnClickMyCloudBuy()");
            // Pauses polling while the purchases panel is open; closing that panel sets the flag
            // again.
            StoreCloudPanel.refresh = false;
            if(null == StoreCloudPanel.sMyBuyPanel)
            {
               // GetPanel is called only on the first click, and the instance is cached in the
               // static field for later clicks.
               StoreCloudPanel.sMyBuyPanel = UIManager.Instance.GetPanel<StoreCloudMyPanel>(UIPrefabManager.UIDefine["StoreCloudMinePanel"], true);
              
            }
            StoreCloudPanel.sMyBuyPanel.Show();
        }

        void OnClickRule(GameObject go)
        {
            Debug.Log("StoreCloudPanel.OnClickRule()");

            StoreCloudRulePanel rulePanel = UIManager.Instance.GetPanel<StoreCloudRulePanel>(UIPrefabManager.UIDefine["StoreCloudRulePanel"], true);

            rulePanel.Show();
        }
        void OnClickItemDetail(StoreCloudItem item)
        {
            // Polling stops before the null check, so even a null item pauses it.
            StoreCloudPanel.refresh = false;
            if (null == item)
            {
                return;
            }

            this.mCurrSelItem = item;
            isHighLighted = true;
               
            CloudItemInfo itemInfo = item.GetData();
            SetDate(itemInfo);

            if (itemInfo != null)
            {
                // The detail panel is opened with the item's index in CloudSystem, looked up from
                // its itemId, and it calls OnDetailPanleClosed when it closes.
                int itemIndex = TSingleton<CloudSystem>.GetInstance().GetItemIndex(itemInfo.itemId);
                StoreCloudDetailPanel detailPanel = UIManager.Instance.GetPanel<StoreCloudDetailPanel>(UIPrefabManager.UIDefine["StoreCloudDetailPanel"], true);


                detailPanel.Show(itemIndex, OnDetailPanleClosed);
                //hide item list
                if (null != this.itemListObj)
                {
                    // The item list stays hidden while the detail panel is up.
                    this.itemListObj.SetActive(false);
                }
            }
        }


        // detail panel callback
        void OnDetailPanleClosed()
        {
            // active itemlist
            if (null != this.itemListObj && !this.itemListObj.activeInHierarchy)
            {
                // Restores the list hidden by OnClickItemDetail; refresh is not turned back on
                // here.
                this.itemListObj.SetActive(true);
            }

            Transform weaponRoot = base.transform.Find("Center");
            // Reapplies the Center view markers to the weapon camera once the detail panel has
            // closed.
            this.SetWeaponCamera(weaponRoot);
        }
        // set data
        void SetDate(CloudItemInfo info)
        {
            // Both labels are needed; if either is missing, nothing is written.
            if (null == this.mDate || null == this.mTimeIntervalLbl)
            {
                return;
            }
            if (info == null)
            {
                // A null item clears only the date label and leaves the interval label as it was.
                mDate.text = string.Empty;
                return;
            }

            // For a real item, the interval label gets CloudSystem's current interval after ": ";
            // none of the item's own fields are read.
            this.mTimeIntervalLbl.text = ": " + TSingleton<CloudSystem>.GetInstance().GetCurrTimeInterval();
        }
        // reset item camera position
        void SetWeaponCamera(Transform weaponRoot)
        {
            if (weaponRoot == null)
            {
                return;
            }

            // Any of these children that are missing are passed on as null.
            Transform viewTopLeft = weaponRoot.Find("ViewTopLeft");
            Transform viewBottomRight = weaponRoot.Find("ViewBottomRight");
            Transform cameraView = weaponRoot.Find("CameraView");

            // Nothing happens when no WeaponViewCamera instance exists.
            if (WeaponViewCamera.Instance != null)
            {
                WeaponViewCamera.Instance.SetViewParam(viewTopLeft, viewBottomRight, cameraView);
            }
        }
        // charge
        void OnClickCharge(GameObject go)
        {
            UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
        }


        public void EnableRefresh()
        {
            StoreCloudPanel.refresh = true;
        }
        /// <summary>
        /// Once data has been given to the scroll view, DynamicLoad runs every frame after Update.
        /// </summary>
        void LateUpdate()
        {
            if (mIsUpdate)
            {
                if (this.mDynamicSV != null)
                {
                    this.mDynamicSV.DynamicLoad();
                }
            }
        }
        void InitScrollView(List<CloudItemInfo> list)
        {
            if(this.mDynamicSV != null)
            {
                this.mDynamicSV.InitData(list, OnInitItemCallback);
                mIsUpdate = true;
            }
        }

        void UpdateScrollView(List<CloudItemInfo> list)
        {
            if(this.mDynamicSV != null)
            {
               this.mDynamicSV.UpdateDataList(list);
                mIsUpdate = true;
            }
        }

        // show cloud item list 
        void showItemList(List<CloudItemInfo> listItem)
        {
            // Unlike StoreCloudMyPanel, this passes an empty list on as it is; the first call
            // initialises the scroll view and resets its position, and later calls only update the
            // data.
            if (!isInit)
            {
                isInit = true;
                this.Init();
                this.InitScrollView(listItem);

                if (this.mDynamicSV != null)
                {
                    this.mDynamicSV.ResetPosition();
                }
            }
            else
            {
                this.UpdateScrollView(listItem);
             }
        }

        void Update()
        {
            if(StoreCloudPanel.refresh)
            {
                mWaitTime += Time.deltaTime;
                // After two seconds of accumulated frame time, one detail request goes out for
                // each item in cloudItemList, so five items give five requests per period; the
                // replies arrive in OnGetDetailInfo.
                if (mWaitTime >= 2.0)
                {
                    for (int i = 0; i < TSingleton<CloudSystem>.GetInstance().cloudItemList.Count; i++)
                    {
                        CloudItemInfo itemInfo = TSingleton<CloudSystem>.GetInstance().cloudItemList[i];
                        TSingleton<StoreLogic>.GetInstance().ReqCloudDetailInfo(itemInfo.keyId);
                    }

                    // Resetting to zero drops any overshoot past two seconds, so each period lasts
                    // at least two seconds.
                    mWaitTime = 0;

                    
                }
            }

            

        }
        //init item info
        void OnInitItemCallback(DynamicScrollItem item, CloudItemInfo param)
        {
            if (item != null)
            {
                // Items are named by their data index padded to four digits, so index 12 becomes
                // "0012".
                item.name = item.dataIndex.ToString("D4");
                StoreCloudItem script = item.GetComponent<StoreCloudItem>();
                script.UpdateItemInfo(param);
                // The detail callback is what makes tapping an item open its detail panel.
                script.SetDetailCallback(OnClickItemDetail);
            }
        }


        void _OnUserGoldChanged(int icur, int ilast)
        {
        }

        void _OnUserCreditChanged(int iCur, int iLast)
        {
        }

        void _OnUserStoneChanged(int iCur)
        {
        }

        //==============================
        //   call back
        //=============================
        void OnGetCloudStoreInfoList(object obj)
        {

            Debug.Log("===============StoreCloudPanel.OnGetCloudStoreInfoList()");

            // The event payload is ignored; both the list and its first item come from
            // CloudSystem.
            showItemList(TSingleton<CloudSystem>.GetInstance().cloudItemList);

            if (TSingleton<CloudSystem>.GetInstance().cloudItemList.Count > 0)
            {
                // The header labels follow the first item, or are cleared when the list is empty.
                SetDate(TSingleton<CloudSystem>.GetInstance().cloudItemList[0]);
            }
            else
            {
                SetDate(null);
            }
        }
        // buy one item

        void OnBuyItemResult(object obj)
        {
            // The payload must be a boxed int for this cast to work. The error code is only
            // logged, so success and failure are handled alike.
            int error = (int)(obj);
            Debug.Log("===============StoreCloudPanel.OnBuyItemResult() error = " + error);
            sBuyConfirmPanel.Hide();

            // Fetches the buy list again whatever the result, so the purchase data catches up.
            TSingleton<StoreLogic>.GetInstance().ReqCloudBuyList();
        }

        // get detailIfo
        void OnGetDetailInfo(object obj)
        {

            // The payload must be a CloudDetailInfo, or the cast throws.
            CloudDetailInfo detail = (CloudDetailInfo)(obj);
            Debug.Log("OnGetDetailInfo() keyid " + detail.keyId + " buytimes " + detail.hasBuyTimes);
 

            Debug.Log("================OnGetDetailInfo() update cloud list");

            CloudItemInfo itemInfo = TSingleton<CloudSystem>.GetInstance().FindItemInfo(detail.keyId);
            if (itemInfo != null)
            {
                CloudDefine.CloudStatus statusold = itemInfo.GetStatus();

                // A known item is updated and the list redrawn only when its buy count or winner
                // differs, or when CloudSystem reports that it needs an update. For example, a
                // poll reply with hasBuyTimes 10 and the same winnerId as stored, with
                // NeedUpdateItem false, changes nothing, so steady polling does not rebuild the
                // list.
                if (detail.hasBuyTimes != itemInfo.hasBuyTimes || detail.winnerId != itemInfo.winnerId
                    || TSingleton<CloudSystem>.GetInstance().NeedUpdateItem(itemInfo))
                {
                    TSingleton<CloudSystem>.GetInstance().UpdateDetailInfo(detail);
                    showItemList(TSingleton<CloudSystem>.GetInstance().cloudItemList);
          
                }
            }
            else
            {
                // A keyId that is not in the list is always stored, and the list is redrawn.
                TSingleton<CloudSystem>.GetInstance().UpdateDetailInfo(detail);
                showItemList(TSingleton<CloudSystem>.GetInstance().cloudItemList);
            }
        }
    }
}
