using selneRo.Project.Assets.Scripts.DataManager.Combat;

namespace selneRo.Project.Assets.Scripts.DataManager.Friend
{
    /// <summary>The group match a leader invites to: who, and which map and team mode (a value: the corps room's member
    /// list fills a default one).</summary>
    public struct GroupModeInfo
    {
        public int CharID;
        public int ServerID;
        public CombatMapMode MapMode;
        public CombatTeamMode TeamMode;
    }
}
