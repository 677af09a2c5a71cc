/*
 * Holds one kings activity page and its entries, as PackageSystem's OnKingsActivityList fills
 * them.
 */
using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>A page (menu entry) of kings activities.</summary>
    public class KingsActivityPage
    {
        public int page;
        public string menu = string.Empty;
        public string desc = string.Empty;
        public DateTime beginTime;
        public DateTime endTime;
        public List<KingsActivityInfo> activityList = new List<KingsActivityInfo>();

        /// <summary>Open now by server time.</summary>
        public bool isValid
        {
            // Both bounds are inclusive. An endTime with zero ticks counts as no end, so such a
            // page stays open once it has begun.
            get { return ServerTime.CurServerTime >= beginTime && (endTime.Ticks == 0 || ServerTime.CurServerTime <= endTime); }
        }
    }
}
