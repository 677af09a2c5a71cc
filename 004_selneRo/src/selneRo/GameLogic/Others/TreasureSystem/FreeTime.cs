namespace selneRo.GameLogic.Others.TreasureSystem
{
    /// <summary>
    /// Seconds until the next free coin dig and the next free diamond dig (0 or less: free now),
    /// raised with the TreasureFreeTime event.
    /// </summary>
    public class FreeTime
    {
        public int CoinTime;
        public int DiamondTime;
    }
}
