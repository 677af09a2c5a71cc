using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.Config.Struct
{
    /// <summary>
    /// What publishing a corps in a league costs (server config).
    /// </summary>
    public class PublishLeagueCorpsCostConfigData
    {
        public int costCount;
        public UserData.USERDATETYPE costType;
    }
}
