/// <summary>
/// Kinds of battle tips.
/// </summary>
public enum BattleTipsType
{
    BattleResult = 0,
    BossBuff = 1,
}
