namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// The kinds of play a mode button opens, by the map mode (CombatMapMode) each is played on:
    /// normal PVE, 1v1, 2v2, 3v3 and the 5v5 ladder.
    /// </summary>
    public enum GAMEPLAY_TYPE
    {
        GAMEPLAY_PVE_NORAML = CombatMapMode.PVEMATCH,
        GAMEPLAY_PVP_SINGLE = CombatMapMode.PVPMATCH1,
        GAMEPLAY_PVP_AUTH2 = CombatMapMode.PVPMATCH2,
        GAMEPLAY_PVP_ZONE = CombatMapMode.PVPMATCH3,
        GAMEPLAY_PVP_TOURNEY = CombatMapMode.PVPMATCH4,
    }
}
