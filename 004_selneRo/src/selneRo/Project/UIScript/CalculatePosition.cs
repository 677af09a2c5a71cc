/*
 * Keeps this object's children in a horizontal row, itemInterval apart along x. A child that falls
 * left of startPoint or right of endPoint is wrapped by whole row lengths, a row length being
 * child count times itemInterval. Start caches the children and the row length. Each Update
 * rebuilds positions from this object's x, wraps them and writes only x back.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;

namespace selneRo.Project.UIScript
{
    public class CalculatePosition : MonoBehaviour
    {
        public Transform startPoint;
        public Transform endPoint;
        /// <summary>
        /// 子对象之间的间距
        /// </summary>
        public float itemInterval = 0.5f;

        private Transform mCachedTrans;
        private float[] mItemsPosition;
        private Transform[] mItemsTrans;
        private float mMoveStep;
        private bool mInitParam = false;
        public Transform cachedTrans
        {
            get
            {
                if (null == mCachedTrans)
                {
                    mCachedTrans = transform;
                }
                return mCachedTrans;
            }
        }
        void Start()
        {
            InitParam();
            Arrange();
            UpdateItemPosition();
        }
        void InitParam()
        {
            // Children are read once, so children added later are never moved; with no children
            // the arrays stay null and the later steps do nothing.
            int count = cachedTrans.childCount;
            if (count <= 0)
            {
                return;
            }
            mItemsPosition = new float[count];
            mItemsTrans = new Transform[count];
            for (int i = 0; i < count; i++)
            {
                mItemsTrans[i] = cachedTrans.GetChild(i);
            }
            // Example: 4 children 0.5 apart give a step of 2.
            mMoveStep = count * itemInterval;
            mInitParam = true;
        }
        /// <summary>
        /// 对子对象(可能需要循环的对象)进行坐标的初始化
        /// </summary>
        void Arrange()
        {
            if (mItemsPosition == null)
            {
                return;
            }
            for (int i = 0; i < mItemsPosition.Length; i++)
            {
                // Positions restart from this object's x on each frame, so moving it scrolls the
                // whole row before wrapping.
                mItemsPosition[i] = cachedTrans.position.x + i * itemInterval;
            }
        }
        void Recalculate()
        {
            if (mItemsPosition == null)
            {
                return;
            }
            for (int i = 0; i < mItemsPosition.Length; i++)
            {
                mItemsPosition[i] = RecalculatePoint(mItemsPosition[i]);
            }
        }
        float RecalculatePoint(float point)
        {
            if (null == startPoint || null == endPoint || mMoveStep <= 0)
            {
                return point;
            }
            // Example: start 0, step 2, point -3: dis 1.5 rounds up to 2 and gives 1. A point
            // exactly on a bound is left where it is.
            if (point < startPoint.position.x)
            {
                float dis = (startPoint.position.x - point) / mMoveStep;
                int ceilDis = Mathf.CeilToInt(dis);
                return point + ceilDis * mMoveStep;
            }
            if (point > endPoint.position.x)
            {
                float dis = (point - endPoint.position.x) / mMoveStep;
                int ceilDis = Mathf.CeilToInt(dis);
                return point - ceilDis * mMoveStep;
            }
            return point;
        }
        void UpdateItemPosition()
        {
            if (!mInitParam)
            {
                return;
            }
            for (int i = 0; i < mItemsTrans.Length; i++)
            {
                if (mItemsTrans[i])
                {
                    mItemsTrans[i].position = new Vector3(mItemsPosition[i], mItemsTrans[i].position.y, mItemsTrans[i].position.z);
                }
            }
        }
        void Update()
        {
            Arrange();
            Recalculate();
            UpdateItemPosition();
        }
    }
}
