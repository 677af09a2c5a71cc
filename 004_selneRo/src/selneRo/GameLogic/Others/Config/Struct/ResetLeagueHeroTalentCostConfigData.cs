using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.Config.Struct
{
    /// <summary>
    /// What resetting a league hero's talents costs (server config 13).
    /// </summary>
    public class ResetLeagueHeroTalentCostConfigData
    {
        public int costNum;
        public UserData.USERDATETYPE costType;
    }
}
