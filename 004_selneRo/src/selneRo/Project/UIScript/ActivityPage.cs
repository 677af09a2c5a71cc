/*
 * Builds the activity list page. Start takes the activity list, lets a DragPanelManager create
 * ActivityItem views for it, sizes each shown item to the width right of the fixed left
 * background, and then repositions the table so it lays out the resized items.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class ActivityPage : MonoBehaviour
    {
        private const int LeftBgWidth = 257; //左侧背景宽度

        public Transform itemRoot;
        public UITable table;

        bool mSetRightWidth = false;
        int mRightBgWidth = 0;  //活动背景屏幕宽度
        public int RightBgWidth
        {
            get
            {
                // Computed once and cached; e.g. Screen.width 1280 with an adjustment of 1.0 gives
                // 1280 - 257 = 1023, and later screen size changes are not picked up.
                if (!mSetRightWidth)
                {
                    float fRootSize = UIRoot.GetPixelSizeAdjustment(this.gameObject);
                    int iWidth = (int)(Screen.width * fRootSize);
                    mRightBgWidth = iWidth - LeftBgWidth;
                    mSetRightWidth = true;
                }
                return mRightBgWidth;
            }
        }


        DragPanelManager _dragPanelMgr;

        void Start()
        {
            List<ActivityData> activeDataList = TSingleton<PackageAwardSystem>.GetInstance().GetActivityList();

            _dragPanelMgr = new DragPanelManager(itemRoot);
            _dragPanelMgr.UpdateItems<ActivityData>("ActivityItem", activeDataList);
            _dragPanelMgr.ResetPanelPosition();

            // Sizing runs before ArrangeItems so the table uses the final frame heights.
            AdjustWidgetSize();
            ArrangeItems();//控制代码进行坐标调整
        }

        void AdjustWidgetSize()//调整活动条目元素的相对大小
        {
            for (int i = 0; i < _dragPanelMgr.CurShowItems.Count; ++i)
            {
                ActivityItem activityItem = _dragPanelMgr.CurShowItems[i] as ActivityItem;
                if (activityItem)
                {
                    activityItem.AdjustContentSize(RightBgWidth);
                    activityItem.AdjustFrameSize(RightBgWidth);
                }
            }
        }

        void ArrangeItems()//调整位置
        {
            if (table)
                table.Reposition();
        }

        void OnEnable() //重新显示活动页面时重置面板位置
        {
            // The first OnEnable comes before Start, when the manager is still null, so only later
            // re-enables reset the panel.
            if (null != _dragPanelMgr)
                _dragPanelMgr.ResetPanelPosition();
        }

        // 读取导出的数据
        void Awake()
        {
            XDataActivityPage datapage = this.GetComponent<XDataActivityPage>();
            if (datapage != null)
            {
                this.enabled = datapage.enabled;
                this.itemRoot = datapage.itemRoot;
                this.table = datapage.table;
            }
        }
    }
}
