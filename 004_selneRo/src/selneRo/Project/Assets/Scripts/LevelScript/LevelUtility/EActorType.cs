namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// What kind of actor dealt or took a hit.
    /// </summary>
    public enum EActorType
    {
        ACTORTYPE_HERO = 1,
    }
}
