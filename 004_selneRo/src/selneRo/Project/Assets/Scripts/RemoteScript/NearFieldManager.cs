/*
 * Forwards peer connect and disconnect notices, by peer string, to the NearFieldServer singleton.
 * It holds no state of its own, so Dispose has nothing to release.
 */
using cybeZo;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// Hands the device link's peer connections to the nearby room.
    /// </summary>
    public class NearFieldManager : TSingleton<NearFieldManager>, System.IDisposable
    {
        public static NearFieldManager Instance
        {
            get { return GetInstance(); }
        }

        public void on_PeerConnect(string peer)
        {
            TSingleton<NearFieldServer>.GetInstance().OnPeerConnect(peer);
        }

        public void on_PeerDisconnect(string peer)
        {
            TSingleton<NearFieldServer>.GetInstance().OnPeerDisconnect(peer);
        }

        public void Dispose()
        {
        }
    }
}
