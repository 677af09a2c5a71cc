using System.Collections.Generic;

namespace selneRo.DataManager.Others
{
    /// <summary>The fixed part of a daily task: condition, jump, awards and the activity score it gives.</summary>
    public partial class EverydayTaskData
    {
        public int ID;
        public int activityType;
        public string description = string.Empty;
        public int conditionCount;
        /// <summary>Where the entry's button goes, as the server numbers it (buttonJumpType).</summary>
        public int buttonJumpTypeValue;
        public List<OperatorActivityAward> awardList = new List<OperatorActivityAward>();
        public List<OperatorActivityAward> awardScore = new List<OperatorActivityAward>();
    }
}
