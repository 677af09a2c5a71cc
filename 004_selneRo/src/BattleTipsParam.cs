/// <summary>
/// A battle tip to show.
/// </summary>
public class BattleTipsParam
{
    public BattleTipsType type;
    public string content = string.Empty;
}
