/*
 * Runs the sign-in award panel, which shows either the accumulated award list or, once every
 * accumulated day is claimed, the current month's sign-in list. Start wires the buttons and
 * subscribes to five sign manager values. OnCurGotDays chooses which list to show and rebuilds it
 * through UpdateItemList. In monthly mode, UpdateItemList also calls ShowAward to fill the
 * featured reward and advance dayCount. The other handlers switch between the claim, repair-sign
 * and already-claimed controls and update the repair price and the days-left text.
 */
using System;
using UnityEngine;
using cybeZo;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others.PackageSystem;
using System.Collections.Generic;
using selneRo.GameLogic.GameStrategy;
using selneRo.DataManager.UIString;


namespace selneRo.Project.UIScript
{
    public class AccumulateAwardPage : NGUIBasePanel
    {
        public GameObject goSign;                                 // 累计签到
        public UILabel lbTitle;                                     // 标题
        public GameObject objGetButton;                             // 领取按钮
        public GameObject objHasGot;                                // 已领取标记
        public GameObject[] objRoots = new GameObject[7];          // 物品
        public Transform itemRoot;                                  // 物品根节点
        public GameObject goMonthSign;                            // 每月签到
        public GameObject btnMonthGet;                            // 每月签到领取按钮
        public GameObject goMonthHasGot;                          // 每月签到已领取
        public GameObject btnMonthRepairSign;                     // 补签按钮
        public Transform monthItemRoot;                           // 物品根节点
        public GameObject goMessage;                              // 补签信息栏
        public GameObject showAward;                                // 物品栏
        /// <summary>
        /// Fetched from showAward each time ShowAward finds the featured entry.
        /// </summary>
        private ShowAwardContent showAwardContent;
        public UILabel month_labTime;                            // 月签到物品领取时间
        public GameObject btnConfirmRepairSign;                   // 补签确定按钮
        public GameObject btnCancelRepairSign;                    // 补签取消按钮
        public UILabel lab_RepairPrice_btn;                      // 补签价格bng上面的Label
        public UILabel lab_RepairPrice;                          // 补签价格
        /// <summary>
        /// ShowAward adds the number of month entries it walks, up to and including the first entry
        /// with Sign 1. OnMonthSignDayCount measures days left against this value, and it is 0
        /// until ShowAward has run.
        /// </summary>
        private int dayCount = 0;
        #region
        private const int totalDays = 7;                            // 物品数目
        #endregion
        #region

        #region static

        void Start()
        {
            if (lbTitle)
                lbTitle.text = TSingleton<UIStringDataManager>.GetInstance().GetString(3001);
            // Start runs after Awake, so these handlers attach to the references already copied
            // from XData.
            UIEventListener.Get(objGetButton).onClick = OnClickGet;
            // Every value subscribed here is removed in OnDestroy, so any new subscription needs a
            // matching removal there.
            TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.AddListener(OnCanGetStateChanged);
            UIEventListener.Get(btnMonthGet).onClick = OnMonthSign;
            UIEventListener.Get(btnMonthRepairSign).onClick = OnMonthRepairSign;
            UIEventListener.Get(btnConfirmRepairSign).onClick = OnBtnConfirmRepairSign;
            UIEventListener.Get(btnCancelRepairSign).onClick = OnBtnCancelRepairSign;
            TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.AddListener(OnCurGotDays);
            TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.AddListener(OnMonthSignDayCount);
            TSingleton<PackageSystem>.GetInstance().signMgr.MendSignCount.AddListener(OnMendSignCount);
            TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.AddListener(OnTodayMonthisGet);
        }
        /// <summary>
        /// 当前签到
        /// </summary>
        /// <param name="go"></param>
        void OnMonthSign(GameObject go)
        {
            // Sends the same request that OnBtnConfirmRepairSign sends for a repair sign.
            TSingleton<PackageSystem>.GetInstance().signMgr.RequestGetMonthAccumulateAward();
        }

