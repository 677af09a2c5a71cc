using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.Assets.Scripts.DataManager.CombatReporter
{
    /// <summary>
    /// The report of a finished battle as the server sends it: keyed values, rewards, the MVPs
    /// and each player's figures, and the praise players gave each other.
    /// </summary>
    public class CombatReporterData
    {
        public int FirstWinCoinCount;
        public int PromiseFirstWinCoinCount;
        public int NoPowerCoinCount;
        public int MVPCoinAward;
        public int HeroExp;
        public int coinTimes = 1;
        public int activityAwardTimes;
        public bool IsDouble;
        public bool IsIdle;
        public bool isCorpsTeam;
        /// <summary>
        /// Set when the report is opened from the league; LeagueResultPanel.OnCheck shows its popup once and clears it.
        /// </summary>
        public bool isShowInLeague;
        public int MVPCharID;
        public int LoseMVPCharID;
        public CampType winCamp = CampType.Sentinel;
        public Dictionary<int, int> DropRewardDataDic = new Dictionary<int, int>();
        public Dictionary<int, BattleEndData> DicBattleEndData = new Dictionary<int, BattleEndData>();

        private Dictionary<int, int> m_Values = new Dictionary<int, int>();

        public void SetValue(int key, int value)
        {
            m_Values[key] = value;
        }

        /// <summary>
        /// A key the report lacks reads 0.
        /// </summary>
        public int GetValue(int key)
        {
            int value;
            return m_Values.TryGetValue(key, out value) ? value : 0;
        }

        // The praise players gave each other in the report.
        private Dictionary<int, PraiseType> m_Praise = new Dictionary<int, PraiseType>();

        public void SetPlayerPraise(int charId, PraiseType praise)
        {
            m_Praise[charId] = praise;
        }

        public PraiseType GetPlayerPraise(int charId)
        {
            PraiseType praise;
            m_Praise.TryGetValue(charId, out praise);
            return praise;
        }
    }
}
