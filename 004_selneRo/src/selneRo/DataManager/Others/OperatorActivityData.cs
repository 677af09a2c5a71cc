/*
 * A plain data holder with no logic. conditionItemID and conditionCount together state the
 * condition, and awardList starts empty rather than null, so callers can add awards or loop over
 * it at once.
 */
using System;
using System.Collections.Generic;

namespace selneRo.DataManager.Others
{
    /// <summary>The fixed part of an operator activity entry: condition, awards, jump and time.</summary>
    public class OperatorActivityData
    {
        public int ID;
        public int activityType;
        public int activityPage;
        public int sort;
        public string title = string.Empty;
        public string description = string.Empty;
        public int conditionItemID;
        public int conditionCount;
        public ButtonJumpType buttonJumpType;
        public DateTime beginTime;
        public DateTime endTime;
        public List<OperatorActivityAward> awardList = new List<OperatorActivityAward>();
    }
}
