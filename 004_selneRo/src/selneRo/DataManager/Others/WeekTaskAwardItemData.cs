namespace selneRo.DataManager.Others
{
    /// <summary>One item of a weekly task award.</summary>
    public class WeekTaskAwardItemData
    {
        public int ItemID;
        public int num;
        public int endTime;
    }
}
