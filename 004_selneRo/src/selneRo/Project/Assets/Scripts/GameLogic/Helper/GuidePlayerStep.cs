namespace selneRo.Project.Assets.Scripts.GameLogic.Helper
{
    /// <summary>
    /// The steps of the controls guide, in the order they are shown (TeachPanel moves on by
    /// adding one).
    /// </summary>
    public enum GuidePlayerStep
    {
        PlayerAction_None = 0,
        PlayerAction_SuoDing = 1,
        PlayerAction_QieHuan = 2,
        PlayerAction_PuGong = 3,
        PlayerAction_Skill = 4,
        PlayerAction_CancelSkill = 5,
    }
}
