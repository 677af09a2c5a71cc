namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Skill operation modes DefaultSettingDefine.SkillOpType cycles through (0 to EKST_MAX - 1;
    /// 4 and up also move the camera with inertia).
    /// </summary>
    public enum EK_SKILL_OP_TYPE
    {
        EKST_MAX = 5,
    }
}
