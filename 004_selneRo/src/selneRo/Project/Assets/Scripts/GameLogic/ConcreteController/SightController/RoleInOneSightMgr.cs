using System;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.SightController
{
    /// <summary>
    /// Which units the player's team sees: its own units always, others while nothing hides them
    /// (their visible mask is 0), as the maps show them.
    /// </summary>
    public class RoleInOneSightMgr : TSingleton<RoleInOneSightMgr>, IDisposable
    {
        public static RoleInOneSightMgr Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>False for an unknown unit.</summary>
        public bool IsInSight(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (actor == null)
            {
                return false;
            }
            return actor.TeamID == LevelInfoManager.GetInstance().PlayerTeamID || actor.VisibleMask == 0;
        }

        public void Dispose()
        {
        }
    }
}
