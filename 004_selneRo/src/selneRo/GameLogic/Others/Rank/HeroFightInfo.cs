namespace selneRo.GameLogic.Others.Rank
{
    /// <summary>A player's line in a hero's fight ranking.</summary>
    public class HeroFightInfo
    {
        public int rank;
        public int serverID;
        public string charName = string.Empty;
        public int charIconID;
        public int charFrameID;
        public int fight;
        public int winCount;
        public float KDA;
    }
}
