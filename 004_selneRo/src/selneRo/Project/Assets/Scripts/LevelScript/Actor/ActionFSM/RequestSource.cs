namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM
{
    /// <summary>
    /// Who asks a unit to change its state or action: its control (the player's or a script's).
    /// </summary>
    public enum RequestSource
    {
        Control = 0,
    }
}
