namespace selneRo.DataManager.League
{
    /// <summary>The fixed data of a league match: its logo.</summary>
    public class LeagueMatchData
    {
        public int matchID;
        public string logo = string.Empty;
    }
}
