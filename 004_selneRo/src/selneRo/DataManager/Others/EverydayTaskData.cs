using System.Collections.Generic;

namespace selneRo.DataManager.Others
{
    /// <summary>The fixed part of a daily task: condition, jump, awards and the activity score it gives.</summary>
    public class EverydayTaskData
    {
        public int ID;
        public int activityType;
        public string description = string.Empty;
        public int conditionCount;
        public ButtonJumpType buttonJumpType;
        public List<OperatorActivityAward> awardList = new List<OperatorActivityAward>();
        public int awardScore;
    }
}
