/*
 * Scales scaleTarget by how far this item sits from the center of its parent UIPanel's clip
 * region, measured along one axis. The scale runs linearly from maxScale at the center to minScale
 * at maxDistFromCenter, and stays at minScale beyond that. It is recomputed every frame but
 * skipped when the distance has not changed. Start records each child widget's depth so that
 * UpDepth, set by ScaleItemDepthMgr, can raise all of them by 50 and later restore them. Awake
 * runs before Start, so XDataItemScale settings apply before the first scale.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class ItemScale : MonoBehaviour
    {
        public float maxScale = 1.2f;
        public float minScale = 0.8f;
        public float maxDistFromCenter = 350;

        public Transform scaleTarget;

        public MoveDirection mMoveDirection = MoveDirection.Y;

        /// <summary>
        /// The item position in the panel's local space, so it can be compared directly with the
        /// clip center. It returns 0 until Init has cached the transform.
        /// </summary>
        public float CurPosition
        {
            get
            {
                if (null == mCachedTrans)
                {
                    return 0f;
                }
                Vector3 v = mPanel.transform.InverseTransformPoint(mCachedTrans.position);

                return (mMoveDirection != MoveDirection.Y) ? v.x : v.y;
            }
        }

        public float CenterPosition
        {
            get
            {
                if (null == mPanel)
                {
                    return 0f;
                }

                // finalClipRegion x and y hold the clip center in panel space.
                float target = mMoveDirection == MoveDirection.Y 
                    ? mPanel.finalClipRegion.y : mPanel.finalClipRegion.x;
                return target;
            }
        }

        public bool UpDepth
        {
            get
            {
                return mUpDepth;
            } 
            // Acts only on a change. Raising adds 50 to each recorded depth, and lowering restores
            // the recorded value exactly; nothing happens if the arrays differ in length.
            set
            {
                if (value == mUpDepth)
                {
                    return;
                }
                mUpDepth = value;

                if (null != mItemWidgets && null != mWidgetDepths && mItemWidgets.Length == mWidgetDepths.Length)
                {
                    for (int i = 0; i < mItemWidgets.Length; i++)
                    {
                        if (mUpDepth)
                        {
                            mItemWidgets[i].depth = (int)(mWidgetDepths[i] + 50);
                        }
                        else
                        {
                            mItemWidgets[i].depth = (int)mWidgetDepths[i];
                        }
                    }
                }
            }
        }

        void Start()
        {
            Init();
        }

        void Init()
        {
            mCachedTrans = transform;
            mPanel = NGUITools.FindInParents<UIPanel>(mCachedTrans);

            // Passing true includes inactive children, and the result also includes widgets on
            // this object itself.
            mItemWidgets = mCachedTrans.GetComponentsInChildren<UIWidget>(true);
            if (null != mItemWidgets)
            {
                mWidgetDepths = new float[mItemWidgets.Length];
                for (int i = 0; i < mItemWidgets.Length; i++)
                {
                    mWidgetDepths[i] = mItemWidgets[i].depth;
                }
            }

            InitScale();
        }

        void InitScale()
        {
            ResizeScale();
        }

        void Update()
        {
            ResizeScale();
        }

        void ResizeScale()
        {
            if (null == scaleTarget)
            {
                return;
            }

            // Comparing against mLastDist avoids rewriting localScale while the item is still.
            float dist = Mathf.Abs(CurPosition - CenterPosition);
            if (dist.Equals(mLastDist))
            {
                return;
            }

            mLastDist = dist;
            if (dist <= maxDistFromCenter)
            {
                float scale = CalculateScale(dist);
                scaleTarget.localScale = Vector3.one * scale;
            }
            else
            {
                scaleTarget.localScale = Vector3.one * minScale;
            }
        }

        /// <summary>
        /// For example, with max 1.2, min 0.8 and maxDist 350, distances 0, 175 and 350 give 1.2,
        /// 1.0 and 0.8. A maxDist of zero or less is replaced by 1 and kept.
        /// </summary>
        float CalculateScale(float distFromCenter)
        {
            if (maxDistFromCenter <= 0f)
            {
                maxDistFromCenter = 1f;
            }
            return (minScale - maxScale) * distFromCenter / maxDistFromCenter + maxScale;
        }

        void Awake()
        {
            var xData = GetComponent<XDataItemScale>();
            if (null != xData)
            {
                this.enabled = xData.enabled;
                mMoveDirection = xData.mMoveDirection;
                scaleTarget = xData.scaleTarget;
                maxScale = xData.maxScale;
                minScale = xData.minScale;
                maxDistFromCenter = xData.maxScaleDistance;
            }
        }
        // Parent UIPanel
        UIPanel mPanel;

        // Widgets under this item
        UIWidget[] mItemWidgets;
        float[] mWidgetDepths;

        // This item transform
        Transform mCachedTrans;

        // current was max scale item in panel
        bool mUpDepth;
        /// <summary>
        /// Starts at -1 so the first ResizeScale always applies, because a real distance is never
        /// negative.
        /// </summary>
        float mLastDist = -1f;
    }
}
