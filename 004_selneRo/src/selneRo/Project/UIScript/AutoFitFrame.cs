/*
 * Resizes an NGUI widget frame to fit the current bounds of a content transform plus fixed
 * borders, each time Fit is called. Awake can take every setting, including the enabled flag, from
 * an XDataAutoFitFrame companion.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 子UI动态 > 输出框匹配子UI
    /// </summary>
    public class AutoFitFrame : MonoBehaviour
    {
        public Transform variableContent;
        public UIWidget outFrame;
        public float border_width;
        public float border_height;

        void Awake()
        {
            XDataAutoFitFrame xData = GetComponent<XDataAutoFitFrame>();
            if (xData != null)
            {
                enabled = xData.enabled;
                variableContent = xData.variableContent;
                outFrame = xData.outFrame;
                border_width = xData.border_width;
                border_height = xData.border_height;
            }
        }

        public void Fit()
        {
            if (variableContent == null || outFrame == null)
            {
                return;
            }
            // Bounds are measured relative to the content's parent, or to the content itself at
            // the root. Content of 200x80 with borders 20 and 10 gives a 220x90 frame, truncated
            // to int.
            Transform transRoot_ = variableContent.parent == null ? variableContent : variableContent.parent;
            var bDetail = NGUIMath.CalculateRelativeWidgetBounds(transRoot_, variableContent);

            outFrame.width = (int)(bDetail.size.x + border_width);
            outFrame.height = (int)(bDetail.size.y + border_height);
        }
    }
}
