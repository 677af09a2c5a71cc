namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// The kind of unit on either side of a hit (DamageInfo).
    /// </summary>
    public enum EActorType
    {
        ACTORTYPE_HERO = 0,
    }
}
