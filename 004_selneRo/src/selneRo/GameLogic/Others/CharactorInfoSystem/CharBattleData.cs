/*
 * Plain record of one past battle; CharInfoSystem.OnCharBattleData builds one per entry of the
 * server's history list and then sorts them newest first by CombatCreateTime.
 */
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>One battle of my history.</summary>
    public class CharBattleData
    {
        public long CombatId;
        public int BattleSurverId;
        public long CombatCreateTime;
        public int GameMode;
        /// <summary>1 won, 0 lost.</summary>
        public int BattleResult;
        public int UseHeroId;
        public int KillHeroCount;
        public int HeroDeadCount;
        public int AssistCount;
        public int KillSoliderCount;
        public int KillMonsterCount;
        public int DestroyTowerCount;
        public int Money;
        public int OutPutHurt;
        public int BearHurt;
        /// <summary>
        /// Replaced by the list converted from "equips" each time an answer is read.
        /// </summary>
        public List<int> Equments = new List<int>();
    }
}
