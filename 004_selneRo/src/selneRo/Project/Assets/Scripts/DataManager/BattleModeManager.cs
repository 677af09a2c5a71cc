/*
 * Tracks, for each ladder mode, whether the player is in graded games or a promotion series, and
 * records the series' results. SetLadderType compares the total games played with the mode's grade
 * count. The Update…PromotionResult methods append a result only while a series is on. The
 * UpdateActivate…PromotionState methods end a full series by clearing its results and going back
 * to graded games, so a result has to be recorded before the state is checked. Every limit is read
 * fresh from LevelInfoManager's global parameters on each use, and 3v3 and 5v5 share the series
 * length.
 */
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The ranked ladder of 3v3 and 5v5: how many graded games lead to a promotion series, the
    /// series' results so far and the entry limits, all from the global parameters.
    /// </summary>
    public class BattleModeManager : TSingleton<BattleModeManager>, System.IDisposable
    {
        private const string PARAM_GRADE_NUM = "LADDER_MAX_GRADE_NUM";
        private const string PARAM_GRADE_NUM_5V5 = "LADDER_5V5_MAX_GRADE_NUM";
        private const string PARAM_PROMOTION_NUM = "LADDER_PROMOTION_NUM";
        private const string PARAM_MIN_HERO = "LADDER_MIN_HERO_COUNT";
        private const string PARAM_MIN_HONOR = "LADDER_MIN_HONOR";

        public LadderType ladderType = LadderType.LADDER_GRADE;
        public LadderType ladderType5v5 = LadderType.LADDER_GRADE;
        /// <summary>
        /// Results of the current series in game order. The array is replaced rather than changed
        /// in place, and it is empty outside a series.
        /// </summary>
        public int[] ladderPromotionResult = new int[0];
        public int[] ladder5v5PromotionResult = new int[0];

        public static BattleModeManager Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Tries the versioned name first, then the plain one; for example, version 3 reads
        /// LADDER_MAX_GRADE_NUM_3 before LADDER_MAX_GRADE_NUM. Returns 0 when neither exists. The
        /// version-0 properties look for a name ending in _0 first.
        /// </summary>
        private static int _Param(string key, int version)
        {
            int value = 0;
            LevelInfoManager info = TSingleton<LevelInfoManager>.GetInstance();
            if (info.GetGloableParam(key + "_" + version, ref value) || info.GetGloableParam(key, ref value))
                return value;
            return 0;
        }

        public int maxLadderPromotionNum
        {
            get { return _Param(PARAM_PROMOTION_NUM, 0); }
        }

        public int ladderMinHeroCount
        {
            get { return _Param(PARAM_MIN_HERO, 0); }
        }

        public int ladderMinHonor
        {
            get { return _Param(PARAM_MIN_HONOR, 0); }
        }

        public int GetMaxLadderGradeNum(int serverVersion)
        {
            return _Param(PARAM_GRADE_NUM, serverVersion);
        }

        public int Get5v5MaxLadderGradeNum(int serverVersion)
        {
            return _Param(PARAM_GRADE_NUM_5V5, serverVersion);
        }

        /// <summary>
        /// After the full count of graded games the next games are the promotion series.
        /// </summary>
        public void SetLadderType(int totalCount, int serverVersion, CombatMapMode mapMode)
        {
            // Only the five-player ranked map mode updates the 5v5 state; every other mode updates
            // the 3v3 fields.
            bool five = mapMode == CombatMapMode.MAP_MODE_TIANTI_FIVE;
            int max = five ? Get5v5MaxLadderGradeNum(serverVersion) : GetMaxLadderGradeNum(serverVersion);
            // With a grade count of 10, 9 games give LADDER_GRADE and 10 or more give PROMOTION. A
            // count of 0, or an absent parameter, keeps graded games.
            LadderType type = (max > 0 && totalCount >= max) ? LadderType.PROMOTION : LadderType.LADDER_GRADE;
            if (five)
                ladderType5v5 = type;
            else
                ladderType = type;
        }

        private int[] _Add(LadderType type, int[] results, int result)
        {
            // A result is dropped outside a series or once the series is full, and with a length
            // of 0 nothing is ever recorded. For example, with length 3, [1,0] becomes [1,0,r],
            // and any further results are ignored.
            if (type != LadderType.PROMOTION || results.Length >= maxLadderPromotionNum)
                return results;
            // A new array is built, so arrays handed out earlier keep their contents.
            List<int> list = new List<int>(results);
            list.Add(result);
            return list.ToArray();
        }

        /// <summary>
        /// Adds a game of the promotion series: 1 a win, anything else a loss.
        /// </summary>
        public void UpdateLadderPromotionResult(int result)
        {
            ladderPromotionResult = _Add(ladderType, ladderPromotionResult, result);
        }

        public void Update5v5LadderPromotionResult(int result)
        {
            ladder5v5PromotionResult = _Add(ladderType5v5, ladder5v5PromotionResult, result);
        }

        private bool _Finished(int[] results)
        {
            int max = maxLadderPromotionNum;
            // With a length of 0, no series ever finishes.
            return max > 0 && results.Length >= max;
        }

        /// <summary>
        /// A finished series is over: the ladder goes back to graded games.
        /// </summary>
        public void UpdateActivatePromotionState()
        {
            if (_Finished(ladderPromotionResult))
            {
                ladderPromotionResult = new int[0];
                ladderType = LadderType.LADDER_GRADE;
            }
        }

        public void UpdateActivate5v5PromotionState()
        {
            if (_Finished(ladder5v5PromotionResult))
            {
                ladder5v5PromotionResult = new int[0];
                ladderType5v5 = LadderType.LADDER_GRADE;
            }
        }

        public void Dispose()
        {
            // Puts both modes back to the starting state: graded games with no series results.
            ladderPromotionResult = new int[0];
            ladder5v5PromotionResult = new int[0];
            ladderType = LadderType.LADDER_GRADE;
            ladderType5v5 = LadderType.LADDER_GRADE;
        }
    }
}
