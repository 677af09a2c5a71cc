using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A unit changing its model in a PVP battle: the new model's instance, the unit it belongs to
    /// (its master) and the role it turns into.
    /// </summary>
    public class PvpChangeModelArgs : EventArgs
    {
        public int intanceid;
        public int masterid;
        public int roleid;
    }
}
