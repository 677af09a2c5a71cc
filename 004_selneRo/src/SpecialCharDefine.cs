/// <summary>
/// Names the inline tag that marks the small diamond icon in messages.
/// </summary>
public class SpecialCharDefine
{
    public static string LittleDiamondIcon = "@zs";//小钻石
}
