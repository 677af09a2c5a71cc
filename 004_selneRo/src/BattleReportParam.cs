/// <summary>
/// A report of a player after a battle.
/// </summary>
public class BattleReportParam
{
    public int CharID;
    public short Reason;
}
