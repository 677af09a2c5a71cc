namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// Which side a player stands on, seen from the local player: their own team, the other one,
    /// or watching.
    /// </summary>
    public enum TeamType
    {
        TeamType_Friended = 0,
        TT_Mine = TeamType_Friended,
        OURS = TeamType_Friended,
        Blue = TeamType_Friended,
        eFriend = TeamType_Friended,
        FriendTeam = TeamType_Friended,
        ATTACK = TeamType_Friended,
        Load_Belligerent = TeamType_Friended,
        TeamType_Enemiy = 1,
        ENEMY = TeamType_Enemiy,
        Red = TeamType_Enemiy,
        eEnemy = TeamType_Enemiy,
        OtherTeam = TeamType_Enemiy,
        EnemyTeam = TeamType_Enemiy,
        SECOND_TEAM = TeamType_Enemiy,
        Right = TeamType_Enemiy,
        DEFEND = TeamType_Enemiy,
        Load_Auditorium = 2,
    }
}
