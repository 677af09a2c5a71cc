namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// States of an actor's attack FSM: eAAS_COMMON is the common (normal) attack.
    /// </summary>
    public enum EAttackActState
    {
        eAAS_COMMON = 0,
    }
}
