namespace selneRo.Project.Assets.Scripts.AIObject
{
    /// <summary>Whether a battle object (missile, ward, trap) still stands.</summary>
    public enum EAIObjectState
    {
        Normal = 0,
        Dead = 1,
    }
}
