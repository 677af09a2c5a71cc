/// <summary>
/// Slots of a hero's skill bar.
/// </summary>
public enum SkillType
{
    eSkill_UltimateSkill = 3,
    eSkill_EscapeSkill = 4,
}
