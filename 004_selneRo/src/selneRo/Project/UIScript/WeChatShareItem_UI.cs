/*
 * Draws one text row of the share panel: DragPanelManager builds items of the type this class
 * reports, and each item is filled from a WeChatShareData row with text, position, size, color and
 * an optional outline.
 */
using UnityEngine;
using selneRo.DataManager.Others;

namespace selneRo.Project.UIScript
{
    public class WeChatShareItem_UI : DragPanelItem
    {
        private UILabel mText;
        public override string GetItemType()
        {
            return "WeChatShareItem";
        }

        public override void UpdateItemInfo(object data)
        {
            WeChatShareData weChatData = data as WeChatShareData;

            if (weChatData == null)
            {
                return;
            }

            if (null == mText)
            {
                return;
            }

            mText.text = weChatData.Text;
            // Only x and y come from the data; the label's current z is kept.
            mText.cachedTransform.localPosition = new Vector3(weChatData.LabelX, weChatData.LabelY, mText.cachedTransform.localPosition.z);
            mText.fontSize = weChatData.FontSize;
            mText.color = weChatData.FontColor;

            // A positive OutlinePixel, e.g. 2, gives an outline offset of (2, 2); otherwise the
            // effect is turned off, so a reused item drops an earlier outline.
            if (weChatData.OutlinePixel > 0)
            {
                mText.effectStyle = UILabel.Effect.Outline;
                mText.effectColor = weChatData.OutlineColor;
                mText.effectDistance = new Vector2(weChatData.OutlinePixel, weChatData.OutlinePixel);
            }
            else
            {
                mText.effectStyle = UILabel.Effect.None;
            }
        }

        void Awake()
        {
            // If no child named "Label" exists, mText stays null and UpdateItemInfo does nothing.
            var labelTml = transform.Find("Label");
            if (labelTml)
            {
                mText = labelTml.GetComponent<UILabel>();
            }
        }
    }
}
