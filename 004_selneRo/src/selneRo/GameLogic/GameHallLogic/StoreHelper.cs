using System;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.GameLogic.GameHallLogic
{
    /// <summary>Store rules the store panels share: sale times and what shows as owned.</summary>
    public class StoreHelper
    {
        /// <summary>The time has passed by server time.</summary>
        public static bool HasExpire(DateTime time)
        {
            return ServerTime.CurServerTime > time;
        }

        /// <summary>An item shows as owned when the server lists it among mine.</summary>
        public static bool CheckShowOwned(StoreItem.BelongingType type, int itemID)
        {
            return cybeZo.TSingleton<UserItemOwnStateMgr>.GetInstance().GetItemOwnState(type, itemID);
        }

        /// <summary>Time left until end: "2d\n05:04:03" past a day, "05:04:03" within it, "" when over.</summary>
        public static string GetBuyRemainTimeString(DateTime end)
        {
            return _RemainTime(end, "\n");
        }

        /// <summary>As GetBuyRemainTimeString on one line.</summary>
        public static string GetBuyRemainTimeString2(DateTime end)
        {
            return _RemainTime(end, " ");
        }

        private static string _RemainTime(DateTime end, string separator)
        {
            TimeSpan span = end - ServerTime.CurServerTime;
            if (span.TotalSeconds <= 0)
                return string.Empty;
            string clock = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
            if (span.Days > 0)
                return span.Days + "d" + separator + clock;
            return clock;
        }
    }
}
