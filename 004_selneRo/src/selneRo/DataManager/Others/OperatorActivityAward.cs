namespace selneRo.DataManager.Others
{
    /// <summary>One award of an activity entry: item, count and time limit in seconds (0 = none).</summary>
    public class OperatorActivityAward
    {
        public int itemID;
        public int itemCount;
        public int endTime;
    }
}
