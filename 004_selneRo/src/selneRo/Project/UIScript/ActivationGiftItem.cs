/*
 * Shows one activation gift entry by copying a GiftParam's item id, count and time limit into the
 * award display component.
 */
using UnityEngine;
using selneRo.DataManager.Others;


namespace selneRo.Project.UIScript
{
    public class ActivationGiftItem : DragPanelItem
    {
        public ShowAwardContent showAwardContent;

        public override string GetItemType()
        {
            return "ActivationGiftItem";
        }

        public override void UpdateItemInfo(object data)
        {
            // This is a direct cast, so data of any other type throws instead of being skipped.
            GiftParam giftInfo = (GiftParam)data;

            AwardContentParam contentInfo;
            contentInfo.ItemID = giftInfo.ItemID;
            contentInfo.ItemCount = giftInfo.ItemCount;
            contentInfo.HasTimeLimit = giftInfo.HasTimeLimit;
            contentInfo.TimeLimit = giftInfo.TimeLimit;

            if (showAwardContent)
                showAwardContent.Show(contentInfo, true, true, false);
        }
        /// <summary>
        /// 界面的命名规则无法满足XDATA组件的解析规则，所以只能手动解析
        /// </summary>
        private void Awake()
        {
            XDataActivationGiftItem xData = GetComponent<XDataActivationGiftItem>();

            if (xData != null)
            {
                enabled = xData.enabled;
                if(xData.showAwardContent != null)
                {
                    // Reuses the ShowAwardContent on the referenced object or adds one, so the
                    // field is set whenever XData references an object.
                    showAwardContent = xData.showAwardContent.gameObject.GetComponent<ShowAwardContent>();
                    if(showAwardContent == null)
                    {
                        showAwardContent = xData.showAwardContent.gameObject.AddComponent<ShowAwardContent>();
                    }

                }
            }
        }

    }
}
