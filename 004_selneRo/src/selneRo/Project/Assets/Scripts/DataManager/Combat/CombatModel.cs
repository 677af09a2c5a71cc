namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// How a battle is run: against players, against the AI, the tutorial, watching, replay.
    /// </summary>
    public enum CombatModel
    {
        PVP = 0,
        PvP = PVP,
        CM_PVP = PVP,
        CombatModel_PVP = PVP,
        Normal = PVP,
        PVE = 1,
        PvE = PVE,
        CombatModel_PVE = PVE,
        CM_MULIT_BATTLE = 2,
        MultipleChallenge = CM_MULIT_BATTLE,
        MP = CM_MULIT_BATTLE,
        Double = 3,
        OnlyMian = 4,
        SEVERAL_BID = 5,
        FreeForAll = 6,
        COMBAT_GRASPWAR = 7,
        CM_LADDER = 8,
        EM_TEACH_MODEL = 9,
        LOCAL_MODEL = 10,
        SVR = 11,
        SpectatorMode = 12,
        Single = 13,
    }
}
