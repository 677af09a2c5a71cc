using System;
using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A unit's death: who died, who killed it, the killer's team and the units that assisted.
    /// </summary>
    public class DeadEventArgs : EventArgs
    {
        public int iDeadActorID;
        public int iAttackActorID;
        public int iAttackerTeam;
        public List<int> mAssistList = new List<int>();
    }
}
