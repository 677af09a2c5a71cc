// Stand-in for the game's servers, which are not in the repo: the gate lookup, the update root, the publish server and
// the game and combat servers, on this machine at the addresses of Assets/Resources/configs/ServerInfo.xml (and the
// channel SDK's device side, ChannelSdk, and the device's photo picker, DevicePhotos).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The servers the client talks to, each on threads of its own: the HTTP gate lookup ("Public") naming the publish
    /// server, the HTTP update root ("Update") serving the Update folder, the publish server (the "DGate" address: login,
    /// server list), and a game server and a combat server on free ports of 127.0.0.1 that the server list and the match
    /// answers name. Requests go to the handlers of the dispatch table; every handler runs under Sync.
    /// </summary>
    public class Server
    {
        public readonly object Sync = new object();
        public readonly Dispatcher Handlers = new Dispatcher();
        public World World { get; private set; }
        public string Host { get; private set; }
        public int PublishPort { get; private set; }
        public int GamePort { get; private set; }
        public int CombatPort { get; private set; }
        public string UpdateFolder { get; private set; }
        /// <summary>The client's Assets folder, whose tables (Resources/configs) the handlers may read.</summary>
        public string Assets { get; private set; }

        private readonly List<TcpListener> m_listeners = new List<TcpListener>();
        private readonly List<HttpListener> m_http = new List<HttpListener>();
        private readonly List<Session> m_sessions = new List<Session>();
        private readonly List<Timer> m_timers = new List<Timer>();
        private volatile bool m_running;

        /// <summary>
        /// Starts every server: addresses from the ServerInfo.xml under assetsPath (else under the first Assets folder
        /// above the current or the program's folder), the player state from Data/seed.json beside this assembly. The
        /// fixed ports may still be held by another run on this machine: the start is tried again for up to waitMs.
        /// </summary>
        public static Server Start(string assetsPath = null, int waitMs = 30000)
        {
            for (DateTime until = DateTime.Now.AddMilliseconds(waitMs); ; Thread.Sleep(200))
            {
                Server server = new Server();
                try
                {
                    server._Start(assetsPath ?? FindAssets());
                    return server;
                }
                catch (Exception ex) when (ex is SocketException || ex is HttpListenerException)
                {
                    server.Stop();
                    if (DateTime.Now > until)
                    {
                        throw;
                    }
                }
            }
        }

        private void _Start(string assets)
        {
            Assets = assets;
            string folder = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "GameServer");
            World = new World(JsonMapper.ToObject(File.ReadAllText(Path.Combine(folder, "Data", "seed.json"))));
            UpdateFolder = Path.Combine(folder, "Update");
            Handlers.RegisterAll(this);
            m_running = true;
            ChannelSdk.Attach();
            DevicePhotos.Attach();

            Dictionary<string, string[]> info = ReadServerInfo(Path.Combine(assets, "Resources", "configs", "ServerInfo.xml"));
            Uri gate = new Uri(info["Public"][0]);
            Uri update = new Uri(info["Update"][0].EndsWith("/") ? info["Update"][0] : info["Update"][0] + "/");
            Host = info["DGate"][0];
            PublishPort = _Listen(Host, int.Parse(info["DGate"][1]), ServerKind.Publish);
            GamePort = _Listen(Host, 0, ServerKind.Game);
            CombatPort = _Listen(Host, 0, ServerKind.Combat);
            Http http = new Http(this, gate.AbsolutePath, update.AbsolutePath);
            foreach (Uri root in new[] { gate, update })
            {
                string prefix = root.Scheme + "://" + root.Host + ":" + root.Port + "/";
                if (m_http.Exists(h => h.Prefixes.Contains(prefix)))
                {
                    continue;
                }
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add(prefix);
                listener.Start();
                m_http.Add(listener);
                _Thread("http " + prefix, () => http.Serve(listener));
            }
        }

        /// <summary>
        /// Closes every listener, connection and pending timer.
        /// </summary>
        public void Stop()
        {
            m_running = false;
            ChannelSdk.Detach();
            DevicePhotos.Detach();
            lock (m_timers)
            {
                foreach (Timer timer in m_timers) timer.Dispose();
                m_timers.Clear();
            }
            foreach (TcpListener listener in m_listeners) listener.Stop();
            foreach (HttpListener listener in m_http)
            {
                try { listener.Close(); } catch (Exception) { }
            }
            m_listeners.Clear();
            m_http.Clear();
            foreach (Session session in Sessions()) session.Close();
        }

        /// <summary>
        /// The open connections of one server (all servers when kind is null).
        /// </summary>
        public List<Session> Sessions(ServerKind? kind = null)
        {
            lock (m_sessions)
            {
                return m_sessions.FindAll(s => kind == null || s.Kind == kind);
            }
        }

        /// <summary>
        /// Sends a notice to every open connection of one server.
        /// </summary>
        public void SendAll(ServerKind kind, int msgId, JsonData body)
        {
            foreach (Session session in Sessions(kind)) session.Send(msgId, body);
        }

        /// <summary>
        /// Runs the action once after the delay, under Sync (an answer that comes when its cause occurs).
        /// </summary>
        public void After(int delayMs, Action action)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (m_timers) m_timers.Remove(timer);
                if (!m_running) return;
                lock (Sync) action();
            });
            lock (m_timers) m_timers.Add(timer);
            timer.Change(delayMs, Timeout.Infinite);
        }

        internal void Closed(Session session)
        {
            lock (m_sessions) m_sessions.Remove(session);
            lock (Sync) Handlers.Disconnected(session);
        }

        private int _Listen(string host, int port, ServerKind kind)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Start();
            m_listeners.Add(listener);
            _Thread(kind + " server", () =>
            {
                try
                {
                    while (m_running)
                    {
                        Session session = new Session(this, kind, listener.AcceptTcpClient());
                        lock (m_sessions) m_sessions.Add(session);
                        _Thread(kind + " session", session.Run);
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private static void _Thread(string name, ThreadStart run)
        {
            Thread thread = new Thread(run);
            thread.Name = name;
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// The RECORD entries of ServerInfo.xml: Name → {Ip, Port}.
        /// </summary>
        public static Dictionary<string, string[]> ReadServerInfo(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            Dictionary<string, string[]> info = new Dictionary<string, string[]>();
            foreach (XmlElement record in doc.GetElementsByTagName("RECORD"))
            {
                info[record.GetAttribute("Name")] = new[] { record.GetAttribute("Ip"), record.GetAttribute("Port") };
            }
            return info;
        }

        /// <summary>
        /// UNITY_DATA_PATH, else the first Assets folder above the current or the program's folder (as the engine
        /// stand-in finds it).
        /// </summary>
        public static string FindAssets()
        {
            string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
            if (!string.IsNullOrEmpty(path))
            {
                return path;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string assets = Path.Combine(dir.FullName, "Assets");
                    if (File.Exists(Path.Combine(assets, "Resources", "configs", "ServerInfo.xml")))
                    {
                        return assets;
                    }
                }
            }
            throw new DirectoryNotFoundException("no Assets folder with Resources/configs/ServerInfo.xml");
        }
    }
}
