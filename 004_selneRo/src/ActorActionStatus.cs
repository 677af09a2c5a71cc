/// <summary>
/// States of a unit's action state machine, as shown by the GM panel.
/// </summary>
public enum ActorActionStatus
{
    IDLE = 0,
    MOVE = 1,
    ATTACK = 2,
    SKILL = 3,
    DEAD = 4,
}
