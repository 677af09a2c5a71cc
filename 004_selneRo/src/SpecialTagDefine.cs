/// <summary>
/// Tags that MixGraphicText finds in text and swaps for atlas icons.
/// </summary>
public class SpecialTagDefine
{
    public const string LittleDiamond   = "#zs";
    public const string LittleCoin      = "#jb";
    public const string LitttleCrystal  = "#sj";
    
}
