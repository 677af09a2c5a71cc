namespace cybeZo
{
    /// <summary>The gem list's type tabs (cast to GemItemInfo.GemType to filter the gems).</summary>
    public enum GemType
    {
        None = 0,
        Red = 1,
        Blue = 2,
        Green = 3,
        OpenBoth = 4,
    }
}
