/*
 * Grows or shrinks a frame's local scale by as much as a content transform's widget bounds changed
 * between Awake and Start. Awake records the starting size of the bounds. Start adds the
 * difference to the x and y scale of outFrame, keeping each at 1 or more. Fit does nothing.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class AutoFitFrameSize : MonoBehaviour
    {
        public Transform variableContent;
        public Transform outFrame;

        private Vector2 initContextSize = Vector2.zero; //初始value size

        void Awake()
        {
            if(variableContent != null)
            {
                Transform transRoot_ = variableContent.parent == null ? variableContent : variableContent.parent;
                var bDetail = NGUIMath.CalculateRelativeWidgetBounds(transRoot_, variableContent);

                initContextSize = new Vector2(bDetail.size.x, bDetail.size.y);
            }
        }

        void Start()
        {
            if (variableContent == null || outFrame == null)
            {
                return;
            }

            Transform transRoot_ = variableContent.parent == null ? variableContent : variableContent.parent;
            var bDetail = NGUIMath.CalculateRelativeWidgetBounds(transRoot_, variableContent);

            // For example, with an x scale of 300 and content growing from 100 to 160 wide, the
            // new x scale is 360. If the content shrinks by 300 or more, the scale is clamped to
            // 1.
            float x_ = outFrame.localScale.x + (bDetail.size.x - initContextSize.x);
            float y_ = outFrame.localScale.y + (bDetail.size.y - initContextSize.y);
            x_ = Mathf.Max(x_, 1f);
            y_ = Mathf.Max(y_, 1f);
            outFrame.localScale = new Vector3(x_, y_, outFrame.localScale.z);
        }

        public void Fit()
        {

        }
    }
}
