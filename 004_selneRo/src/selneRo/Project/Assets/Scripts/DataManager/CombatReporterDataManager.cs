using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Prices the battle rules set: buying a revive costs the base price plus the step for each
    /// second left to wait (the revive display's count), from the global parameters; and the end of
    /// a battle told as one line.
    /// </summary>
    public class CombatReporterDataManager : TSingleton<CombatReporterDataManager>, System.IDisposable
    {
        private const string PARAM_RELIVE_BASE = "BATTLE_RELIVE_BASE_COST";
        private const string PARAM_RELIVE_STEP = "BATTLE_RELIVE_STEP_COST";
        // The battle result tips' strings: 3010 for result 1, 3011 for 2, 3012 for 3.
        private const int RESULT_STRING_BASE = 3009;

        public int Battle_Relive_Consume(int reliveTimes)
        {
            int cost = 0;
            int step = 0;
            LevelInfoManager info = TSingleton<LevelInfoManager>.GetInstance();
            info.GetGloableParam(PARAM_RELIVE_BASE, ref cost);
            info.GetGloableParam(PARAM_RELIVE_STEP, ref step);
            return cost + step * (reliveTimes < 0 ? 0 : reliveTimes);
        }

        /// <summary>
        /// The result's text (1 won, 2 lost), then the server's reason code and the kills.
        /// </summary>
        public string Battle_End_Information(int result, int reason, int killNum)
        {
            string resultText = UIStringHelper.GetUIStringInfo(RESULT_STRING_BASE + result);
            return string.Format("{0} ({1}) {2}", resultText, reason, killNum);
        }

        public void Dispose()
        {
        }
    }
}
