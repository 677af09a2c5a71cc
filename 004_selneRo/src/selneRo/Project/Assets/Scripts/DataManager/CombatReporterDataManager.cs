using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Prices the battle rules set: buying a revive costs the base price plus the step for each
    /// revive already bought, from the global parameters.
    /// </summary>
    public class CombatReporterDataManager : TSingleton<CombatReporterDataManager>, System.IDisposable
    {
        private const string PARAM_RELIVE_BASE = "BATTLE_RELIVE_BASE_COST";
        private const string PARAM_RELIVE_STEP = "BATTLE_RELIVE_STEP_COST";

        public int Battle_Relive_Consume(int reliveTimes)
        {
            int cost = 0;
            int step = 0;
            LevelInfoManager info = TSingleton<LevelInfoManager>.GetInstance();
            info.GetGloableParam(PARAM_RELIVE_BASE, ref cost);
            info.GetGloableParam(PARAM_RELIVE_STEP, ref step);
            return cost + step * (reliveTimes < 0 ? 0 : reliveTimes);
        }

        public void Dispose()
        {
        }
    }
}
