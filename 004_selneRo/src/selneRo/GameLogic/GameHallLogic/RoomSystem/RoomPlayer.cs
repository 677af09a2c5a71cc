/*
 * Holds one seated player, filled from room info; the seat code moves the same instance between
 * seats, so ReadyState listeners stay attached when a player changes seat.
 */
using cybeZo;

namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>A player sitting in the room.</summary>
    public class RoomPlayer
    {
        public int CharID;
        public int ServerID;
        public string CharName = string.Empty;
        public int CharHead;
        public int HeadFrame;
        public int CountryID;
        public int corpsIconID;
        public int corpsServerID;
        public TSimpleNotifier<bool> ReadyState = new TSimpleNotifier<bool>();
    }
}
