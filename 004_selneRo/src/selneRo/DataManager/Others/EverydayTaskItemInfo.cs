namespace selneRo.DataManager.Others
{
    /// <summary>A daily task and my progress on it.</summary>
    public class EverydayTaskItemInfo
    {
        public int ID;
        public EverydayTaskData data;
        public int finishNum;
        public bool isGotAward;

        /// <summary>Done but not yet claimed.</summary>
        public bool isCanGet
        {
            get { return !isGotAward && data != null && finishNum >= data.conditionCount; }
        }
    }
}
