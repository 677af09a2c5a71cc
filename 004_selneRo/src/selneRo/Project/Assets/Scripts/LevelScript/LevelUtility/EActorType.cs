namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// What kind of actor dealt or took a hit.
    /// </summary>
    public enum EActorType
    {
        ACTORTYPE_NONE = 0,
        ACTORTYPE_HERO = 1,
    }
}
