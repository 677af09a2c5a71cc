using System.Collections.Generic;
using selneRo.DataManager.Others;

namespace selneRo.GameLogic.Others.RecruitTaskSystem
{
    /// <summary>The fixed part of a recruit task: its kind, condition, jump and awards.</summary>
    public class RecruitTaskData
    {
        public int ID;
        public int taskType;
        public string description = string.Empty;
        public int conditionItemID;
        public int conditionCount;
        public ButtonJumpType buttonJumpType;
        public List<OperatorActivityAward> awardList = new List<OperatorActivityAward>();
    }
}
