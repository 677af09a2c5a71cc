namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// The combat modes as the server names them; CombatDataRemoteManager reads the player count
    /// and queue kind from the name.
    /// </summary>
    public enum RemoteCombatMode
    {
        Match1v1 = 1,
        Match2v2 = 2,
        Match3v3 = 3,
        Match5v5 = 4,
        Match1v1_24h = 5,
        Match2v2_24h = 6,
        Match3v3_24h = 7,
        Match5v5_24h = 8,
        LeagueMatch = 9,
        LeagueMatchForFriend = 10,
        CampBattle = 11,
        Gold = 12,
        AdvanceSet = 13,
        CareerByedge = 14,
        PvpLeTiao = 15,
    }
}
