using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Where the servers are and what the client knows about its version. The server entries come
    /// from configs/ServerInfo (RECORD Name, Ip, Port); the publish gates are added as the gate
    /// lookup answers, and the version fields are filled from the publish server's answer.
    /// </summary>
    public class ServerInfoManager : TSingleton<ServerInfoManager>, IDisposable
    {
        private Dictionary<string, ServerInfo> m_serverInfos = new Dictionary<string, ServerInfo>();
        private List<ServerInfo> m_publishGates = new List<ServerInfo>();
        private int m_curGate = 0;

        public bool IsChina = false;
        public int ClientVersion = 0;
        public UPDATE_TYPE UpdateType = UPDATE_TYPE.UPDATE_TYPE_NONE;
        public string UpdateUrl = string.Empty;
        public string NewUpdateUrl = string.Empty;
        public string NormalVersionUrl = string.Empty;
        public string AppStarUrl = string.Empty;
        public bool IsNewVersion = false;
        public int Five2FiveLimit = 0;
        /// <summary>The frame rate (SignalMono.Frame) below which the simple version is offered and from which the HD one is.</summary>
        public int FrameLimit = 0;
        public string PhpRetIp = string.Empty;
        public string PhpRetPort = string.Empty;
        /// <summary>
        /// Whether battle results are checked the short way; the hall turns it off on entering.
        /// </summary>
        public bool Simple = false;

        public static ServerInfoManager Instance
        {
            get { return TSingleton<ServerInfoManager>.GetInstance(); }
        }

        public ServerInfoManager()
        {
            _Init();
        }

        private void _Init()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/ServerInfo");
            if (memStream == null)
            {
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                {
                    ServerInfo info = new ServerInfo();
                    info.Name = reader["Name"] ?? string.Empty;
                    info.Ip = reader["Ip"] ?? string.Empty;
                    info.Port = Convert.ToInt32(reader["Port"]);
                    m_serverInfos[info.Name] = info;
                }
            }
            reader.Close();
        }

        public bool GetServerInfo(string name, out ServerInfo info)
        {
            return m_serverInfos.TryGetValue(name, out info);
        }

        /// <summary>
        /// A gate the publish server can be reached through; the same gate is not added twice.
        /// </summary>
        public void AddGate(string ip, int port)
        {
            for (int i = 0; i < m_publishGates.Count; ++i)
            {
                if (m_publishGates[i].Ip == ip && m_publishGates[i].Port == port)
                {
                    return;
                }
            }
            ServerInfo gate = new ServerInfo();
            gate.Name = "Gate" + m_publishGates.Count;
            gate.Ip = ip;
            gate.Port = port;
            m_publishGates.Add(gate);
        }

        /// <summary>
        /// The gate to connect to, or null while no gate is known.
        /// </summary>
        public ServerInfo GetPublisGate()
        {
            if (m_publishGates.Count == 0)
            {
                return null;
            }
            return m_publishGates[m_curGate % m_publishGates.Count];
        }

        /// <summary>
        /// Moves on to the next gate after the current one could not be reached.
        /// </summary>
        public void NextPublishGate()
        {
            ++m_curGate;
        }

        public void Dispose()
        {
            m_publishGates.Clear();
            m_curGate = 0;
        }
    }
}
