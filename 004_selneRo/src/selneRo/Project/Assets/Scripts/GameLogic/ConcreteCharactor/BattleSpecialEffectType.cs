namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Special effects the server can grant a unit in battle.
    /// </summary>
    public enum BattleSpecialEffectType
    {
        BossSkillPanel = 1,
    }
}
