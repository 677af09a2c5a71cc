using System;
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>An operator activity (one page of the activity panel) and its entries.</summary>
    public class OperatorActivityInfo
    {
        public int activityPage;
        public int sort;
        public int tag;
        public string mainTitle = string.Empty;
        public string intro = string.Empty;
        public DateTime beginTime;
        public DateTime endTime;
        /// <summary>Activity types the page covers.</summary>
        public List<int> types = new List<int>();
        public List<OperatorActivityItemInfo> activityItemList = new List<OperatorActivityItemInfo>();

        /// <summary>True while the server time is inside the activity's time (an unset end is open).</summary>
        public bool isValid
        {
            get
            {
                DateTime now = selneRo.GameLogic.GameStrategy.ServerTime.CurServerTime;
                return now >= beginTime && (endTime == default(DateTime) || now <= endTime);
            }
        }
    }
}
