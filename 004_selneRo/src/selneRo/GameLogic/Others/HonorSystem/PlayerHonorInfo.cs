namespace selneRo.GameLogic.Others.HonorSystem
{
    /// <summary>A player's line in an honor ranking.</summary>
    public class PlayerHonorInfo
    {
        public int PlayerID;
        public int ServerID;
        public string PlayerName = string.Empty;
        public int IconID;
        public int HeadFrameID;
        public int CountryID;
        public int Honor;
        /// <summary>Rank the server gives (king lists).</summary>
        public int HonorRank;
        /// <summary>1-based place in the shown list.</summary>
        public int SortRank;
        public int WinTimes;
        public int LoseTimes;
    }
}
