/*
 * Displays one activity entry in a drag panel: UpdateItemInfo copies the title and content text
 * from an ActivityData, and two layout methods size the labels and their background frame to a
 * given total width. AdjustContentSize must run before AdjustFrameSize, because the frame height
 * is measured from the widgets under textRoot after the content width has been set.
 */
using UnityEngine;
using selneRo.DataManager.Others;

namespace selneRo.Project.UIScript
{
    // 活动条目
    public class ActivityItem : DragPanelItem
    {
        public UILabel lbTitle;
        public UILabel lbContent;
        public UISprite sprFrame;
        public Transform textRoot;

        public Vector2 LabelEdgeSpaceFromFrame = new Vector2(80, 20);        //lb相对于窗口的贴边宽度(x：水平贴边，y：垂直上边))
        public int FrameEdgeSpace = 30;

        public override string GetItemType()
        {
            return "ActivityItem";
        }

        public override void UpdateItemInfo(object data)    //更新显示内容
        {
            ActivityData activityData = data as ActivityData;
            if (activityData == null)
            {
                print("UpdateItemInfo error ");
                return;
            }
            if (lbTitle)
                lbTitle.text = activityData.Title;
            if (lbContent)
                lbContent.text = activityData.Content;
        }

        public void AdjustContentSize(int totalWidth)       //手动调整文字部分内容（根据宽度）
        {
            // Labels sit inside the frame by both margins; e.g. x 80 and FrameEdgeSpace 30 give
            // 110, and with totalWidth 800 the content becomes 800 - 220 = 580 wide.
            int labelLocalPosX = (int)LabelEdgeSpaceFromFrame.x + FrameEdgeSpace;
            //1、调整lb的PositionX
            if (lbTitle)
            {
                lbTitle.cachedTransform.localPosition = new Vector3(labelLocalPosX, lbTitle.cachedTransform.localPosition.y,
                    lbTitle.cachedTransform.localPosition.z);
            }

            if (lbContent)
            {
                lbContent.cachedTransform.localPosition = new Vector3(labelLocalPosX, lbContent.cachedTransform.localPosition.y,
                    lbContent.cachedTransform.localPosition.z);
                lbContent.width = totalWidth - 2 * labelLocalPosX;
            }


            if (textRoot && sprFrame)
            {
                // Places the text block LabelEdgeSpaceFromFrame.y below the frame's y position.
                textRoot.localPosition = new Vector3(textRoot.localPosition.x, sprFrame.cachedTransform.localPosition.y - LabelEdgeSpaceFromFrame.y,
                textRoot.localPosition.z);
            }
        }

        public void AdjustFrameSize(int totalWidth)
        {
            if (sprFrame)
            {
                sprFrame.cachedTransform.localPosition = new Vector3(FrameEdgeSpace, sprFrame.cachedTransform.localPosition.y,
                    sprFrame.cachedTransform.localPosition.z);

                // The frame is inset by FrameEdgeSpace on each side: totalWidth 800 with 30 gives
                // x 30 and width 740.
                sprFrame.width = totalWidth - 2 * FrameEdgeSpace;

                if (textRoot)
                {
                    //获取textRoot下的所有widget大小
                    Bounds b = NGUIMath.CalculateRelativeWidgetBounds(textRoot);
                    // Height is the measured text height plus the vertical margin above and below;
                    // e.g. 100 tall text with y 20 gives 140.
                    sprFrame.height = (int)(b.size.y + 2 * LabelEdgeSpaceFromFrame.y);
                }
            }
        }

        // 读取导出的数据
        private void Awake()
        {
            // Exported values replace whatever the inspector fields held, including both spacing
            // settings.
            XDataActivityItem item = this.GetComponent<XDataActivityItem>();
            if (item != null)
            {
                this.enabled = item.enabled;
                this.lbTitle = item.lbTitle;
                this.lbContent = item.lbContent;
                this.sprFrame = item.sprFrame;
                this.textRoot = item.textRoot;
                this.LabelEdgeSpaceFromFrame = item.LabelEdgeSpaceFromFrame;
                this.FrameEdgeSpace = item.FrameEdgeSpace;

            }


        }
    }
}