        /// <summary>
        /// 补签价格（根据补签的次数）
        /// </summary>
        /// <param name="cur"></param>
        /// <param name="last"></param>
        void OnMendSignCount(int cur, int last)
        {
            // The price depends on the repair-sign count, and both the dialog label and the button
            // label show it.
            int price = TSingleton<PackageSystem>.GetInstance().signMgr.GetMonthSignAwardPrice(cur);
            if(lab_RepairPrice)
            lab_RepairPrice.text = price.ToString();
            if (lab_RepairPrice_btn)
                lab_RepairPrice_btn.text = price.ToString();
        }
        /// <summary>
        /// 月签到补签
        /// </summary>
        /// <param name="go"></param>
        void OnMonthRepairSign(GameObject go)
        {
            // Only opens the confirmation bar; the request is sent from OnBtnConfirmRepairSign.
            goMessage.SetActive(true);
        }
        void OnBtnConfirmRepairSign(GameObject go)
        {
            TSingleton<PackageSystem>.GetInstance().signMgr.RequestGetMonthAccumulateAward();
            goMessage.SetActive(false);
        }
        void OnBtnCancelRepairSign(GameObject go)
        {
            goMessage.SetActive(false);
        }
        void OnTodayMonthisGet(bool cur,bool last)
        {
            // Once today is claimed, fewer signed days than the server day of month means earlier
            // days were missed, so repair sign is offered. On the 12th with 10 days signed, the
            // repair button shows; with 12 signed, the claimed mark shows.
            if(cur)//当天是否领取 true 领取 false 未领取
            {
                btnMonthGet.SetActive(false);
                int currentDay = ServerTime.CurServerTime.Day;//获得的签到次数
                if (TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.Value < currentDay)
                {
                    btnMonthRepairSign.SetActive(true);
                    goMonthHasGot.SetActive(false);
                }
                else
                {
                    btnMonthRepairSign.SetActive(false);
                    goMonthHasGot.SetActive(true);
                }
                
            }
            else
            {
                // If today is unclaimed, only the claim button is shown.
                btnMonthGet.SetActive(true);
                btnMonthRepairSign.SetActive(false);
                goMonthHasGot.SetActive(false);
            }
        }


        void OnMonthSignDayCount(int cur, int last)
        {
            // With dayCount 10 and 7 days signed, string 597 is formatted with 3 days left; at 10
            // or more signed, string 598 is shown. While dayCount is still 0, any count shows
            // string 598.
            if (cur >= dayCount)
            {
                month_labTime.text = TSingleton<UIStringDataManager>.GetInstance().GetString(598);
            }
            else
            {
                int day = dayCount - cur;
                month_labTime.text = string.Format(TSingleton<UIStringDataManager>.GetInstance().GetString(597), day);
            }
            
            // Makes the same repair-or-claimed choice as OnTodayMonthisGet, but without checking
            // whether today is claimed.
            int currentDay = ServerTime.CurServerTime.Day;//获得的签到次数
            if (TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.Value < currentDay)
            {
                btnMonthRepairSign.SetActive(true);
                goMonthHasGot.SetActive(false);
            }
            else
            {
                btnMonthRepairSign.SetActive(false);
                goMonthHasGot.SetActive(true);
            }
        }

        void OnCurGotDays(int cur, int last)
        {
            // The predicate accepts every entry, so this is the full accumulated award list, and
            // its Count is the number of accumulated days.
            List<AccumulateAwardData> list = TSingleton<XmlDataManager>.GetInstance().GetDataListByFunc<AccumulateAwardData>(XmlFileName.AccumulateAward, delegate(AccumulateAwardData data) { return true; });
            bool todayMonthGot = TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.Value;
            int signCountSave = TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.Value;
            // The monthly list is chosen only when every accumulated day is claimed, and then only
            // if today's monthly award is unclaimed or at least one monthly day is signed. With 7
            // entries and 7 claimed, a claimed today with 0 signed days keeps the accumulated
            // list.
            if ((todayMonthGot == false && cur == list.Count) || (signCountSave > 0 && cur == list.Count))
            {
                UpdateItemList(true);
            }
            else
            {
                UpdateItemList(false);
            }
        }

        /// <summary>
        /// 可以重写父类方法
        /// </summary>
        public override void Show()
        {
            base.Show();
        }
        
        void OnClickGet(GameObject go)
        {
            TSingleton<PackageSystem>.GetInstance().signMgr.RequestGetAccumulateAward();
        }

