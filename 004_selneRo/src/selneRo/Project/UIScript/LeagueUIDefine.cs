/*
 * Numbers the league panel's states: None is 0 and the four sub-panels are 1 to 4.
 */
namespace selneRo.Project.UIScript
{
    public class LeagueUIDefine
    {
        public enum LeaguePanelType
        {
            None = 0,
            Games = 1,
            Gem = 2,
            Talent = 3,
            SelectPlayers = 4,
        }
    }
}
