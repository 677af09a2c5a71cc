namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// A player of a watched or recorded game: name, hero and summoner id.
    /// </summary>
    public class OBPlayerInfo
    {
        public string PlayerName = string.Empty;
        public int HeroID;
        public long nSumID;
    }
}
