namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Index of a hero's skill model: the three skills take 0 to 2, the last of them the
    /// ultimate, and the escape (flash) skill follows them.
    /// </summary>
    public enum SkillType
    {
        eSkill_UltimateSkill = 2,
        eSkill_EscapeSkill = 3,
    }
}
