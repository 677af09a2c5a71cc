/*
 * Shows the description panel for one month card. Show(configId) loads the charge product data
 * through the CurCardConfigID setter and maps its charge type to a service type: CARD1, CARD2 or
 * WINCARD, with any other type showing nothing. It then calls the base Show and fills icon and
 * text. Regular cards get a coroutine that rewrites the remaining time every second until Hide
 * stops it; the win card instead gets a one-time text carrying the user's double-card count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic.Others.MonthCardSystem;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    public class MonthCardDescPanel:NGUIBasePanel
    {
        public UITexture sprMonthCardIcon;
        public UILabel lbMonthCardDesc;

        int mCurCardConfigID;
        public int CurCardConfigID
        {
            get { return mCurCardConfigID; }
            set
            {
                // Repeating the same ID keeps the cached product data. Because the field starts at
                // 0, a first Show(0) leaves mCardData null and shows nothing.
                if (mCurCardConfigID == value)
                {
                    return;
                }

                mCurCardConfigID = value;
                mCardData = ChargeSystem.GetInstance().GetProductData(this.mCurCardConfigID);
            }
        }

        
       
        DynamicChargeData mCardData;
        MonthCardServiceType mServiceType = MonthCardServiceType.single;

        /// <summary>
        /// Static, so it is shared by every instance and overwritten on each tick.
        /// </summary>
        static TimeSpan remainTime;

        public void Show(int chargeItemConfigId)
        {
            CurCardConfigID = chargeItemConfigId;
            if (mCardData == null)
            {
                return;
            }

            if (mCardData.StaticData.chargeType == DataManager.ChargeType.CARD1)
            {
                mServiceType = MonthCardServiceType.single;
            }
            else if(mCardData.StaticData.chargeType == DataManager.ChargeType.CARD2)
            {
                mServiceType = MonthCardServiceType.married;
            }
            else if (mCardData.StaticData.chargeType == DataManager.ChargeType.WINCARD)
            {
                mServiceType = MonthCardServiceType.winning;
            }
            else
            {
                // Unknown charge types return without showing anything. mServiceType keeps
                // whatever the last successful Show set, and Hide uses that value to decide
                // whether to stop the coroutine.
                return;
            }

            Show();
            ShowMonthCardIcon();
            ShowMonthCardDesc();
        }

        public override bool Hide()
        {
            StopMonthCardDesc();
            return base.Hide();
        }

        protected override void Initialize(){
            base.Initialize();
            var trans = transform;
        }

        void ShowMonthCardIcon()
        {
            if (mServiceType == MonthCardServiceType.winning)
            {
                // The win card's icon comes from MonthCardSystem's base texture name; other cards
                // use the icon in the product's static data.
                if (sprMonthCardIcon) sprMonthCardIcon.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.CHARGE, MonthCardSystem.GetInstance().baseWinCardTexName);
            }
            else
            {
                if (sprMonthCardIcon) sprMonthCardIcon.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.CHARGE, mCardData.StaticData.Icon);
            }
        }

        void ShowMonthCardDesc()
        {
            if (mServiceType == MonthCardServiceType.winning)
            {
                ShowWinCardDesc();
            }
            else
            {
                // Started by name because StopCoroutine with a string only stops coroutines
                // started with that same string.
                StartCoroutine("ShowMonthCardRemainingTime");
            }
        }

        void StopMonthCardDesc()
        {
            // The win card runs no coroutine, so there is nothing to stop.
            if (mServiceType == MonthCardServiceType.winning)
            { }
            else
            {
                StopCoroutine("ShowMonthCardRemainingTime");
            }
        }

        IEnumerator ShowMonthCardRemainingTime()
        {
            while (true)
            {
                // Re-read every second from MonthCardSystem, so the label follows the current
                // remaining time without the panel counting down itself.
                remainTime = MonthCardSystem.GetInstance().GetRemainingTime(mServiceType);
                string strRemainTime = GetShowTimeText(remainTime);
                if (lbMonthCardDesc)
                    lbMonthCardDesc.text = string.Format("{0}\n\n{1}{2}",
                        mCardData == null ? string.Empty : mCardData.StaticData.ShortDesc,
                        UIHelper.getString(440), strRemainTime);
                yield return new WaitForSeconds(1);
            }
        }

        static string GetShowTimeText(TimeSpan ts)
        {
            // Days, hours and minutes are each followed by a localized string fetched by ID, and
            // seconds are dropped. A value under one minute but above zero shows minutes as 1: 0d
            // 0h 0m 40s prints 0, 0, 1, exactly zero prints 0, 0, 0, and 2d 3h 5m 59s prints 2, 3,
            // 5.
            if (ts.Days==0 && ts.Hours==0 && ts.Minutes == 0)
            {
                if (ts.Seconds > 0)
                {
                    return string.Format("{0}{1}{2}{3}{4}{5}", ts.Days, UIHelper.getString(282), ts.Hours, UIHelper.getString(283), 1, UIHelper.getString(284));
                }
                return string.Format("{0}{1}{2}{3}{4}{5}", ts.Days, UIHelper.getString(282), ts.Hours, UIHelper.getString(283), ts.Minutes, UIHelper.getString(284));
            }
            else
            {
                return string.Format("{0}{1}{2}{3}{4}{5}", ts.Days, UIHelper.getString(282), ts.Hours, UIHelper.getString(283), ts.Minutes, UIHelper.getString(284));
            }
        }

        void ShowWinCardDesc()
        {
            // The joined localized text is itself used as a format string, so a {0} placeholder in
            // it receives charWinDoubleCardCount.
            string winCardDesc = string.Format("{0}\n{1}", UIStringHelper.GetUIStringInfo(4273), UIStringHelper.GetUIStringInfo(4272));
            if (this.lbMonthCardDesc != null)
            {
                lbMonthCardDesc.text = string.Format(winCardDesc, UserData.GetInstance().charWinDoubleCardCount);                
            }
        }

        protected override void Awake()
        {
            // XData references, when present, replace the serialized fields before base.Awake
            // runs.
            var xData = GetComponent<XDataMonthCardDescPanel>();
            if (xData != null)
            {
                enabled = xData.enabled;
                sprMonthCardIcon = xData.sprMonthCardIcon;
                lbMonthCardDesc = xData.lbMonthCardDesc;
            }
            base.Awake();
        }
    }
}
