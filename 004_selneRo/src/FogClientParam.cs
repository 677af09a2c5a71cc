using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

/// <summary>
/// What a fog-of-war client is set up with: the actor it follows (or, with no actor, the AI
/// object id), its sight radius, whether height is ignored and whether it is the player's own.
/// </summary>
public class FogClientParam
{
    public DynamicCharactor Actor;
    public int AIObjectId;
    public int Radius;
    public bool IgnoreHeight;
    public bool Player;
}
