/// <summary>
/// What a unit is asked to do (ChangeActionArgs.actionStatus): stand, move, attack its target, or
/// leave the battle (the tutorial clears the units it no longer uses with 33).
/// </summary>
public enum ACTION_STATUS
{
    IDLE = 0,
    MOVE = 1,
    ATTACK = 5,
    DISAPPEAR = 33,
}
