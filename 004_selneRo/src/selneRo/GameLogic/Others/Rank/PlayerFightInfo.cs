namespace selneRo.GameLogic.Others.Rank
{
    /// <summary>A player's line in the fight-power ranking, with the heroes it is strongest with.</summary>
    public class PlayerFightInfo
    {
        public int rank;
        public int serverID;
        public string charName = string.Empty;
        public int charIconID;
        public int charFrameID;
        public int fight;
        public int[] kingHeros = new int[0];
    }
}
