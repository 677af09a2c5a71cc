namespace selneRo.GameLogic.Others.RecruitTaskSystem
{
    /// <summary>A recruit task and my progress on it.</summary>
    public class RecruitTaskItemInfo
    {
        public int ID;
        public RecruitTaskData data;
        public int finishNum;
        public bool isGotAward;

        /// <summary>Done but not yet claimed.</summary>
        public bool isCanGet
        {
            get { return !isGotAward && data != null && finishNum >= data.conditionCount; }
        }
    }
}
