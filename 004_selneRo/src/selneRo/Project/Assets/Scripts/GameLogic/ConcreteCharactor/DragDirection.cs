namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Which way the attack button was dragged to pick a target.
    /// </summary>
    public enum DragDirection
    {
        DD_UP = 1,
        DD_DOWN = 2,
    }
}
