/*
 * Fills one row of a scrolling sign-in award list with a day number and a reward, using either
 * monthly sign-in data or accumulated-days data, and keeps the row's look in step with the sign
 * manager. UpdateItemInfo picks the mode from the data type and shows the reward. It then
 * subscribes to the matching sign manager values, whose handlers toggle the check mark and call
 * UpdateHighlight. UpdateHighlight brightens or fades the row and may start CenterItem to scroll
 * it into view. OnDestroy removes the listeners for both modes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using cybeZo;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.GameStrategy;

namespace selneRo.Project.UIScript
{
    public class AccumulateAwardItem : DragPanelItem
    {
        public UILabel lbDays;                                      // 第几天
        public UILabel lbRuneCount;                                 // 符文数量
        public ShowAwardContent showAwardContent;                   // 显示物品
        public GameObject objCheckMark;                             // 签到标记
        public UILabel labDays;
        /// <summary>
        /// The 1-based day this row stands for, copied from the data's Day and compared against the
        /// signed-day counts to choose the check mark and the highlight.
        /// </summary>
        private int mDayNum = 0;
        private Transform mCachedTrans;
        /// <summary>
        /// Child named SetAlpha. Its children are set to alpha 1 for the row the player can act on
        /// and to 0.4 otherwise.
        /// </summary>
        private Transform mTransSetAlpha;
        /// <summary>
        /// Set by UpdateItemInfo. It tells UpdateHighlight whether to read the monthly sign values
        /// or the accumulated ones.
        /// </summary>
        private bool isMonthAward = false;
        #region

        #region static

        /// <summary>
        /// 界面的命名规则无法满足XDATA组件的解析规则，所以只能手动解析
        /// </summary>
        private void Awake()
        {
            // When the XData component is present, its references overwrite the serialized fields
            // and its enabled flag is copied to this component.
            XDataAccumulateAwardItem xData = GetComponent<XDataAccumulateAwardItem>();

            if (xData != null)
            {
                enabled = xData.enabled;

                lbDays = xData.lbDays;
                lbRuneCount = xData.lbRuneCount;
                showAwardContent = xData.showAwardContent.GetComponent<ShowAwardContent>();
                objCheckMark = xData.objCheckMark;
                labDays = xData.labDays;
            }

            mCachedTrans = transform;
            // Transform.Find without a path separator only looks at direct children.
            mTransSetAlpha = mCachedTrans.Find("SetAlpha");
        }
        #endregion
        #endregion

        #region impliment

        public override string GetItemType()
        {
            // Matches the type string AccumulateAwardPage passes to DragPanelManager.UpdateItems
            // for both its monthly and its accumulated lists.
            return "AccumulateAwardItem";
        }

        public override void UpdateItemInfo(object data)
        {
            // Both casts use as, so null or data of any other type leaves both null, and the row
            // is left unchanged.
            MonthAwardData monthaward = data as MonthAwardData;
            AccumulateAwardData normalaward = data as AccumulateAwardData;
            if (monthaward != null)
            {
                isMonthAward = true;
                if (monthaward == null)
                    return;
                mDayNum = monthaward.Day;
                if (lbDays)
                    lbDays.text = string.Format(UIHelper.getString(293), mDayNum);
                if (labDays)
                    labDays.text = string.Format(UIHelper.getString(293), mDayNum);
                AwardContentParam contentParam;
                contentParam.ItemID = monthaward.ItemID;
                contentParam.ItemCount = monthaward.Num;
                // A TimeLimit above zero marks the reward as time-limited; zero or below shows it
                // without a limit.
                contentParam.HasTimeLimit = (monthaward.TimeLimit > 0 ? true : false);
                contentParam.TimeLimit = GiftHelper.ConvertTimeLimitToString(monthaward.TimeLimit);
                if (showAwardContent)
                    showAwardContent.Show(contentParam, true, false, false);
                // Removing before adding keeps repeated updates of a reused row from stacking
                // duplicate listeners on the same values.
                RemoveEvent(true);
                InitEvent(true);
            }
            else
            {
                if(normalaward != null)
                {
                    isMonthAward = false;
                    if (normalaward == null)
                        return;
                    mDayNum = normalaward.Day;
                    if (lbDays)
                        lbDays.text = string.Format(UIHelper.getString(293), mDayNum);
                    if (labDays)
                        labDays.text = string.Format(UIHelper.getString(293), mDayNum);
                    AwardContentParam contentParam;
                    contentParam.ItemID = normalaward.ItemID;
                    contentParam.ItemCount = normalaward.Num;
                    contentParam.HasTimeLimit = (normalaward.TimeLimit > 0 ? true : false);
                    contentParam.TimeLimit = GiftHelper.ConvertTimeLimitToString(normalaward.TimeLimit);
                    if (showAwardContent)
                        showAwardContent.Show(contentParam, true, false, false);
                    RemoveEvent(false);
                    InitEvent(false);
                }
            }
        }
        #endregion
        #region UI事件
        /// <summary>
        /// Monthly mode follows the monthly signed-day count and today's monthly claim flag.
        /// Accumulated mode follows the claimed-day count and the can-claim flag. Both day counts
        /// share OnGotDaysChanged.
        /// </summary>
        private void InitEvent(bool isMonth)
        {
            if (isMonth)
            {
                TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.AddListener(OnGotDaysChanged);
                TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.AddListener(OnTodayMonthIsGet);
            }
            else
            {
                TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.AddListener(OnGotDaysChanged);
                TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.AddListener(OnCanGetStateChanged);
            }
        }
        /// <summary>
        /// Each branch removes only its own mode's listeners, so it must be called with the same
        /// flag that was passed to InitEvent.
        /// </summary>
        private void RemoveEvent(bool isMonth)
        {
            if (isMonth)
            {
                TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.RemoveListener(OnTodayMonthIsGet);
                TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.RemoveListener(OnGotDaysChanged);
            }
            else
            {
                TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.RemoveListener(OnGotDaysChanged);
                TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.RemoveListener(OnCanGetStateChanged);
            }
        }

        void OnTodayMonthIsGet(bool cur,bool last)
        {
            UpdateHighlight();
        }

        void OnGotDaysChanged(int cur, int last)
        {
            // The check mark shows once the signed count reaches this row's day: with 3 days
            // signed, rows 1 to 3 are ticked and row 4 is not.
            if (cur >= mDayNum)
            {
                //签到显示打钩
                if (objCheckMark)
                    objCheckMark.SetActive(true);
            }
            else
            {
                if (objCheckMark)
                    objCheckMark.SetActive(false);
            }
            UpdateHighlight();
        }

        void ShowRepState()
        {
        }

        void OnCanGetStateChanged(bool cur, bool last)
        {
            UpdateHighlight();
        }

        /// <summary>
        /// 当满足条件时高亮显示
        /// </summary>
        void UpdateHighlight()
        {
            if (isMonthAward)
            {
                // Only the row for the next day to sign is lit, and only when that day is not
                // later than today's server day of month. With 5 signed on the 8th, row 6 is lit.
                // With 5 signed on the 5th, 6 <= 5 fails and every row is dimmed.
                int monthIndex = TSingleton<PackageSystem>.GetInstance().signMgr.MonthSignDayCount.Value;
                int currentDay = ServerTime.CurServerTime.Day;
                if (monthIndex + 1 <= currentDay && mDayNum == monthIndex + 1)
                {
                    // From day 4 on, the lit row also starts CenterItem by name so the scroll
                    // panel moves to it.
                    SetChildrenAlpha alpha = new SetChildrenAlpha();
                    alpha.SetParent(mTransSetAlpha);
                    alpha.ChildrenAlpha = 1;
                    //如果第四天以后，将会默认居中显示
                    if (mDayNum >= 4)
                        StartCoroutine("CenterItem");
                    // If today's monthly award is already claimed, the lit row is dimmed back to
                    // 0.4 and labDays replaces lbDays, so only an unclaimed next day stays at full
                    // alpha.
                    if (!TSingleton<PackageSystem>.GetInstance().signMgr.TodayMonthIsGet.Value)
                    {
                        labDays.gameObject.SetActive(false);
                        lbDays.gameObject.SetActive(true);
                    }
                    else
                    {
                        SetChildrenAlpha alpha01 = new SetChildrenAlpha();
                        alpha01.SetParent(mTransSetAlpha);
                        alpha01.ChildrenAlpha = 0.4f;
                        if (labDays)
                            labDays.gameObject.SetActive(true);
                        if (lbDays)
                            lbDays.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Rows that are not the next to sign are dimmed and show lbDays instead of
                    // labDays.
                    SetChildrenAlpha alpha = new SetChildrenAlpha();
                    alpha.SetParent(mTransSetAlpha);
                    alpha.ChildrenAlpha = 0.4f;
                    if (labDays)
                        labDays.cachedGameObject.SetActive(false);
                    if (lbDays)
                        lbDays.cachedGameObject.SetActive(true);
                }
            }
            else
            {
                // Accumulated mode always shows lbDays; labDays is only switched in monthly mode.
                lbDays.gameObject.SetActive(true);
                int index = TSingleton<PackageSystem>.GetInstance().signMgr.CurGotDays.Value;
                // The row is lit only while a claim is available and it is the day after the
                // claimed count: with 2 days claimed, row 3 is lit.
                if (TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet.Value && index + 1 == mDayNum)
                {
                    SetChildrenAlpha alpha = new SetChildrenAlpha();
                    alpha.SetParent(mTransSetAlpha);
                    alpha.ChildrenAlpha = 1;
                    //如果第四天以后，将会默认居中显示
                    if (mDayNum >= 4)
                        StartCoroutine("CenterItem");
                }
                else
                {
                    SetChildrenAlpha alpha = new SetChildrenAlpha();
                    alpha.SetParent(mTransSetAlpha);
                    alpha.ChildrenAlpha = 0.4f;
                }
            }
        }

        /// <summary>
        /// 将当前Item居中
        /// </summary>
        /// <returns></returns>
        IEnumerator CenterItem()
        {
            // Waits for the next frame and then for its end, so centering runs after the frame in
            // which the row was updated.
            yield return 0;
            yield return new WaitForEndOfFrame();
            // UICenterOnClick centers its scroll view on this object when it gets OnClick.
            // DontRequireReceiver avoids an error if nothing handles the message.
            UICenterOnClick center = GetComponent<UICenterOnClick>();
            if (center)
                center.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        void OnDestroy()
        {
            // Both modes are removed because the row may have subscribed under either one.
            RemoveEvent(true);
            RemoveEvent(false);
        }

        #endregion
    }
}
