namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The league matches whose award list the award panel shows, by match id.
    /// </summary>
    public enum LeagueAwardBtn
    {
        Weekly = 1,
        Season = 2,
    }
}