        void OnCanGetStateChanged(bool cur, bool last)
        {
            // The claim button and the claimed mark are kept mutually exclusive.
            if (cur)
            {
                if (objGetButton)
                    objGetButton.SetActive(true);
                if (objHasGot)
                    objHasGot.SetActive(false);
            }
            else
            {
                if (objGetButton)
                    objGetButton.SetActive(false);
                if (objHasGot)
                    objHasGot.SetActive(true);
            }
        }
        #endregion
        #region impliment
        void UpdateItemList(bool isMonthSign)
        {
            Debug.Log("Server Time === " + String.Format("{0}/{1}", ServerTime.CurServerTime.Month, ServerTime.CurServerTime.Day));
            if (isMonthSign)
            {
                goSign.SetActive(false);
                goMonthSign.SetActive(true);
                DateTime date = ServerTime.CurServerTime;
                int serverMonth = date.Month;
                // Keeps only entries whose Month equals the server month. An empty result leaves
                // the list empty and ShowAward shows nothing.
                List<MonthAwardData> dataList = TSingleton<XmlDataManager>.GetInstance().GetDataListByFunc<MonthAwardData>(XmlFileName.MonthSignAward, delegate(MonthAwardData data) { return data.Month == serverMonth; });
                // A new DragPanelManager is built on the root for each rebuild. Both lists use
                // AccumulateAwardItem rows, which pick their mode from the data type.
                DragPanelManager mMoveMonthManager = new DragPanelManager(monthItemRoot);
                mMoveMonthManager.UpdateItems<MonthAwardData>("AccumulateAwardItem", dataList);
                ShowAward(dataList);
            }
            else
            {
                goSign.SetActive(true);
                goMonthSign.SetActive(false);
                List<AccumulateAwardData> list = TSingleton<XmlDataManager>.GetInstance().GetDataListByFunc<AccumulateAwardData>(XmlFileName.AccumulateAward, delegate(AccumulateAwardData data) { return true; });
                DragPanelManager mDragPanelManager = new DragPanelManager(itemRoot);
                mDragPanelManager.UpdateItems<AccumulateAwardData>("AccumulateAwardItem", list);
            }
        }
        void ShowMonthAwardTime(int days)
        {
            month_labTime.text = days.ToString();
        }
        void ShowAward(List<MonthAwardData> list)
        {
            if (list == null)
                return;
            foreach (MonthAwardData mad in list)
            {
                // Each entry before the first with Sign 1 adds one to dayCount, and that entry
                // adds one more and ends the loop, so a Sign 1 entry in third place adds 3. If no
                // entry has Sign 1, every entry is counted and nothing is shown.
                if (mad.Sign == 1)
                {
                    AwardContentParam contentParam;
                    contentParam.ItemID = mad.ItemID;
                    contentParam.ItemCount = mad.Num;
                    contentParam.HasTimeLimit = (mad.TimeLimit > 0 ? true : false);
                    contentParam.TimeLimit = GiftHelper.ConvertTimeLimitToString(mad.TimeLimit);

                    showAwardContent = showAward.GetComponent<ShowAwardContent>();
                    if (showAwardContent)
                        showAwardContent.Show(contentParam, true, false, true);
                    dayCount++;
                    break;
                }
                else
                {

                    dayCount++;
                }
            }
        }
        void OnDestroy()
        {
            // Removes the five listeners Start added; the list rows remove their own listeners in
            // their OnDestroy.
            TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.RemoveListener(OnCanGetStateChanged);
            TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.RemoveListener(OnCurGotDays);
            TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.RemoveListener(OnMonthSignDayCount);
            TSingleton<PackageSystem>.GetInstance().signMgr.MendSignCount.RemoveListener(OnMendSignCount);
            TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.RemoveListener(OnTodayMonthisGet);
        }
        #region
        protected override void Awake()
        {
            base.Awake();

            // When the XData component is present, its references overwrite the serialized fields
            // except showAwardContent, which ShowAward fetches later.
            XDataAccumulateAwardPage xData = GetComponent<XDataAccumulateAwardPage>();
            if (xData != null)
            {
                enabled = xData.enabled;
                goSign = xData.goSign;
                lbTitle = xData.lbTitle;
                objGetButton = xData.objGetButton;
                objHasGot = xData.objHasGot;
                objRoots = xData.objRoots;
                itemRoot = xData.itemRoot;
                goMonthSign = xData.goMonthSign;
                btnMonthGet = xData.btnMonthGet;
                goMonthHasGot = xData.goMonthHasGot;
                btnMonthRepairSign = xData.btnMonthRepairSign;
                monthItemRoot = xData.monthItemRoot;
                goMessage = xData.goMessage;
                showAward = xData.showAward;
                month_labTime = xData.month_labTime;
                btnConfirmRepairSign = xData.btnConfirmRepairSign;
                btnCancelRepairSign = xData.btnCancelRepairSign;
                lab_RepairPrice_btn = xData.lab_RepairPrice_btn;
                lab_RepairPrice = xData.lab_RepairPrice;
            }
        }
        #endregion
        #endregion
        #endregion
    }

}
