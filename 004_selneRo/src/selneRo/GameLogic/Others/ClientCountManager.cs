using System;
using LitJson;
using cybeZo;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// Counts how often the player opens the screens the game server keeps figures on: each opening
    /// is reported to the game server, which keeps the count. Nothing comes back.
    /// </summary>
    public class ClientCountManager : TSingleton<ClientCountManager>, IDisposable
    {
        public const int MSG_UI_COUNT = 9501;

        public enum UIType
        {
            ChargePanel = 1,
        }

        /// <summary>Reports one opening of the screen.</summary>
        public void RequestUICount(UIType type)
        {
            JsonData body = HallRequest.NewBody();
            body["ui"] = (int)type;
            HallRequest.Send(MSG_UI_COUNT, body);
        }

        public void Dispose()
        {
            // Holds nothing between calls.
        }
    }
}
