namespace selneRo.DataManager.Nationality
{
    /// <summary>A country players may pick: its name and flag sprite.</summary>
    public class NationalityData
    {
        public int ID;
        public string countryName = string.Empty;
        public string flagName = string.Empty;
        /// <summary>The letter the list files the country under.</summary>
        public char alpha;
    }
}
