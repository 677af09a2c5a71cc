/// <summary>
/// Team ids of the control modes: the test mode has team 0, which no battle gives a player.
/// </summary>
public static class ActorControlMode
{
    public const int TEST = 0;
}
