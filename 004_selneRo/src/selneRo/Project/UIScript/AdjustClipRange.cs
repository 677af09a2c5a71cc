/*
 * Awake can copy settings from XDataAdjustClipRange, then sets the clip width of a target UIPanel
 * from the screen aspect ratio, keeping its clip x, y and height. It runs only once, in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class AdjustClipRange : MonoBehaviour
    {
        const float totalWidthIn_16_9 = 1136;

        public UIPanel targetPanel;

        // 16:9的窗口下,panel的宽度(舍弃的面板宽度)
        public float widthIn_16_9 = 100;

        void Awake()
        {
            var xData = GetComponent<XDataAdjustClipRange>();
            if (null != xData)
            {
                this.enabled = xData.enabled;
                targetPanel = xData.targetPanel;
                widthIn_16_9 = xData.widthIn_16_9;
            }

            Adjust();
        }

        void Adjust()
        {
            if (null == targetPanel)
            {
                return;
            }

            // Screen width scaled to a height of 640, where 16:9 gives about 1136. For example,
            // 1920x1080 gives 1137.8, which takes the constant branch.
            float windowW = Screen.width / (float)Screen.height * 640;
            float targetW = 1;
            if (windowW >= totalWidthIn_16_9)
            {
                // 16:9以上的窗口,clip为一个常量

                targetW = Mathf.Max(widthIn_16_9, 1);
                targetPanel.baseClipRegion = new Vector4(
                    targetPanel.baseClipRegion.x,
                    targetPanel.baseClipRegion.y,
                    targetW,
                    targetPanel.baseClipRegion.w);
            }
            else
            {
                // 16:9以下
                targetW = widthIn_16_9 - (totalWidthIn_16_9 - windowW);
                targetW = Mathf.Max(targetW, 1);
                targetPanel.baseClipRegion = new Vector4(
                    targetPanel.baseClipRegion.x,
                    targetPanel.baseClipRegion.y,
                    targetW,
                    targetPanel.baseClipRegion.w);
            }
        }
    }
}
