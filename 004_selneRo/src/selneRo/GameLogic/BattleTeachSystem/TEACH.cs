namespace selneRo.GameLogic.BattleTeachSystem
{
    /// <summary>
    /// Newcomer steps of the normal battle tutorial as the server counts them: a tutorial step n is
    /// reported as BEGIN + n, the base falls at BEGIN + TeachStep.DestroyBase, and END marks the
    /// tutorial done (the teach menu counts the normal tutorial complete from 400 on).
    /// </summary>
    public enum TEACH
    {
        BEGIN = 300,
        AttackBase = BEGIN + 11,
        END = 400,
    }
}
