using System.Collections.Generic;
using selneRo.DataManager.Others;

namespace selneRo.GameLogic.Others.RecruitTaskSystem
{
    /// <summary>The fixed part of a recruit task: its kind, condition, jump and awards.</summary>
    public partial class RecruitTaskData
    {
        public int ID;
        public int taskType;
        public string description = string.Empty;
        public int conditionItemID;
        public int conditionCount;
        /// <summary>Where the entry's button goes, as the server numbers it (buttonJumpType).</summary>
        public int buttonJumpTypeValue;
        public List<OperatorActivityAward> awardList = new List<OperatorActivityAward>();
    }
}
