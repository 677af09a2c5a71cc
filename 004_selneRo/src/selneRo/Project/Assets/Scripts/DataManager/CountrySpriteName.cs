namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Suffixes put after the "000" flag prefix (no country chosen): one for China servers, one
    /// for the others. The panels spell each of the two several ways.
    /// </summary>
    public static class CountrySpriteName
    {
        public const string Sub_China = "_cn";
        public const string China = Sub_China;
        public const string Male = Sub_China;
        public const string SUFFIX_000_CN = Sub_China;

        public const string Sub_Global = "_global";
        public const string Other = Sub_Global;
        public const string AOA = Sub_Global;
        public const string SUFFIX_000 = Sub_Global;
    }
}
