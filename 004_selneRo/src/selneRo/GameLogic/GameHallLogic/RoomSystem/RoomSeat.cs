using UnityEngine.Events;

namespace selneRo.GameLogic.GameHallLogic.RoomSystem
{
    /// <summary>A seat of a team; tells its listeners when the player on it changes.</summary>
    public class RoomSeat
    {
        public int TeamID;
        public int SeatPosition;
        public event UnityAction OnSeatPlayerChanged;

        private RoomPlayer m_player;

        public RoomSeat(int teamID, int seatPosition)
        {
            TeamID = teamID;
            SeatPosition = seatPosition;
        }

        /// <summary>The player on the seat, null when empty.</summary>
        public RoomPlayer RoomPlayer
        {
            get { return m_player; }
            set
            {
                if (m_player == value)
                    return;
                m_player = value;
                if (OnSeatPlayerChanged != null)
                    OnSeatPlayerChanged();
            }
        }
    }
}
