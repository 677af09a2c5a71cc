using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.AIObject
{
    /// <summary>
    /// Clusters of units that stand together on the map (a camp of monsters): once the player has
    /// seen every unit of a cluster dead, the cluster disappears from the map (CLUSTER_DISAPPEAR).
    /// </summary>
    public class ClusterCharactorMgr : TSingleton<ClusterCharactorMgr>, IDisposable
    {
        private List<DynamicCharactor> m_Members = new List<DynamicCharactor>();

        /// <summary>
        /// The player saw this dead unit; its cluster is gone when none of its units is alive or unseen.
        /// </summary>
        public void SomeDeadExpose(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (actor == null || actor.DeadExpose)
                return;
            actor.DeadExpose = true;
            if (actor.ClusterID <= 0)
                return;

            m_Members.Clear();
            int clusterID = actor.ClusterID;
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => a.ClusterID == clusterID, m_Members);
            for (int i = 0; i < m_Members.Count; ++i)
            {
                if (m_Members[i].Alive.Value || !m_Members[i].DeadExpose)
                    return;
            }

            ClusterArgs args = new ClusterArgs();
            args.cluid = clusterID;
            args.insid = instanceID;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.CLUSTER_DISAPPEAR, this, args);
        }

        public void Dispose()
        {
            m_Members.Clear();
        }
    }
}
