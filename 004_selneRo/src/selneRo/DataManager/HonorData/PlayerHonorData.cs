namespace selneRo.DataManager.HonorData
{
    /// <summary>One honor (or ladder, or god) level: the values it spans, its zone, title and icon.</summary>
    public class PlayerHonorData
    {
        public int HonorLevel;
        public int ZoneLevel;
        public string Title = string.Empty;
        /// <summary>Id of the level's image in HonorImageData, as text.</summary>
        public string Icon = string.Empty;
        public int MinLimitation;
        public int MaxLimitation;
    }
}
