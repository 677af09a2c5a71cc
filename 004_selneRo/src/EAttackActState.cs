/// <summary>
/// States of a unit's attack state machine.
/// </summary>
public enum EAttackActState
{
    eAAS_COMMON = 0,
    eAAS_ATTACK = 1,
    eAAS_SKILL = 2,
}
