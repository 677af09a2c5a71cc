/// <summary>
/// States of a skill button's state machine.
/// </summary>
public static class SkillButtonStateMcDefine
{
    public enum SKILL_BUTTON_STATE
    {
        NORMAL = 0,
        PRESSED = 1,
        CD = 2,
        DISABLE = 3,
    }
}
