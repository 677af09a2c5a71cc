/// <summary>
/// An owned prop turned into another because it can't be held twice.
/// </summary>
public class OverlapPropExchangeParam
{
    public int oldItemID;
    public int newItemID;
    public int newItemCount;
}
