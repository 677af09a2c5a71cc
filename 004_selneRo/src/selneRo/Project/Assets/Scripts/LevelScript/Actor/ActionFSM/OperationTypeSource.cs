namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM
{
    /// <summary>
    /// What made a unit change its action: the player's input, a scripted auto attack, a free
    /// screen click or a hero skill button.
    /// </summary>
    public enum OperationTypeSource
    {
        OPERATIONT_INPUT = 0,
        SCENARIO_AUTOATTACK = 1,
        FreeScreenClick = 2,
        OperationTypeSourceHeroSkill = 3,
    }
}
