using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A member of a unit cluster shown or hidden on the map: the cluster's id and the unit's
    /// instance.
    /// </summary>
    public class ClusterArgs : EventArgs
    {
        public int cluid;
        public int insid;
    }
}
