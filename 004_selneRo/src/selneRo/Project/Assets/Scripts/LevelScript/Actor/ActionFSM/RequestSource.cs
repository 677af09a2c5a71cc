namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM
{
    /// <summary>
    /// Who asks a unit to change its action: the player's controls or the unit's own AI.
    /// </summary>
    public enum RequestSource
    {
        Control = 0,
        AI = 1,
    }
}
