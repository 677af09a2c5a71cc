namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM
{
    /// <summary>
    /// What input started an action change: the attack button, an automatic attack of a
    /// scenario, a tap on the free screen or a hero skill.
    /// </summary>
    public enum OperationTypeSource
    {
        OPERATIONT_INPUT = 0,
        SCENARIO_AUTOATTACK = 1,
        FreeScreenClick = 2,
        OperationTypeSourceHeroSkill = 3,
    }
}
