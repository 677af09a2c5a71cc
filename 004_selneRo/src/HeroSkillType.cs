/// <summary>
/// Slots of a hero's skill bar.
/// </summary>
public enum HeroSkillType
{
    FLASH = 4,
}
