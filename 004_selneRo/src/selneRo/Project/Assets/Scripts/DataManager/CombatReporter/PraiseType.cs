namespace selneRo.Project.Assets.Scripts.DataManager.CombatReporter
{
    /// <summary>The praise a player earned in a battle (shown on the battle end panel).</summary>
    public enum PraiseType
    {
        PT_NULL = 0,
        PT_MVP = 1,
    }
}
