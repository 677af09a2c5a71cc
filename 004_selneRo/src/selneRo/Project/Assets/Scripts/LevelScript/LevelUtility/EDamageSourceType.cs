namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// What a hit came from (DamageInfo): a buff's periodic tick, a healing skill.
    /// </summary>
    public enum EDamageSourceType
    {
        EDST_BUFF_PERIOD = 1,
        EDST_Skill_Cure = 2,
    }
}
