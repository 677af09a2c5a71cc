/// <summary>
/// A battle tip to show: the battle result (1..3) or the boss buff's effect id, by type.
/// </summary>
public class BattleTipsParam
{
    public BattleTipsType type;
    public int content;
}
