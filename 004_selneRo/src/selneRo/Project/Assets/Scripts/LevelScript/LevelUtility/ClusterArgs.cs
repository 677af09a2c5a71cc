using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A unit cluster was added, appeared or disappeared: the cluster's id and the unit that stands for it.
    /// </summary>
    public class ClusterArgs : EventArgs
    {
        public int cluid;
        public int insid;
    }
}
