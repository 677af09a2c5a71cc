using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.RoomSystem;

namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// One seat of the hero selection: who sits there and what that player has picked, how far
    /// the hero has loaded and whether the pick is confirmed.
    /// </summary>
    public class SeatInfo
    {
        public TeamType TeamID;
        public int SeatPosition;
        public int PlayerID;
        public RoomPlayer RoomPlayer = null;
        public TSimpleNotifier<int> SelectHeroID = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<bool> ConfirmState = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<float> Percent = new TSimpleNotifier<float>(0f);

        /// <summary>
        /// Told when another player takes the seat.
        /// </summary>
        public UnityAction OnSeatPlayerChanged = null;

        public void SetPlayer(int playerId, RoomPlayer player)
        {
            PlayerID = playerId;
            RoomPlayer = player;
            if (OnSeatPlayerChanged != null)
            {
                OnSeatPlayerChanged();
            }
        }
    }
}
