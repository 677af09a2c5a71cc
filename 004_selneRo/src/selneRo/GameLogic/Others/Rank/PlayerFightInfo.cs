namespace selneRo.GameLogic.Others.Rank
{
    /// <summary>
    /// A player on the fight-power ranking: place, power, face and best heroes.
    /// </summary>
    public class PlayerFightInfo
    {
        public int rank;
        public int fight;
        public int serverID;
        public string charName = string.Empty;
        public int charIconID;
        public int charFrameID;
        public int[] kingHeros = new int[0];
    }
}
