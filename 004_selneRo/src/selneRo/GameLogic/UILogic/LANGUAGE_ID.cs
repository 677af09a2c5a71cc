namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// Ids of UI strings (the UIString table) that the code names; each is its own number.
    /// </summary>
    public static class LANGUAGE_ID
    {
        public const int TEXT_ID3013 = 3013;
        public const int TEXT_ID3264 = 3264;
        public const int TEXT_ID3266 = 3266;
        public const int TEXT_ID3267 = 3267;
        public const int TEXT_ID3268 = 3268;
        public const int TEXT_ID3321 = 3321;
        public const int TEXT_ID4168 = 4168;
    }
}
