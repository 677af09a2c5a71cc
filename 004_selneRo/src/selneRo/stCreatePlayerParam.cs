namespace selneRo
{
    /// <summary>
    /// What creating a player sends: the name, the head icon, the device's network type and kind,
    /// and the country and language picked.
    /// </summary>
    public struct stCreatePlayerParam
    {
        public string name;
        public int iconIndex;
        public byte networkType;
        public string device;
        public int countryID;
        public byte languageType;
    }
}
