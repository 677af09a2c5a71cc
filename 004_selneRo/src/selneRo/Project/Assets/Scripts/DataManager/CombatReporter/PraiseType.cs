namespace selneRo.Project.Assets.Scripts.DataManager.CombatReporter
{
    /// <summary>
    /// The praise a player earned in a battle's report (none, or the MVP).
    /// </summary>
    public enum PraiseType
    {
        PT_NULL = 0,
        PT_MVP = 1,
    }
}
