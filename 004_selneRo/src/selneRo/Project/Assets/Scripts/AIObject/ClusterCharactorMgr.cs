using System;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.Project.Assets.Scripts.AIObject
{
    /// <summary>
    /// The clustered units of the battle (units sharing a ClusterID): a dead member is exposed to the
    /// player once, after which the fog no longer shows it again.
    /// </summary>
    public class ClusterCharactorMgr : TSingleton<ClusterCharactorMgr>, IDisposable
    {
        /// <summary>
        /// Marks the dead unit as exposed; unknown ids are skipped.
        /// </summary>
        public void SomeDeadExpose(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (actor != null)
            {
                actor.DeadExpose = true;
            }
        }

        public void Dispose()
        {
        }
    }
}
