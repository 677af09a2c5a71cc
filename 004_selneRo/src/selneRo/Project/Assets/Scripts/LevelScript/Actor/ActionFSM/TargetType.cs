namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM
{
    /// <summary>
    /// How a unit got its target.
    /// </summary>
    public enum TargetType
    {
        AUTO = 0,
        SELECT = 1,
    }
}
