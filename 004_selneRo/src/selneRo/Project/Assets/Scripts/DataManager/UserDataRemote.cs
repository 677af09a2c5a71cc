using LitJson;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// What UserData sends to and hears from the game server (kept apart from UserData.cs because
    /// it needs the connections).
    /// </summary>
    public partial class UserData
    {
        partial void _OnCreate()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_AGREE_RELIEF, _OnAgreeRelief);
        }

        partial void _OnDispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_AGREE_RELIEF, _OnAgreeRelief);
        }

        /// <summary>
        /// Sends the disclaimers the player has agreed to (bits); the server's answer stores them.
        /// </summary>
        public void SendAgreeRelief(int sign)
        {
            JsonData req = new JsonData();
            req["sign"] = sign;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_AGREE_RELIEF, req);
        }

        private void _OnAgreeRelief(JsonData data)
        {
            RelierSign = (int)data["sign"];
        }
    }
}
