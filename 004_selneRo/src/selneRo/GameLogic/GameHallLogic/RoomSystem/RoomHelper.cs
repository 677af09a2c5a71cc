/*
 * Static helpers over the room mode and the current room's host, with no state of their own.
 */
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;

namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>Room rules the room panels share.</summary>
    public class RoomHelper
    {
        /// <summary>Seats of both teams for a room mode.</summary>
        public static int GetRoomMaxPlayerNum(int roomMode)
        {
            // Example: PN_2v2 gives 2 seats per team, times TEAM_COUNT 2, so 4 players.
            return GetTeamSeatNum(roomMode) * RoomSystem.TEAM_COUNT;
        }

        /// <summary>Seats of one team for a room mode.</summary>
        public static int GetTeamSeatNum(int roomMode)
        {
            switch ((CombatPlayerNumberMode)roomMode)
            {
                case CombatPlayerNumberMode.PN_1v1:
                    return 1;
                case CombatPlayerNumberMode.PN_2v2:
                    return 2;
                case CombatPlayerNumberMode.PN_3v3:
                case CombatPlayerNumberMode.PN_TIANTI:
                    return 3;
                // Any mode not listed above gets 5 seats per team.
                default:
                    return 5;
            }
        }

        public static bool PlayerIsRoomHost(int charID)
        {
            RoomInfo info = TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo;
            return info != null && info.HostID == charID;
        }

        public static bool NativePlayerIsRoomHost()
        {
            return PlayerIsRoomHost(TSingleton<UserData>.GetInstance().charId);
        }
    }
}
