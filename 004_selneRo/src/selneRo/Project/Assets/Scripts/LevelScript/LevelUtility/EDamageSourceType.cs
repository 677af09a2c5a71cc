namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Where a hit or a heal came from.
    /// </summary>
    public enum EDamageSourceType
    {
        EDST_BUFF_PERIOD = 1,
        EDST_Skill_Cure = 2,
    }
}
