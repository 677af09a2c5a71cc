namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// The way the attack button was swiped: up picks enemy heroes, down the other enemies.
    /// </summary>
    public enum DragDirection
    {
        DD_UP,
        DD_DOWN,
    }
}
