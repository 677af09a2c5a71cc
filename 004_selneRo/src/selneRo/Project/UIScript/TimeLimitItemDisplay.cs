/*
 * Shows the remaining time of a time-limited store item and hides its root object when there is
 * none. ShowItemTime asks TimeLimitItemMgr whether the item is limited and, if so, runs the
 * manager's countdown coroutine, which reports each new remaining time to OnRemainTimeChanged.
 * Disabling stops the coroutine, and enabling restarts it for the last stored item.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using cybeZo;
using System;
using selneRo.GameLogic.Store;

namespace selneRo.Project.UIScript
{
    public class TimeLimitItemDisplay : MonoBehaviour
    {
        public GameObject objHideRoot;
        public UILabel lbCurRemainTime;

        bool mIsActive;

        StoreItem.BelongingType mCurItemType;
        int mCurItemID;

        /// <summary>
        /// The setter does nothing when the value is unchanged, so the root object is toggled only
        /// on a real transition.
        /// </summary>
        public bool IsActive
        {
            get { return mIsActive; }
            private set
            {
                if (value == mIsActive) return;
                mIsActive = value;
                if (objHideRoot)
                {
                    objHideRoot.SetActive(value);
                }
            }
        }

        void Awake()
        {
            XDataTimeLimitItemDisplay xData = GetComponent<XDataTimeLimitItemDisplay>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                this.objHideRoot = xData.objHideRoot;
                this.lbCurRemainTime = xData.lbCurRemainTime;
            }

            if (objHideRoot)
            {
                // The root is hidden directly here because IsActive starts false, and setting it
                // to false would not touch the object.
                objHideRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Any running countdown is stopped and the display hidden first, so switching items never
        /// leaves the old timer running. The type and id are stored only when the item is time
        /// limited.
        /// </summary>
        public void ShowItemTime(StoreItem.BelongingType itemType, int itemID)
        {
            StopAllCoroutines();
            IsActive = false;
            if (!TSingleton<TimeLimitItemMgr>.GetInstance().IsItemTimeLimit(itemType, itemID))
            {
                return;
            }
            mCurItemType = itemType;
            mCurItemID = itemID;
            StartCoroutine(TSingleton<TimeLimitItemMgr>.GetInstance().ShowRemainTime(mCurItemType, mCurItemID, OnRemainTimeChanged));
        }

        void OnEnable()
        {
            // An id of 0 or below counts as "no item yet", so a fresh component does not start a
            // countdown when it is enabled.
            if (mCurItemID > 0)
            {
                ShowItemTime(mCurItemType, mCurItemID);
            }
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// A remaining time of zero or less hides the display; any positive remainder shows it and
        /// updates the label.
        /// </summary>
        void OnRemainTimeChanged(TimeSpan remainTime)
        {
            IsActive = (remainTime.Ticks > 0);
            if (IsActive && lbCurRemainTime)
            {
                lbCurRemainTime.text = GetShowTimeText(remainTime);
            }
        }

        /// <summary>
        /// Chooses the two largest units. For 2 days and 3 hours it shows "2", text 282, "3", text
        /// 283. For 2 hours and 5 minutes it shows "2", text 283, "05", text 284. Under an hour, 9
        /// seconds shows "00", text 284, "09", text 285.
        /// </summary>
        static string GetShowTimeText(System.TimeSpan ts)
        {
            if (ts.Days > 0)
            {
                return string.Format("{0}{1}{2}{3}", ts.Days, UIHelper.getString(282), ts.Hours, UIHelper.getString(283));
            }
            else if (ts.Hours > 0)
            {
                return string.Format("{0}{1}{2}{3}", ts.Hours, UIHelper.getString(283), ts.Minutes.ToString("D2"), UIHelper.getString(284));
            }
            else
            {
                return string.Format("{0}{1}{2}{3}", ts.Minutes.ToString("D2"), UIHelper.getString(284), ts.Seconds.ToString("D2"), UIHelper.getString(285));
            }

        }
    }
}
