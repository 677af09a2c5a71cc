/*
 * Shows whether the player holds a month-card service of one type, and how much of it remains, by
 * switching between a "have" tag and a "not have" tag; both tags open the card store panel when
 * clicked. Awake takes its settings from an XDataMonthCardServiceDisplay component if one is
 * present, then subscribes to user-data updates until OnDestroy. For the win type, the state comes
 * from the user's double-win card count. That count is checked on enable and on each user-data
 * update. For every other type, a coroutine polls the remaining time once a second while the
 * object is enabled.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.GameLogic.Others.MonthCardSystem;
using System;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{

    public class MonthCardServiceDisplay : MonoBehaviour
    {
        public MonthCardServiceType serviceType = MonthCardServiceType.back;
        public UILabel lbRemainTime;

        private bool mIsActive = false;
        public bool IsActive
        {
            get
            {
                return mIsActive;
            }
            private set
            {
                // Tags are touched only on a real change, so Awake must put them into the inactive
                // layout itself to match the initial false.
                if (value == mIsActive)
                {
                    return;
                }
                mIsActive = value;
                if (mHaveTag)
                {   
                    mHaveTag.SetActive(value);
                }
                if (mNoHaveTag)
                {   
                    mNoHaveTag.SetActive(!value);
                }
            }
        }
        private static TimeSpan remainTime;

        GameObject mNoHaveTag;
        GameObject mHaveTag;

        void Awake()
        {
            XDataMonthCardServiceDisplay data = GetComponent<XDataMonthCardServiceDisplay>();
            if (data != null)
            {
                serviceType = (MonthCardServiceType)data.serviceType;
                lbRemainTime = data.lbRemainTime;
                mHaveTag = data.haveTag;
                mNoHaveTag = data.noHaveTag;
            }
            // Sets the layout that matches mIsActive's initial false, since the IsActive setter
            // ignores a repeated false.
            if (mHaveTag)
            {
                mHaveTag.SetActive(false);
                UIEventListener.Get(mHaveTag).onClick = OnClickBuy;
            }
            if (mNoHaveTag)
            {
                mNoHaveTag.SetActive(true);
                UIEventListener.Get(mNoHaveTag).onClick = OnClickBuy;
            }

            Init();
        }

        void OnDestroy()
        {
            // Pairs with the listener added in Init during Awake.
            TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", OnNotifyUserDataChanged);
        }

        private void Init()
        {
            TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", OnNotifyUserDataChanged);
        }

        void OnEnable()
        {
            if (serviceType == MonthCardServiceType.win)
            {
                CheckWinCardState();
                return;
            }
            // Started by name so OnDisable can stop it by the same name; the win type never starts
            // it, which is why OnDisable returns early for it.
            StartCoroutine("ShowMonthCardRemainingTime");
        }

        private void OnDisable()
        {
            if (serviceType == MonthCardServiceType.win)
            {
                return;
            }
            StopCoroutine("ShowMonthCardRemainingTime");
        }


        private void OnClickDetail(GameObject go)
        {
            ChargeType chType = ChargeType.CHARGE_TYPE_NULL;
            switch (serviceType)
            {
                case MonthCardServiceType.auction:
                    chType = ChargeType.AUCTION_MONTH_CARD;
                    break;
                case MonthCardServiceType.back:
                    chType = ChargeType.BACK_MARKET_MONTH_CARD;
                    break;
                case MonthCardServiceType.win:
                    chType = ChargeType.SUPREMACY_WIN_CARD;
                    break;
                default:
                    return;

            }
            ChargeItemData chItemData;
            bool result = cybeZo.TSingleton<ChargeDataManager>.GetInstance().GetDataByFunc(
                (data) =>
                {
                    return data.chargeType == chType;
                }, out chItemData);

            if (result)
            {
                UIManager.Instance.GetPanel<MonthCardDescPanel>
                    (UIPrefabManager.UIDefine["MonthCardDescPanel"]).Show(chItemData.ID);
            }

        }
        private void OnClickBuy(GameObject go)
        {
            UIManager.Instance.GetPanel<StoreCardPanel>(UIPrefabManager.UIDefine["StoreCardPanel"]).Show();
        }

        System.Collections.IEnumerator ShowMonthCardRemainingTime()
        {
            while (true)
            {
                remainTime = TSingleton<MonthCardSystem>.GetInstance().GetRemainingTime(serviceType);
                // A zero or negative remaining time counts as not held, and the label is then left
                // unchanged.
                IsActive = remainTime.Ticks > 0;
                if (IsActive && lbRemainTime)
                {   
                    lbRemainTime.text = GetShowTimeText(remainTime);
                }
                yield return new WaitForSeconds(1.0f);
            }
        }
        /// <summary>
        /// Rounds up to whole days, and milliseconds are ignored: 2 days 3 hours gives 3, while
        /// exactly 2 days gives 2. It is only called with a positive time.
        /// </summary>
        static string GetShowTimeText(TimeSpan ts)
        {
            if (ts.Hours != 0 || ts.Minutes != 0 || ts.Seconds != 0)
            {
                return string.Format("{0}{1}", ts.Days + 1, UIHelper.getString(282));
            }
            return string.Format("{0}{1}", ts.Days, UIHelper.getString(282));
        }

        void CheckWinCardState()
        {
            // The label shows the card count followed by UI string 436, and only while the count
            // is above zero.
            IsActive = TSingleton<UserData>.GetInstance().charWinDoubleCardCount > 0;
            if (IsActive && lbRemainTime)
            {
                lbRemainTime.text = string.Format("{0}{1}", 
                    TSingleton<UserData>.GetInstance().charWinDoubleCardCount, 
                    UIStringHelper.GetUIStringInfo(436));
            }
        }
        /// <summary>
        /// Other service types ignore user-data updates and rely on their polling coroutine
        /// instead.
        /// </summary>
        void OnNotifyUserDataChanged(object sender, EventArgs param)
        {
            if (serviceType == MonthCardServiceType.win)
            {
                CheckWinCardState();
            }
        }
    }
}
