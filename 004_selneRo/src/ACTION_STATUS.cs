/// <summary>
/// What a unit is doing.
/// </summary>
public enum ACTION_STATUS
{
    IDLE = 0,
    MOVE = 1,
    ATTACK = 2,
}
