using System;
using LitJson;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Others
{
    /// <summary>Joins HallRequest to the game server connection (RemoteManager).</summary>
    public static partial class HallRequest
    {
        static partial void _ConnectRemote(ref Action<int, JsonData> sender)
        {
            sender = (msgId, body) => RemoteManager.GetInstance().SendMessage(msgId, body);
        }

        static partial void _ListenRemote(int msgId)
        {
            RemoteManager.GetInstance().RegisterHandler(msgId, body => Dispatch(msgId, body));
        }
    }
}
