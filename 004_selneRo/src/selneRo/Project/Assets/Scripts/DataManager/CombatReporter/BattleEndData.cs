namespace selneRo.Project.Assets.Scripts.DataManager.CombatReporter
{
    /// <summary>
    /// One player's figures at the end of a battle.
    /// </summary>
    public class BattleEndData
    {
        public int killHeroNum;
        public int deadNum;
        public int assistNum;
        public int killSoldierNum;
        public int battleMoney;
    }
}
