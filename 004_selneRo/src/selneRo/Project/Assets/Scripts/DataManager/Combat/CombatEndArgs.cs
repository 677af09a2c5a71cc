using System;

namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// The end of a battle the client ran itself (PVE, tutorial): the winning team, why it ended
    /// and the kills.
    /// </summary>
    public class CombatEndArgs : EventArgs
    {
        public int WinTeam;
        public short Reason;
        public int KillNum;
    }
}
