/*
 * Owns up to three socket connections, each made by _Connect and reused on reconnects, and drives
 * them from Update, which must run every frame. Update compares each socket's state with the last
 * one seen, turns changes into UI events and reconnect flags, and hands received packets, parsed
 * as JSON, to the handlers registered for their id. A failed game-server send is remembered so
 * ReSendMessage can retry it. Time and heartbeat requests record their send time so the answer
 * sets ServerDelay, and while the receive check is on, a silent game server counts as
 * disconnected.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript.DataMgr;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// The client's three server connections: the publish server (server list), the game server
    /// and the combat server. Messages go out as the request object's fields in JSON; answers are
    /// handed, on the main thread, to the handlers registered for their message id. While OffLine
    /// is set nothing connects or sends.
    /// </summary>
    public class RemoteManager : TSingleton<RemoteManager>, IDisposable
    {
        /// <summary>
        /// Message ids the connections themselves send and read.
        /// </summary>
        public enum MessageId
        {
            REQ_SERVER_LIST = 1001,
            RSP_SERVER_LIST = 1002,
            REQ_SERVER_TIME = 1003,
            RSP_SERVER_TIME = 1004,
            REQ_USER_DATA = 1005,
            RSP_USER_DATA = 1006,
            REQ_AGREE_RELIEF = 1007,
            RSP_AGREE_RELIEF = 1008,
            REQ_BUY_STORE_ITEM = 1101,
            RSP_BUY_STORE_ITEM = 1102,
            REQ_OPEN_BOX = 1103,
            REQ_USER_SETTING = 1009,
            REQ_LOGIN = 1011,
            RSP_LOGIN = 1012,
            REQ_LOGIN_GAME = 1013,
            RSP_LOGIN_GAME = 1014,
            REQ_SET_COUNTRY = 1015,
            RSP_SET_COUNTRY = 1016,
            REQ_SET_CHAR_HEAD = 1017,
            RSP_SET_CHAR_HEAD = 1018,
            RSP_ITEM_OWN_LIST = 1110,
            RSP_ADD_ITEM = 1111,
            RSP_NEW_TALENT = 1112,
            RSP_SELECT_HERO_BEGIN = 1301,
            RSP_SEAT_UPDATE = 1302,
            REQ_SELECT_HERO = 1303,
            REQ_CONFIRM_HERO = 1304,
            REQ_GIVEUP_HERO = 1305,
            REQ_SET_HERO_SKIN = 1306,
            REQ_PREPARE_EQUIP_LIST = 1401,
            RSP_PREPARE_EQUIP_LIST = 1402,
            REQ_SET_PREPARE_EQUIP = 1403,
            RSP_SET_PREPARE_EQUIP = 1404,
            REQ_PREPARE_RANK_LIST = 1405,
            RSP_PREPARE_RANK_LIST = 1406,
            REQ_CONFIG = 1501,
            RSP_CONFIG = 1502,
            REQ_FIGHT_KING_LIST = 1601,
            RSP_FIGHT_KING_LIST = 1602,
            REQ_COMBAT_MATCH = 1801,
            RSP_COMBAT_MATCH = 1802,
            REQ_CANCEL_MATCH = 1803,
            RSP_CANCEL_MATCH = 1804,
            RSP_MATCH_WAIT = 1805,
            REQ_EXIT_GROUP_MATCH = 1806,
            RSP_EXIT_GROUP_MATCH = 1807,
            REQ_AFREECA_INFO = 1201,
            RSP_AFREECA_INFO = 1202,
            RSP_AFREECA_GIVE_CHOCOLATE = 1204,
            REQ_COMBAT_TIME = 2001,
            RSP_COMBAT_TIME = 2002,
            REQ_COMBAT_HEART = 2003,
            RSP_COMBAT_HEART = 2004,
            REQ_LOGIN_COMBAT = 2011,
            REQ_COMBAT_ACTION = 3014,
            NOTIFY_COMBAT_ACTION = 3118,
        }

        /// <summary>
        /// This timeout is handed to every Connect call. A connect that does not succeed shows up
        /// later as a ConnectFailed state, which _Pump reports.
        /// </summary>
        private const int CONNECT_TIMEOUT_MS = 5000;

        public SocketManager publishSocket = null;
        public SocketManager gameSocket = null;
        public SocketManager combatSocket = null;

        /// <summary>
        /// The connect methods, both SendMessage overloads and ReSendMessage check this flag.
        /// Update still pumps sockets that already exist.
        /// </summary>
        public bool OffLine = false;
        /// <summary>
        /// This value is in seconds. Update treats more than three times this value without a
        /// game-server message as a lost connection, so 5 gives 15 seconds.
        /// </summary>
        public float HEARTNEEDTIME = 5.0f;
        /// <summary>
        /// FPS is sent as the fps field of every combat heartbeat.
        /// </summary>
        public int FPS = 0;
        /// <summary>
        /// ServerDelay is set by all three answer handlers, from the time between a request going
        /// out and its answer arriving.
        /// </summary>
        public TSimpleNotifier<int> ServerDelay = new TSimpleNotifier<int>(0);

        /// <summary>
        /// BWaitHeart and BWaitCHeart are set when a game or combat heartbeat goes out and cleared
        /// by its answer. Dispose clears both, and DisposeCombatServer clears the combat one.
        /// </summary>
        public bool BWaitHeart = false;
        public bool BWaitCHeart = false;
        /// <summary>
        /// BNeedReconnect is set when the game connection fails or drops and cleared when it
        /// connects. BReConnected and BReConnectCombat are set by ReConnectServer and
        /// ReConnectCombatServer and never cleared in this class.
        /// </summary>
        public bool BNeedReconnect = false;
        public bool BReConnected = false;
        public bool BReConnectCombat = false;
        /// <summary>
        /// This flag is set when a combat reconnect is asked for before the game server is
        /// connected, and cleared when ReConnectCombatServer gets through.
        /// </summary>
        public bool WaitReconnectCombat = false;

        /// <summary>
        /// Each message id has one multicast delegate, so several handlers can listen to the same
        /// id.
        /// </summary>
        private Dictionary<int, Action<JsonData>> m_handlers = new Dictionary<int, Action<JsonData>>();
        /// <summary>
        /// This table holds the state each socket had when _Pump last looked. _Connect seeds it
        /// with Connecting, so the first poll reports only a different state. A socket with no
        /// entry reads as the enum's default value.
        /// </summary>
        private Dictionary<SocketManager, SocketManager.State> m_lastStates = new Dictionary<SocketManager, SocketManager.State>();
        /// <summary>
        /// This is the last game-server message whose send failed, and a null body means nothing is
        /// pending. A later failed send replaces it, so only one message is ever kept.
        /// </summary>
        private int m_lastGameMsgId = 0;
        private string m_lastGameMsgBody = null;
        /// <summary>
        /// setReceiveTime turns this check on or off. It also goes off when the check fires and on
        /// Dispose.
        /// </summary>
        private bool m_checkReceiveTime = false;
        /// <summary>
        /// Every game-server packet moves this time forward, and so do a successful game connect
        /// and setReceiveTime.
        /// </summary>
        private DateTime m_lastReceiveTime = DateTime.Now;
        /// <summary>
        /// These are the send times of the game and combat time or heartbeat requests, read by the
        /// answer handlers to work out ServerDelay.
        /// </summary>
        private DateTime m_heartSendTime = DateTime.Now;
        private DateTime m_combatHeartSendTime = DateTime.Now;

        public static RemoteManager Instance
        {
            get { return TSingleton<RemoteManager>.GetInstance(); }
        }

        public RemoteManager()
        {
            // The connection's own time and heartbeat answers are wired up here. Every other id
            // gets its handlers from outside through RegisterHandler.
            RegisterHandler((int)MessageId.RSP_SERVER_TIME, _OnServerTime);
            RegisterHandler((int)MessageId.RSP_COMBAT_TIME, _OnCombatServerTime);
            RegisterHandler((int)MessageId.RSP_COMBAT_HEART, _OnCombatHeart);
        }

        public void RegisterHandler(int msgId, Action<JsonData> handler)
        {
            Action<JsonData> handlers;
            // A missing id leaves handlers null, and null plus the handler is just the handler, so
            // the first registration needs no special case. Registering the same handler twice
            // makes it run twice per message.
            m_handlers.TryGetValue(msgId, out handlers);
            m_handlers[msgId] = handlers + handler;
        }

        /// <summary>
        /// A message as if the server sent it (a record played back): its handlers hear it.
        /// </summary>
        public void Receive(int msgId, JsonData body)
        {
            Action<JsonData> handlers;
            // Unlike _Pump, the body is passed on as given without parsing, and an id with no
            // handler is ignored without a warning. Removing the last handler leaves a null entry,
            // which is why handlers is checked for null.
            if (m_handlers.TryGetValue(msgId, out handlers) && handlers != null)
            {
                handlers(body);
            }
        }

        public void UnregisterHandler(int msgId, Action<JsonData> handler)
        {
            Action<JsonData> handlers;
            if (m_handlers.TryGetValue(msgId, out handlers))
            {
                // Delegate subtraction removes the last matching instance. When none remain, the
                // entry holds null instead of being removed.
                m_handlers[msgId] = handlers - handler;
            }
        }

        #region Connect
        /// <summary>
        /// Connects to the publish gate; once connected (ConnectSuccess) the account logs in there
        /// and the server list is asked for.
        /// </summary>
        public void ConnectPublishServer()
        {
            if (OffLine)
            {
                return;
            }

            // When no publish gate is known, the gate named DGate is added and asked for again. If
            // DGate is missing too, the server-list result is marked failed and nothing connects.
            ServerInfo gate = TSingleton<ServerInfoManager>.GetInstance().GetPublisGate();
            if (gate == null)
            {
                ServerInfo dgate;
                if (!TSingleton<ServerInfoManager>.GetInstance().GetServerInfo("DGate", out dgate))
                {
                    TSingleton<UserData>.GetInstance().LoginData.ServerListRet = LoginProcessResult.LPR_FAILED;
                    return;
                }
                TSingleton<ServerInfoManager>.GetInstance().AddGate(dgate.Ip, dgate.Port);
                gate = TSingleton<ServerInfoManager>.GetInstance().GetPublisGate();
            }

            // The result is marked in process before connecting. _OnStateChanged marks it failed
            // if the connect fails, and on success raises ConnectSuccess.
            TSingleton<UserData>.GetInstance().LoginData.ServerListRet = LoginProcessResult.LPR_INPROCESS;
            publishSocket = _Connect(publishSocket, SocketManagerType.SOCKET_PUBLISH, gate.Ip, gate.Port);
        }

        /// <summary>
        /// Connects to the chosen game server.
        /// </summary>
        public void ReConnectGameServer()
        {
            if (OffLine)
            {
                return;
            }

            // An id that is not in the server list stops here, so no ConnectToServer event is
            // raised.
            RemoteDataMgr.ServerListInfo server = TSingleton<RemoteDataMgr>.GetInstance().GetServerInfoByID(
                TSingleton<RemoteDataMgr>.GetInstance().GetSelectServerID);
            if (server == null)
            {
                return;
            }

            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ConnectToServer, null);
            gameSocket = _Connect(gameSocket, SocketManagerType.SOCKET_GAME, server.ip, server.port);
        }

        /// <summary>
        /// Connects to the combat server the game server named. Returns 0 when connecting starts,
        /// -1 when offline or no combat address is known.
        /// </summary>
        public int ReConnectCombat()
        {
            string ip;
            int port;
            // CombatTcp must be host:port. Empty or malformed text is reported as -1, the same as
            // being offline.
            if (OffLine || !_ParseAddress(TSingleton<RemoteDataMgr>.GetInstance().CombatTcp, out ip, out port))
            {
                return -1;
            }

            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ConnectCombatServer, null);
            combatSocket = _Connect(combatSocket, SocketManagerType.SOCKET_COMBAT, ip, port);
            return 0;
        }

        /// <summary>
        /// Reconnects to the combat server; while the game server is not connected yet the
        /// reconnect waits (WaitReconnectCombat) until the login has finished loading.
        /// </summary>
        public void ReConnectCombatServer()
        {
            // A combat reconnect needs the game connection up first. Until then the request only
            // sets WaitReconnectCombat.
            if (gameSocket == null || !gameSocket.Isconnected())
            {
                WaitReconnectCombat = true;
                return;
            }

            WaitReconnectCombat = false;
            BReConnectCombat = true;
            // BReConnectCombat stays set even when ReConnectCombat returns -1.
            ReConnectCombat();
        }

        /// <summary>
        /// Reconnects every connection that was lost: game server first, then combat.
        /// </summary>
        public void ReConnectServer()
        {
            BReConnected = true;
            // The game check runs first. While the game socket is still connecting,
            // ReConnectCombatServer below only sets WaitReconnectCombat. A combat socket that was
            // never made, or was disposed to null, is not reconnected.
            if (gameSocket == null || !gameSocket.Isconnected())
            {
                ReConnectGameServer();
            }
            if (combatSocket != null && !combatSocket.Isconnected())
            {
                ReConnectCombatServer();
            }
        }

        private SocketManager _Connect(SocketManager socket, SocketManagerType type, string ip, int port)
        {
            // The same SocketManager is reused across reconnects, so the field and its entry in
            // m_lastStates keep referring to one object.
            if (socket == null)
            {
                socket = new SocketManager(type);
            }
            socket.Connect(ip, port, CONNECT_TIMEOUT_MS);
            // Recording Connecting now means _Pump raises nothing for the Connecting state itself,
            // only for what follows it.
            m_lastStates[socket] = SocketManager.State.Connecting;
            return socket;
        }

        private static bool _ParseAddress(string address, out string ip, out int port)
        {
            ip = string.Empty;
            port = 0;
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            // The last colon splits host from port, so "host:7000" gives ip "host" and port 7000.
            // No colon, a leading colon or a non-numeric port returns false.
            int colon = address.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(address.Substring(colon + 1), out port))
            {
                return false;
            }
            ip = address.Substring(0, colon);
            return true;
        }
        #endregion

        #region Send
        /// <summary>
        /// Sends the request's fields as JSON on the given connection; false when offline or not
        /// connected.
        /// </summary>
        public bool SendMessage(SocketManagerType type, int msgId, object request)
        {
            if (OffLine)
            {
                return false;
            }

            SocketManager socket = _GetSocket(type);
            if (socket == null)
            {
                return false;
            }

            // A null request goes out as an empty JSON object. Otherwise JsonMapper serializes the
            // request object.
            string body = request == null ? "{}" : JsonMapper.ToJson(request);
            bool sent = socket.Send(msgId, body);
            // Only failed game-server sends are kept for ReSendMessage. A successful send does not
            // clear an earlier pending one.
            if (type == SocketManagerType.SOCKET_GAME && !sent)
            {
                m_lastGameMsgId = msgId;
                m_lastGameMsgBody = body;
            }
            return sent;
        }

        /// <summary>
        /// Sends a request to the game server.
        /// </summary>
        public bool SendMessage(int msgId, object request)
        {
            return SendMessage(SocketManagerType.SOCKET_GAME, msgId, request);
        }

        /// <summary>
        /// Sends again, once, the last game-server message the lost connection did not take, e.g. after a reconnect.
        /// </summary>
        public void ReSendMessage()
        {
            // Send is called on the socket directly, so a failed retry keeps the same pending
            // message instead of recording it again. The message is dropped only when the send
            // succeeds.
            if (!OffLine && m_lastGameMsgBody != null && gameSocket != null && gameSocket.Send(m_lastGameMsgId, m_lastGameMsgBody))
            {
                m_lastGameMsgBody = null;
            }
        }

        /// <summary>
        /// The game-server heartbeat: asks for the server time; the answer gives the delay.
        /// </summary>
        public void GetServerTime()
        {
            JsonData req = new JsonData();
            // The answer handler never reads clientTime back. The delay comes from m_heartSendTime
            // instead.
            req["clientTime"] = DateTime.Now.Ticks;
            m_heartSendTime = DateTime.Now;
            // BWaitHeart is set only when the send went out, so offline or with no socket it is
            // never left waiting.
            if (SendMessage(SocketManagerType.SOCKET_GAME, (int)MessageId.REQ_SERVER_TIME, req))
            {
                BWaitHeart = true;
            }
        }

        /// <summary>
        /// Called once a battle's combat connection is closed: the delay shown is the game
        /// server's again, so its heartbeat goes out now instead of at the next interval.
        /// </summary>
        public void PingCombatServer()
        {
            // This call pings the game connection through GetServerTime, not the combat one.
            GetServerTime();
        }

        public void GetCombatServerTime()
        {
            JsonData req = new JsonData();
            req["clientTime"] = DateTime.Now.Ticks;
            m_combatHeartSendTime = DateTime.Now;
            // The answer sets ServerDelay, but unlike the combat heartbeat, no waiting flag is
            // kept.
            SendMessage(SocketManagerType.SOCKET_COMBAT, (int)MessageId.REQ_COMBAT_TIME, req);
        }

        public void SendCombatHert()
        {
            JsonData req = new JsonData();
            req["fps"] = FPS;
            m_combatHeartSendTime = DateTime.Now;
            if (SendMessage(SocketManagerType.SOCKET_COMBAT, (int)MessageId.REQ_COMBAT_HEART, req))
            {
                BWaitCHeart = true;
            }
        }
        #endregion

        #region Receive
        /// <summary>
        /// Turns the check for a silent server on or off; while on, no message for three heart
        /// intervals counts as a lost game connection.
        /// </summary>
        public void setReceiveTime(bool check)
        {
            m_checkReceiveTime = check;
            // The clock restarts here, so turning the check on cannot fire at once on an old
            // timestamp.
            m_lastReceiveTime = DateTime.Now;
        }

        /// <summary>
        /// Called every frame: reports connection changes and hands received messages to their
        /// handlers.
        /// </summary>
        public void Update()
        {
            _Pump(publishSocket);
            _Pump(gameSocket);
            _Pump(combatSocket);

            // With HEARTNEEDTIME at 5, this fires after more than 15 seconds of silence. The check
            // switches itself off so it reports only once. The socket is then closed and the
            // disconnect handled directly, without waiting for _Pump to see the state.
            if (m_checkReceiveTime && gameSocket != null && gameSocket.Isconnected()
                && (DateTime.Now - m_lastReceiveTime).TotalSeconds > HEARTNEEDTIME * 3)
            {
                m_checkReceiveTime = false;
                gameSocket.Close();
                _OnStateChanged(gameSocket, SocketManager.State.Disconnected);
            }
        }

        private void _Pump(SocketManager socket)
        {
            if (socket == null)
            {
                return;
            }

            SocketManager.State last;
            // A socket with no entry yields the enum's default value as last.
            m_lastStates.TryGetValue(socket, out last);
            SocketManager.State cur = socket.CurState;
            if (cur != last)
            {
                // The new state is stored before the handler runs, because _OnStateChanged may
                // overwrite it with Idle after closing the socket.
                m_lastStates[socket] = cur;
                _OnStateChanged(socket, cur);
            }

            SocketManager.Packet packet;
            while (socket.TryReceive(out packet))
            {
                // Each packet is counted as 8 plus the UTF-8 byte length of its body. For example,
                // a 20-byte body counts as 28.
                TSingleton<selneRo.Project.Helper.ServerPackInfo>.GetInstance().AddPackMsg(8 + System.Text.Encoding.UTF8.GetByteCount(packet.body ?? string.Empty));
                // Only game-server packets feed the silence check in Update.
                if (socket == gameSocket)
                {
                    m_lastReceiveTime = DateTime.Now;
                }
                Action<JsonData> handlers;
                if (m_handlers.TryGetValue(packet.msgId, out handlers) && handlers != null)
                {
                    // An empty body is parsed as "{}", so handlers always receive a JSON object.
                    handlers(JsonMapper.ToObject(string.IsNullOrEmpty(packet.body) ? "{}" : packet.body));
                }
                else
                {
                    Debug.LogWarning("RemoteManager: no handler for message " + packet.msgId);
                }
            }
        }

        private void _OnStateChanged(SocketManager socket, SocketManager.State state)
        {
            // The same state means different things per connection. A failed publish connect moves
            // to the next gate and marks the server list failed, while game and combat treat a
            // failed connect and a drop alike.
            UILogicManager logic = TSingleton<UILogicManager>.GetInstance();
            switch (socket.Type)
            {
                case SocketManagerType.SOCKET_PUBLISH:
                    if (state == SocketManager.State.Connected)
                    {
                        logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ConnectSuccess, null);
                    }
                    else if (state == SocketManager.State.ConnectFailed)
                    {
                        TSingleton<ServerInfoManager>.GetInstance().NextPublishGate();
                        TSingleton<UserData>.GetInstance().LoginData.ServerListRet = LoginProcessResult.LPR_FAILED;
                        logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerConnectTimeOut, null);
                    }
                    else if (state == SocketManager.State.Disconnected)
                    {
                        socket.Close();
                        // After each close, the recorded state is reset to Idle, which is the
                        // baseline the next poll compares against.
                        m_lastStates[socket] = SocketManager.State.Idle;
                        logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_LoginServerDisConnect, null);
                    }
                    break;
                case SocketManagerType.SOCKET_GAME:
                    if (state == SocketManager.State.Connected)
                    {
                        BNeedReconnect = false;
                        // A fresh connect counts as hearing from the server, so the silence check
                        // starts anew.
                        m_lastReceiveTime = DateTime.Now;
                        // The server's clock and time zone, before the login's answers bring times in them (the
                        // heartbeat asks only after its first interval).
                        GetServerTime();
                        logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ConnectGSSuccess, null);
                    }
                    else if (state == SocketManager.State.ConnectFailed || state == SocketManager.State.Disconnected)
                    {
                        socket.Close();
                        m_lastStates[socket] = SocketManager.State.Idle;
                        // BNeedReconnect is set for both a failed connect and a drop. The event
                        // argument says which connection it was.
                        BNeedReconnect = true;
                        logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifySocketDisconnect, SocketManagerType.SOCKET_GAME);
                    }
                    break;
                case SocketManagerType.SOCKET_COMBAT:
                    if (state == SocketManager.State.Connected)
                    {
                        logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ConnectCombatSuccess, null);
                    }
                    else if (state == SocketManager.State.ConnectFailed || state == SocketManager.State.Disconnected)
                    {
                        socket.Close();
                        m_lastStates[socket] = SocketManager.State.Idle;
                        logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifySocketDisconnect, SocketManagerType.SOCKET_COMBAT);
                    }
                    break;
            }
        }

        private void _OnServerTime(JsonData data)
        {
            BWaitHeart = false;
            // The delay is the full round trip measured on the client. For example, sent at 10.000
            // s and answered at 10.120 s gives 120.
            ServerDelay.Value = (int)(DateTime.Now - m_heartSendTime).TotalMilliseconds;
            // Both values are read through ToString and parsed as long and int, so the answer must
            // carry both as numbers.
            ServerTime.SetServerTime(long.Parse(data["serverTime"].ToString()), int.Parse(data["timeZone"].ToString()));
        }

        private void _OnCombatServerTime(JsonData data)
        {
            // Both combat answers time against the same send field, so only the most recent combat
            // request is measured.
            ServerDelay.Value = (int)(DateTime.Now - m_combatHeartSendTime).TotalMilliseconds;
        }

        private void _OnCombatHeart(JsonData data)
        {
            BWaitCHeart = false;
            ServerDelay.Value = (int)(DateTime.Now - m_combatHeartSendTime).TotalMilliseconds;
        }
        #endregion

        #region Close
        private SocketManager _GetSocket(SocketManagerType type)
        {
            switch (type)
            {
                case SocketManagerType.SOCKET_PUBLISH:
                    return publishSocket;
                case SocketManagerType.SOCKET_GAME:
                    return gameSocket;
                // Any type other than publish or game maps to the combat socket.
                default:
                    return combatSocket;
            }
        }

        /// <summary>
        /// Closes the connections whose bits are set: 1 publish, 2 game, 4 combat.
        /// </summary>
        public void CloseSockets(int mask)
        {
            // For example, mask 6 closes the game and combat connections. Unlike Dispose, the
            // sockets stay in their fields and in m_lastStates, so _Pump keeps polling them and
            // reports the change.
            if ((mask & 1) != 0 && publishSocket != null) publishSocket.Close();
            if ((mask & 2) != 0 && gameSocket != null) gameSocket.Close();
            if ((mask & 4) != 0 && combatSocket != null) combatSocket.Close();
        }

        public void DisposeCombatServer()
        {
            if (combatSocket != null)
            {
                combatSocket.Close();
                // Removing the state entry and clearing the field stops _Pump from polling this
                // socket, so no disconnect event is raised. The next ReConnectCombat builds a new
                // SocketManager.
                m_lastStates.Remove(combatSocket);
                combatSocket = null;
            }
            BWaitCHeart = false;
        }

        /// <summary>
        /// Closes every connection without reporting a disconnect.
        /// </summary>
        public void Dispose()
        {
            // The value 7 sets all three bits. The fields are cleared right after, so _Pump never
            // sees the closed sockets. Registered handlers stay in place.
            CloseSockets(7);
            m_lastStates.Clear();
            publishSocket = null;
            gameSocket = null;
            combatSocket = null;
            BWaitHeart = false;
            BWaitCHeart = false;
            m_checkReceiveTime = false;
            TSingleton<SocketExceptionMgr>.GetInstance().OnSocketsDisposed();
        }
        #endregion
    }
}
