namespace selneRo
{
    /// <summary>
    /// The new player's creation request (OnSendCreatePlayer, ReqCreateNewComer): name, avatar slot,
    /// the device it is made from, country and language.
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
