namespace selneRo.Project.UIScript
{
    /// <summary>
    /// One build of the ranking: its place, its items and how many games it won.
    /// </summary>
    public class PrepareBattleRankItemInfo
    {
        public int Rank;
        public int[] BagItems = new int[6];
        public int WinCount;
    }
}
