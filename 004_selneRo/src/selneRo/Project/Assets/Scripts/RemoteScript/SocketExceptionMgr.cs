using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// What to do after the connections were dropped on purpose: with IsAutoConnectPublishServer set,
    /// RemoteManager.Dispose connects the publish server again once (the login starts over).
    /// </summary>
    public class SocketExceptionMgr : TSingleton<SocketExceptionMgr>, IDisposable
    {
        public bool IsAutoConnectPublishServer = false;

        /// <summary>
        /// Called when every connection was closed; reconnects the publish server if asked to.
        /// </summary>
        public void OnSocketsDisposed()
        {
            if (!IsAutoConnectPublishServer)
            {
                return;
            }

            IsAutoConnectPublishServer = false;
            TSingleton<RemoteManager>.GetInstance().ConnectPublishServer();
        }

        public void Dispose()
        {
            IsAutoConnectPublishServer = false;
        }
    }
}
