/*
 * Selection highlight that fades a group of child widgets by alpha. When an item becomes selected,
 * the TweenChildrenAlpha restarts and plays forward; when it is deselected, the tween snaps back
 * to its start value and stops. Awake first copies settings from an XDataAlphaHighLight on the
 * same object, when there is one, so the tween and flags can be set up there.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    using Object = UnityEngine.Object;

    public class AlphaHighLight : UIItemHighLight
    {
        /// <summary>
        /// 透明度变化动画
        /// </summary>
        public TweenChildrenAlpha twnAlpha;

        /// <summary>
        /// 直接设置选中状态显示
        /// </summary>
        protected override void SetSelectedDisplay(bool isSelected)
        {
            // 父类通用处理逻辑
            base.SetSelectedDisplay(isSelected);

            // 动画不存在
            if (null == twnAlpha)
            {
                return;
            }

            // 选中状态
            if (isSelected)
            {
                // Rewinding before playing makes every selection replay the fade from its start,
                // even if an earlier fade was still running.
                twnAlpha.ResetToBeginning();
                twnAlpha.PlayForward();
            }
            // 非选中状态
            else
            {
                // Sampling at 0 puts the children back at the tween's start alpha at once, and
                // disabling the tween keeps it from advancing afterwards.
                twnAlpha.Sample(0f, true);
                twnAlpha.enabled = false;
            }
        }

        /// <summary>
        /// after all data is initialized
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // init from data class
            XDataAlphaHighLight data = GetComponent<XDataAlphaHighLight>();
            if (data != null)
            {
                enabled = data.enabled;

                // reset talpha object
                if (data.twnAlpha != null)
                {
                    // An existing TweenChildrenAlpha on the referenced object is reused; one is
                    // added only when it is missing.
                    twnAlpha = data.twnAlpha.gameObject.GetComponent<TweenChildrenAlpha>();
                    if (twnAlpha == null)
                    {
                        twnAlpha = data.twnAlpha.gameObject.AddComponent<TweenChildrenAlpha>();
                    }
                }
                selectItemType = data.selectItemType;
                invokeByClick = data.invokeByClick;
                disableAfterSelected = data.disableAfterSelected;
            }
        }
    }
}
