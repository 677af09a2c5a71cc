using UnityEngine;
using selneRo.GameLogic.UILogic;

namespace selneRo.DataManager.Others
{
    /// <summary>Text helpers for gift and award items.</summary>
    public class GiftHelper
    {
        /// <summary>
        /// A time limit in seconds as the award tiles show it, e.g. "(3 days)"; no limit gives
        /// an empty string. Part of a day counts as a whole day.
        /// </summary>
        public static string ConvertTimeLimitToString(int timeLimit)
        {
            if (timeLimit <= 0)
            {
                return string.Empty;
            }
            return "(" + Mathf.CeilToInt(timeLimit * 1.0f / (24 * 3600)) + " " + UIStringHelper.GetUIStringInfo(740) + ")";
        }
    }
}
