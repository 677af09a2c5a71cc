/// <summary>
/// States of a unit's attack state machine: the normal (common) attack swing, going for the
/// target between swings, a skill being cast, and standing or moving with no attack.
/// </summary>
public enum EAttackActState
{
    eAAS_COMMON = 0,
    eAAS_ATTACK = 1,
    eAAS_SKILL = 2,
    eAAS_IDLE = 3,
}
