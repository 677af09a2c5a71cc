/*
 * Finds which ItemScale under itemRoot currently has the largest x scale, raises that item's depth
 * through UpDepth, and lowers all the others. When the largest item changes, it notifies the
 * registered listeners with that item. Items are collected in Start through RefreshItems. Call
 * RefreshItems again after the children change, or call Clear to stop tracking.
 */
using UnityEngine;
using UnityEngine.Events;

namespace selneRo.Project.UIScript
{
    public class ScaleItemDepthMgr : MonoBehaviour
    {
        int mLastMaxItemIndex = -1;
        public Transform itemRoot;
        ItemScale[] mItemScales;

        UnityAction<ItemScale> mOnMaxItemChanged;

        void Awake()
        {
            var xData = GetComponent<XDataScaleItemDepthMgr>();
            if (null != xData)
            {
                this.enabled = xData.enabled;
                itemRoot = xData.itemRoot;
            }
        }

        void Start()
        {
            RefreshItems();
        }

        /// <summary>
        /// A null listener is ignored, and adding the same listener twice makes it run twice.
        /// </summary>
        public void AddMaxItemListener(UnityAction<ItemScale> listener)
        {
            if (null == listener)
            {
                return;
            }

            if (null == mOnMaxItemChanged)
            {
                mOnMaxItemChanged = listener;
            }
            else
            {
                mOnMaxItemChanged += listener;
            }
        }

        public void RemoveMaxItemListener(UnityAction<ItemScale> listener)
        {
            if (null == listener)
            {
                return;
            }

            if (null != mOnMaxItemChanged)
            {
                mOnMaxItemChanged -= listener;
            }
        }

        public void RefreshItems()
        {
            if (null == itemRoot)
            {
                return;
            }

            // Resetting mLastMaxItemIndex makes the next Update reapply depths and notify
            // listeners, even if the same index wins again. An empty result becomes null, so
            // Update then does nothing.
            mItemScales = itemRoot.GetComponentsInChildren<ItemScale>();
            mLastMaxItemIndex = -1;
            if (null != mItemScales && mItemScales.Length == 0)
            {
                mItemScales = null;
            }
        }

        public void Clear()
        {
            mItemScales = null;
            mLastMaxItemIndex = -1;
        }

        void Update()
        {
            if (null == mItemScales)
            {
                return;
            }

            // The scan starts from index 0 and uses a strict greater-than, so ties keep the
            // earlier item; for example, scales 1.0, 1.2 and 1.2 select index 1. Entries that are
            // null or have no scaleTarget are skipped, but if the current candidate lacks a
            // scaleTarget, the whole frame returns with no change.
            int maxItem = 0;
            for (int i = 0; i < mItemScales.Length; i++)
            {
                if (null == mItemScales[i])
                {
                    continue;
                }

                if (null == mItemScales[i].scaleTarget)
                {
                    continue;
                }

                if (null == mItemScales[maxItem].scaleTarget)
                {
                    return;
                }

                if (mItemScales[i].scaleTarget.localScale.x > mItemScales[maxItem].scaleTarget.localScale.x)
                {
                    maxItem = i;
                }
            }

            SetMaxItem(maxItem);
        }

        void SetMaxItem(int maxScaleItemIndex)
        {
            // Depths and listeners change only when the winning index changes.
            if (maxScaleItemIndex == mLastMaxItemIndex)
            {
                return;
            }

            mLastMaxItemIndex = maxScaleItemIndex;
            if (null == mItemScales)
            {
                return;
            }

            for (int i = 0; i < mItemScales.Length; i++)
            {
                if (i == maxScaleItemIndex)
                {
                    mItemScales[i].UpDepth = true;
                }
                else
                {
                    mItemScales[i].UpDepth = false;
                }
            }

            // The listener call is guarded by the index range, and an out-of-range index is logged
            // as an error.
            if (maxScaleItemIndex >= 0 && mItemScales.Length > maxScaleItemIndex)
            {
                if (null != mOnMaxItemChanged)
                {
                    mOnMaxItemChanged(mItemScales[maxScaleItemIndex]);
                }
            }
            else
            {
                Debug.LogError("Can not find max item. ");
            }
        }
    }
}
