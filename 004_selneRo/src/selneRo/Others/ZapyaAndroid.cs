/*
 * Keeps the local-network room of a two-sided game. Calls going down to the device go through
 * m_LanImp, and when it is null only the local state changes. The device's answers come back as
 * strings through the callback region; they are parsed with LitJson and update the scanned room
 * list, the Conneted flag and m_Members. Members are matched by Mac, and the local player's entry
 * is created on first need from UserData. For that reason SetMac should run before the first
 * getMySummoner, because the created entry keeps the mac it had at that moment.
 */
using System.Collections.Generic;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Others
{
    /// <summary>
    /// The Wi-Fi room of a LAN game: hosting or joining a room through the device's LAN layer
    /// (m_LanImp), the rooms found nearby, the members and their seats and readiness, carried as
    /// JSON group messages. Paying for a LAN game goes to the device SDK, which is not here: a
    /// payment never succeeds.
    /// </summary>
    public class ZapyaAndroid : SummonerManager
    {
        /// <summary>
        /// startPay returns this value; START_STATE_PAID is a bit flag inside mStartState.
        /// </summary>
        public const int PAY_UNPAID = -1;
        public const int START_STATE_PAID = 4;

        private static ZapyaAndroid s_Instance = null;

        /// <summary>
        /// The device layer is assigned from outside this class; until then each room call only
        /// updates the lists and flags here.
        /// </summary>
        public ILanImp m_LanImp = null;
        public List<HotspotInfo> _spotList = new List<HotspotInfo>();
        /// <summary>
        /// Total seats for both sides, set by CreateRoom: 5 players per side gives 10, which is
        /// also passed to SetMaxLinkNum.
        /// </summary>
        public int m_MaxPlayer = 2;
        /// <summary>
        /// Bit flags; the payment methods clear the START_STATE_PAID bit, and Shutdown resets the
        /// whole value to 0.
        /// </summary>
        public int mStartState = 0;
        public int m_nPayCount = 0;
        public bool Conneted = false;

        /// <summary>
        /// The member list that every method of this class reads and writes, including the local
        /// player's own entry.
        /// </summary>
        private List<Summoner> m_Members = new List<Summoner>();
        private string m_MyMac = string.Empty;
        /// <summary>
        /// True from CreateRoom or JoinRoom until Shutdown or JoinFailed; Shutdown uses it to tell
        /// whether a LAN game is running.
        /// </summary>
        private bool m_bLBS = false;
        private bool m_bInit = false;

        public static ZapyaAndroid Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new ZapyaAndroid();
                return s_Instance;
            }
        }

        public void Init()
        {
            // Later calls return here, so the lists are cleared only on the first call.
            if (m_bInit)
                return;
            m_bInit = true;
            m_Members.Clear();
            _spotList.Clear();
        }

        public void InitLan()
        {
            if (m_LanImp != null)
                m_LanImp.InitLan();
        }

        public bool isLBS()
        {
            return m_bLBS;
        }

        public Summoner getMySummoner()
        {
            // If no entry has this device's mac, a new one is built from UserData and appended, so
            // calling this getter also adds the local player to the list, with byPos still 0.
            Summoner me = m_Members.Find(s => s.Mac == m_MyMac);
            if (me == null)
            {
                UserData user = cybeZo.TSingleton<UserData>.GetInstance();
                me = new Summoner();
                me.Id = user.charId;
                me.Name = user.charName;
                me.HeadID = user.charHead;
                me.Mac = m_MyMac;
                me.SrvID = user.serverId;
                m_Members.Add(me);
            }
            return me;
        }

        public List<Summoner> getMembers()
        {
            return m_Members;
        }

        /// <summary>
        /// Hosts a room for the combat mode (its player count per side), on a hotspot or the
        /// current Wi-Fi, found by the room's name when one is given (else the name the LAN was set up with).
        /// </summary>
        public void CreateRoom(int playersPerSide, bool bHotspot, string roomName = null)
        {
            bHost = true;
            m_bLBS = true;
            m_MaxPlayer = playersPerSide * 2;
            // The list is cleared first, and then getMySummoner re-creates the local entry and
            // seats the host at position 1.
            m_Members.Clear();
            getMySummoner().byPos = 1;
            if (m_LanImp != null)
            {
                // With an empty name the layer keeps the room name it already has.
                if (!string.IsNullOrEmpty(roomName))
                    m_LanImp.SetRoomName(roomName);
                m_LanImp.SetMaxLinkNum(m_MaxPlayer);
                m_LanImp.CreateRoom(bHotspot);
            }
        }

        public void RemoveRoom()
        {
            if (m_LanImp != null)
                m_LanImp.RemoveRoom();
            m_Members.Clear();
            bHost = false;
        }

        public void StartScanRoom()
        {
            // Cleared before scanning so that the next UpdateRoomList fills the list from scratch.
            _spotList.Clear();
            if (m_LanImp != null)
                m_LanImp.StartScanRoom();
        }

        public void StopScanRoom()
        {
            if (m_LanImp != null)
                m_LanImp.StopScanRoom();
        }

        public void JoinRoom(string name)
        {
            bHost = false;
            m_bLBS = true;
            if (m_LanImp != null)
                m_LanImp._JoinRoomImp1(name);
        }

        public void LeaveRoom()
        {
            if (m_LanImp != null)
                m_LanImp.LeaveRoom();
            m_Members.Clear();
            Conneted = false;
        }

        /// <summary>
        /// Ends the LAN game; false when none was running.
        /// </summary>
        public bool Shutdown()
        {
            if (!m_bLBS)
                return false;
            // A host tears down its room, while a guest only leaves it.
            if (bHost)
                RemoveRoom();
            else
                LeaveRoom();
            m_bLBS = false;
            mStartState = 0;
            return true;
        }

        #region device callbacks
        /// <summary>
        /// The rooms found: a JSON list of {name, players, max}.
        /// </summary>
        public void UpdateRoomList(string str)
        {
            // Any earlier results are dropped even when the new string is empty.
            _spotList.Clear();
            if (string.IsNullOrEmpty(str))
                return;
            JsonData list = JsonMapper.ToObject(str);
            for (int i = 0; i < list.Count; ++i)
            {
                HotspotInfo info = new HotspotInfo();
                info.hotName = (string)list[i]["name"];
                info.nPlayers = (int)list[i]["players"];
                info.nMaxPlayers = (int)list[i]["max"];
                _spotList.Add(info);
            }
        }

        public void SetMac(string mac)
        {
            m_MyMac = mac ?? string.Empty;
        }

        public void JoinFailed(string str)
        {
            Conneted = false;
            m_bLBS = false;
        }

        public void joinGroupDone(string str)
        {
            Conneted = true;
            // Only a guest announces itself with its current seat and readiness; the host already
            // seated itself in CreateRoom.
            if (!bHost)
                _Send("join", getMySummoner().byPos, getMySummoner().IsReady);
        }

        public void startGroupDone(string str)
        {
            Conneted = true;
        }

        public void leaveGroupDone(string str)
        {
            Conneted = false;
        }

        public void stopGroupDone(string str)
        {
            Conneted = false;
        }

        /// <summary>
        /// The device's member list: a JSON list of macs; members no longer there are dropped.
        /// </summary>
        public void LanUserList(string str)
        {
            if (string.IsNullOrEmpty(str))
                return;
            JsonData list = JsonMapper.ToObject(str);
            HashSet<string> macs = new HashSet<string>();
            for (int i = 0; i < list.Count; ++i)
                macs.Add((string)list[i]);
            // The local entry is always kept. For example, with macs ["A"] and members me, A and
            // B, only B is dropped.
            m_Members.RemoveAll(s => s.Mac != m_MyMac && !macs.Contains(s.Mac));
        }

        public void userQuitRoom(string mac)
        {
            m_Members.RemoveAll(s => s.Mac == mac);
        }

        public void connectHost()
        {
            if (!bHost)
                _Send("join", getMySummoner().byPos, getMySummoner().IsReady);
        }

        /// <summary>
        /// A group message: {op, mac, id, name, head, pos, ready}, or a seat move from the host.
        /// </summary>
        public void ReceiveGroupMessage(string str)
        {
            JsonData msg = JsonMapper.ToObject(str);
            string op = (string)msg["op"];
            // A host seat move reassigns one member, or two when mac2 is non-empty, and carries no
            // profile fields.
            if (op == "move")
            {
                _Seat((string)msg["mac1"], (int)msg["pos1"]);
                string mac2 = (string)msg["mac2"];
                if (!string.IsNullOrEmpty(mac2))
                    _Seat(mac2, (int)msg["pos2"]);
                return;
            }
            string mac = (string)msg["mac"];
            // A sender with an unknown mac is added as a new member before its fields are filled
            // in.
            Summoner s = m_Members.Find(m => m.Mac == mac);
            if (s == null)
            {
                s = new Summoner();
                s.Mac = mac;
                m_Members.Add(s);
            }
            s.Id = (int)msg["id"];
            s.Name = (string)msg["name"];
            s.HeadID = (int)msg["head"];
            s.IsReady = (bool)msg["ready"];
            // A "seat" request changes the seat only on the host, and only if no member already
            // holds that seat; this includes the requester, who may already sit there. A guest
            // ignores the pos of a "seat" message, while "join" and "ready" messages take their
            // pos as sent.
            if (op == "seat" && bHost && !m_Members.Exists(m => m.byPos == (int)msg["pos"]))
                s.byPos = (int)msg["pos"];
            else if (op != "seat")
                s.byPos = (int)msg["pos"];
        }
        #endregion

        private void _Seat(string mac, int pos)
        {
            Summoner s = m_Members.Find(m => m.Mac == mac);
            if (s != null)
                s.byPos = pos;
        }

        private void _Send(string op, int pos, bool ready)
        {
            // The id, name and head come from the local entry, but pos and ready come from the
            // arguments, so a request can name a seat other than the current byPos.
            Summoner me = getMySummoner();
            JsonData msg = new JsonData();
            msg["op"] = op;
            msg["mac"] = m_MyMac;
            msg["id"] = me.Id;
            msg["name"] = me.Name ?? string.Empty;
            msg["head"] = me.HeadID;
            msg["pos"] = pos;
            msg["ready"] = ready;
            if (m_LanImp != null)
                m_LanImp.SendGroupMessage(msg.ToJson());
        }

        public void ReqestPostion(int pos)
        {
            // The local byPos is left unchanged; the seat changes only when the host answers with
            // a move.
            _Send("seat", pos, getMySummoner().IsReady);
        }

        public void SendIsReadyMsg(bool bReady)
        {
            // Only the message carries bReady; the local entry's IsReady is not set here.
            _Send("ready", getMySummoner().byPos, bReady);
        }

        /// <summary>
        /// The host moves a member (and swaps another) to other seats.
        /// </summary>
        public void AdjustPostion(string hostName, string mac1, int pos1, string mac2, int pos2)
        {
            // Guests return without moving anyone.
            if (!bHost)
                return;
            // The host applies the move locally first and then broadcasts it; receivers apply it
            // through the "move" branch of ReceiveGroupMessage.
            _Seat(mac1, pos1);
            if (!string.IsNullOrEmpty(mac2))
                _Seat(mac2, pos2);
            JsonData msg = new JsonData();
            msg["op"] = "move";
            msg["mac1"] = mac1 ?? string.Empty;
            msg["pos1"] = pos1;
            msg["mac2"] = mac2 ?? string.Empty;
            msg["pos2"] = pos2;
            if (m_LanImp != null)
                m_LanImp.SendGroupMessage(msg.ToJson());
        }

        /// <summary>
        /// Whether every member but the host (or with bSkipHost false, every member) is ready and
        /// the room holds at least two.
        /// </summary>
        public bool checkAllSumOk(bool bSkipHost)
        {
            // A room with fewer than two members never counts as ready.
            if (m_Members.Count < 2)
                return false;
            Summoner me = getMySummoner();
            // Example: the host is not ready and one guest is ready, with bSkipHost true. On the
            // host the result is true, but on the guest bHost is false, so the host's entry counts
            // and the result is false.
            return !m_Members.Exists(s => !s.IsReady && !(bSkipHost && bHost && s == me));
        }

        #region payment (device SDK, not present: never paid)
        public int startPay(bool bSim)
        {
            // Only the bit of value 4 is cleared; any other bits of mStartState stay as they are.
            mStartState &= ~START_STATE_PAID;
            return PAY_UNPAID;
        }

        public void payBegin2()
        {
            mStartState &= ~START_STATE_PAID;
        }

        public int simPay(int mode, string dataDir)
        {
            // The result is always startPay's PAY_UNPAID.
            return startPay(true);
        }
        #endregion
    }
}
