namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Action status of an actor, the number an action-change request carries and the actor's FSM
    /// reports as its state: 0 stands still.
    /// </summary>
    public enum ActorActionStatus
    {
        IDLE = 0,
    }
}
