using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy
{
    /// <summary>
    /// The rules of a player-against-the-level battle, on the level's game controller while it
    /// runs; GetInstance is null outside such a battle.
    /// </summary>
    public class GameStrategyPVE : MonoBehaviour
    {
        private static GameStrategyPVE m_Instance = null;

        public static GameStrategyPVE GetInstance()
        {
            return m_Instance;
        }

        void Awake()
        {
            m_Instance = this;
        }

        /// <summary>
        /// The battle's units act each frame and move each fixed step while the level runs.
        /// </summary>
        void Update()
        {
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().Update(Time.time, Time.deltaTime);
        }

        void FixedUpdate()
        {
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FixUpdate(Time.time, Time.deltaTime);
        }

        void OnDestroy()
        {
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }

        /// <summary>
        /// The player gives the battle up. The combat server is asked to end it; without a combat
        /// connection (offline) the battle ends here, lost by quitting.
        /// </summary>
        public void RequestQuitCombat()
        {
            if (CombatStrategy.Send(CombatStrategy.CombatMsg.QuitCombat, CombatStrategy.Body(null)))
            {
                return;
            }
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            CombatReporterData report = new CombatReporterData();
            report.SetValue((int)CombatReportKeyDefine.CR_IS_QUIT, (int)BattleEndReason.QuitBattle);
            level.CurrentCombatReporterData = report;
            level.WinTeam.Value = level.EnmyTeamID;
            level.m_BattleStarted.Value = false;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.BATTLE_END, this, null);
        }
    }
}
