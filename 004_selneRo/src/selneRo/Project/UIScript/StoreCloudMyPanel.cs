/*
 * Lists the player's own cloud store purchases in a dynamic scroll view. Show requests the buy
 * list from StoreLogic, fills the cycle progress label and subscribes to the buy-list result
 * event. Each result reads CloudSystem.myBuyList and either initialises the scroll view on the
 * first result or updates it on later ones. Hide unsubscribes and clears the back-key
 * registration. Closing by button or by Escape plays the panel animation in reverse before hiding,
 * and turns the main store panel's polling flag back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others.CloudSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using galvaTra;
using selneRo.Project.UIScript;
using cybeZo;
using selneRo.GameLogic.GameHallLogic;

namespace selneRo.Project.UIScript
{
    public class StoreCloudMyPanel : NGUIBasePanel
    {
        private UILabel mAward;
        private UILabel mProgress;

        /// <summary>
        /// Gates the per-frame DynamicLoad in LateUpdate; Show clears it, and it becomes true again
        /// only after list data has been handed to the scroll view.
        /// </summary>
        private bool mIsUpdate = false;
        /// <summary>
        /// Set by the first list result, so the scroll view is initialised once and only updated
        /// afterwards, including after later Show calls.
        /// </summary>
        private bool isInit = false;

        private DynamicScrollView<CloudMineItemInfo> mDynamicSV = null;
        private UIScrollView mScrollView = null;

        private GameObject itemPrefab = null;

        private Transform anchor = null;
        public StoreCloudMyPanel()
            : base()
        {

        }
        public void Show()
        {
            // Registers this instance for the platform back-key check, which Update queries before
            // treating Escape as a close; Hide undoes it.
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
            base.Show();
            mIsUpdate = false;
           
            Debug.Log("StoreCloudMyPanel.show() =================================");
            // when open panel ask for data
            TSingleton<StoreLogic>.GetInstance().ReqCloudBuyList();
            // Progress counts in cycles of five purchases: a cloudBuyTimes of 12 gives 12 % 5 = 2,
            // shown as "2/5", and any multiple of five shows "0/5".
            this.mProgress.text = (TSingleton<UserData>.GetInstance().cloudBuyTimes % 5).ToString() + "/5";

            // The listener is added on every Show and removed on every Hide, so the two calls must
            // stay paired or the handler would be registered twice.
            AddEvent();
        }

        public void Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
            RemoveEvent();
            base.Hide();
        }

 


        void InitComponent()
        {
            Transform root = this.transform;

            // The label references come from the XDataStoreCloudMyPanel component on the same
            // object; without that component the labels stay null.
            XDataStoreCloudMyPanel myPanel = this.GetComponent<XDataStoreCloudMyPanel>();

            if (myPanel != null)
            {
                this.enabled = myPanel.enabled;
                this.mAward = myPanel.Award;
                this.mProgress = myPanel.Progress;

            }



            Transform trans = root.Find("Anchor/Anim/ReturnButton");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick = OnClickClose;
            }

            trans = root.Find("Anchor/Anim/BuyList");
            if (trans)
            {
                this.mScrollView = trans.GetComponent<UIScrollView>();
            }

            this.anchor = root.Find("Anchor");

            this.mDynamicSV = new DynamicScrollView<CloudMineItemInfo>();

            // The item prefab is loaded only when a non-empty address comes back, and the scroll
            // view is initialised only if that load produced an object.
            string prefPath = DragPanelItemDefine.GetPrefabAddress("StoreCloudMineItem");
            if (prefPath != string.Empty)
            {
                this.itemPrefab = FS.LoadUI(prefPath);
            }

            if (mDynamicSV != null && this.itemPrefab)
            {
                mDynamicSV.Init(this.itemPrefab, this.mScrollView, null);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            this.InitComponent();
        }

        protected override void OnDestroy()
        {
             base.OnDestroy();
        }
        private void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickClose(null);
            }
        }
        void AddEvent()
        {
             TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Evt_MyCloudBuyListInfo_Result, OnMyCloudBuyList);
        }

        void RemoveEvent()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Evt_MyCloudBuyListInfo_Result, OnMyCloudBuyList);
        }
        //=======================

        void OnClickClose(GameObject go)
        {
            Debug.Log("StoreCloudMyPanel.OnClickClose()");
            // Closing plays the open animation backwards, with speed -1 starting from its end
            // time, and DelayHide then waits the clip's length before hiding.
            AnimationState clipState = this.animation["StoreCloudMineAnimation"];

            if (null != clipState)
            {
                animation.Play();
                clipState.speed = -1;
                clipState.time = clipState.length;// play from last to first
                StartCoroutine(DelayHide(clipState.length));
            }
            else
            {
                Hide();
            }


            // Turns the main store panel's two-second detail polling back on; that panel switches
            // it off when it opens this one.
            StoreCloudPanel.refresh = true;
        }

        IEnumerator DelayHide(float time)
        {
            yield return new WaitForSeconds(time);
            AnimationState clipState = this.animation["StoreCloudMineAnimation"];
            if (null != clipState)
            {
                // Restores forward speed so that the next opening plays the animation normally.
                clipState.speed = 1;
            }
            Hide();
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
        void InitScrollView(List<CloudMineItemInfo> list)
        {
            if (this.mDynamicSV != null)
            {
                this.mDynamicSV.InitData(list, OnInitItemCallback);
                mIsUpdate = true;
            }
        }
        void UpdateScrollView(List<CloudMineItemInfo> list)
        {
            if(this.mDynamicSV != null)
            {
               this.mDynamicSV.UpdateDataList(list);
                mIsUpdate = true;
            }
        }
        void showItemList(List<CloudMineItemInfo> listItem)
        {
            // An empty result is passed on as null rather than as an empty list.
            if (listItem.Count <= 0)
            {
                listItem = null;
            }
            // The first result initialises the panel and the scroll view and scrolls back to the
            // start; later results only swap in the new data list.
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
        //init item info
        void OnInitItemCallback(DynamicScrollItem item, CloudMineItemInfo param)
        {
            if (item != null)
            {
                // Items are named by their data index padded to four digits, so index 7 becomes
                // "0007".
                item.name = item.dataIndex.ToString("D4");
                StoreCloudMineItem script = item.GetComponent<StoreCloudMineItem>();
                script.UpdateItemInfo(param);
            }
        }


        void OnMyCloudBuyList(object obj)
        {
            Debug.Log("===============StoreCloudMyPanel.OnMyCloudBuyList() ");
            // The event payload is ignored, and the list is read from CloudSystem.myBuyList
            // instead.
            List<CloudMineItemInfo> plist = TSingleton<CloudSystem>.GetInstance().myBuyList;
            showItemList(plist);
        }
    }
}
