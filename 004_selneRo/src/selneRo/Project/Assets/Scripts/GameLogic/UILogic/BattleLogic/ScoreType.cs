namespace selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic
{
    /// <summary>
    /// The battle counts a hero's score listener reports. The screens spell each count several
    /// ways; each spelling names the same count.
    /// </summary>
    public enum ScoreType
    {
        KILL = 1,
        DEATH = 2,
        ASSIST = 3,
        KILL_SOLDIER = 4,

        Kill = KILL,
        KILL_HUMAN = KILL,
        HeroKillNum = KILL,
        KillHeroNum = KILL,
        Score_KillHero = KILL,
        eScoreTypeMainHeroKillCount = KILL,
        DIE = DEATH,
        DeadNum = DEATH,
        Score_Dead = DEATH,
        AsstNum = ASSIST,
        HELP_KILL = ASSIST,
        KillSoldierNum = KILL_SOLDIER,
        SOLDIERKILL = KILL_SOLDIER,
        Score_KillSoldier = KILL_SOLDIER,
    }
}
