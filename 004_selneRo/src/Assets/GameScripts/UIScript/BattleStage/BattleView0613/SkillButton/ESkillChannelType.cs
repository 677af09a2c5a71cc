namespace Assets.GameScripts.UIScript.BattleStage.BattleView0613.SkillButton
{
    /// <summary>
    /// How a channelled skill's count changed.
    /// </summary>
    public enum ESkillChannelType
    {
        CT_None = 0,
        CT_PlusOne = 1,
        CT_SubtractOne = 2,
    }
}
