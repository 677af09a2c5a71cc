/*
 * Sizes a combine-line sprite so it spans the horizontal gap between its nearest parent UIAnchor
 * and a right-column anchor, minus a margin. Awake copies the settings from the data component,
 * then finds the anchor, and AdaptScreenSize sets the width from the two positions.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class CombineLineScreenAdapter : ScreenAdapter
    {
        public UISprite combineLine;
        public Transform rightColumnAnchor;
        // 容错值
        public int subtractValue = 82;
        /// <summary>
        /// Transform of the nearest UIAnchor among the parents, found in Awake. If there is none it
        /// stays null and AdaptScreenSize leaves the width unchanged.
        /// </summary>
        Transform curColumnAnchor;


        protected override void Awake()
        {
            XDataCombineLineScreenAdapter data = GetComponent<XDataCombineLineScreenAdapter>();
            if (null != data)
            {
                enabled = data.enabled;
                combineLine = data.combineLine;
                rightColumnAnchor = data.rightColumnAnchor;
                subtractValue = data.subtractValue;
            }
            // The data-component values are copied before base.Awake runs, so they are already in
            // place when it runs.
            base.Awake();
            UIAnchor anchor = NGUITools.FindInParents<UIAnchor>(gameObject);
            if (null != anchor)
            {
                curColumnAnchor = anchor.transform;
            }
        }

        protected override void AdaptScreenSize()
        {
            if (null != combineLine && null != curColumnAnchor && null != rightColumnAnchor)
            {
                // Example: anchors at local x -200 and 400 with subtractValue 82 give 600 - 82 =
                // 518. The distance is truncated to int before the subtraction.
                combineLine.width = (int)Mathf.Abs(curColumnAnchor.localPosition.x - rightColumnAnchor.localPosition.x) - subtractValue;
            }
        }
    }
}
