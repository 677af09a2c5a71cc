namespace selneRo.DataManager.Corps
{
    /// <summary>A corps level: the team score range it spans and its icon.</summary>
    public class CorpsData
    {
        public int level;
        public int minLimitation;
        public int maxLimitation;
        public string icon = string.Empty;
    }
}
