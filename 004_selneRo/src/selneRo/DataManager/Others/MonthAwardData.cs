namespace selneRo.DataManager.Others
{
    /// <summary>The award of one day of the month sign-in (Sign is 1 once signed).</summary>
    public class MonthAwardData
    {
        public int Month;
        public int Day;
        public int ItemID;
        public int Num;
        public int TimeLimit;
        public int Sign;
    }
}
