/*
 * Runs a room of nearby players for one match start, with every message passing through
 * NearDataRev as UTF-8 JSON text carrying an "op" field. The host is the player whose char id
 * equals m_ProxyCharId; it owns the authoritative m_Chars list and broadcasts it whole after each
 * change. A guest only sends "join" and "ready" requests and replaces its list with each "list"
 * broadcast. Example: host 7 and guest 9 connect; 9 sends join, 7 adds 9 as not ready and
 * broadcasts proxy 7 with players [7, 9]. Listeners are told after every local change to the list.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

/// <summary>
/// A room of nearby players joined over the device link (NearDataRev): the host (the proxy)
/// keeps the players and their ready state and tells every peer; a guest sends its details and
/// readiness to the host. Messages are JSON in UTF-8.
/// </summary>
public class NearFieldServer : TSingleton<NearFieldServer>, System.IDisposable
{
    /// <summary>
    /// Char id of the room's host; 0 means no room, and it decides whether this client acts as
    /// host.
    /// </summary>
    private int m_ProxyCharId = 0;
    /// <summary>
    /// Replaced whole by _SetChars, so callers holding the list from GetNearCharList keep the old
    /// one after a guest receives a broadcast.
    /// </summary>
    private List<NearCharInfo> m_Chars = new List<NearCharInfo>();
    private UnityAction<IList<NearCharInfo>> m_Listeners = null;
    private bool m_bHooked = false;

    public static NearFieldServer Instance
    {
        get { return GetInstance(); }
    }

    public void SetProxyCharId(int charId)
    {
        m_ProxyCharId = charId;
        // Leaving the room empties the player list and notifies listeners.
        if (charId == 0)
            _SetChars(new List<NearCharInfo>());
        // Retried on every call, so the link is subscribed once NearDataRev exists even if it was
        // missing at first.
        _Hook();
    }

    public int GetProxyCharId()
    {
        return m_ProxyCharId;
    }

    private bool _IsHost
    {
        get { return m_ProxyCharId != 0 && m_ProxyCharId == TSingleton<UserData>.GetInstance().charId; }
    }

    public IList<NearCharInfo> GetNearCharList()
    {
        return m_Chars;
    }

    public void AddNearListChangedCallback(UnityAction<IList<NearCharInfo>> fun)
    {
        m_Listeners += fun;
    }

    public void RemoveNearListChangedCallback(UnityAction<IList<NearCharInfo>> fun)
    {
        m_Listeners -= fun;
    }

    /// <summary>
    /// The host puts itself first in the room.
    /// </summary>
    public void AddProxyNearCharInfo(string name, int headId)
    {
        _Add(TSingleton<UserData>.GetInstance().charId, name, headId);
    }

    /// <summary>
    /// A peer connected: a guest introduces itself to the host.
    /// </summary>
    public void OnPeerConnect(string peer)
    {
        if (_IsHost)
        {
            // A new peer gets the current room at once; a guest instead introduces itself and
            // waits for the host's list.
            _SendList();
            return;
        }
        UserData user = TSingleton<UserData>.GetInstance();
        JsonData msg = new JsonData();
        msg["op"] = "join";
        msg["char"] = user.charId;
        msg["name"] = user.charName ?? string.Empty;
        msg["head"] = user.charHead;
        _Send(msg);
    }

    public void OnPeerDisconnect(string peer)
    {
        // A guest that loses its link leaves the room; the host keeps its room.
        if (!_IsHost)
            SetProxyCharId(0);
    }

    public void SetReady(int charId, bool bReady)
    {
        NearCharInfo info = m_Chars.Find(c => c.charId == charId);
        if (info == null)
            return;
        info.ready = bReady;
        // Only the host broadcasts; a guest's local change is overwritten by the next list it
        // receives.
        if (_IsHost)
            _SendList();
        _Notify();
    }

    public void SendReady(bool bReady)
    {
        int self = TSingleton<UserData>.GetInstance().charId;
        // The host applies its own readiness directly; a guest's request takes effect only when
        // the host's broadcast comes back.
        if (_IsHost)
        {
            SetReady(self, bReady);
            return;
        }
        JsonData msg = new JsonData();
        msg["op"] = "ready";
        msg["char"] = self;
        msg["ready"] = bReady;
        _Send(msg);
    }

    /// <summary>
    /// The host starts the match when every player is ready.
    /// </summary>
    public bool StartGame()
    {
        // Exists on an empty list is false, so a room with no players counts as all ready.
        if (!_IsHost || m_Chars.Exists(c => !c.ready))
            return false;
        JsonData msg = new JsonData();
        msg["op"] = "start";
        _Send(msg);
        return true;
    }

    private void _Hook()
    {
        if (m_bHooked || NearDataRev.Instance == null)
            return;
        m_bHooked = true;
        NearDataRev.Instance.OnDataRev += OnData;
    }

    /// <summary>
    /// A message from a peer.
    /// </summary>
    public void OnData(byte[] data)
    {
        JsonData msg = JsonMapper.ToObject(Encoding.UTF8.GetString(data));
        string op = (string)msg["op"];
        // Each op is acted on only by the side it is meant for; other messages are ignored.
        if (op == "join" && _IsHost)
        {
            // A repeated join of the same char id adds nothing but still rebroadcasts the list.
            _Add((int)msg["char"], (string)msg["name"], (int)msg["head"]);
            _SendList();
        }
        else if (op == "ready" && _IsHost)
            SetReady((int)msg["char"], (bool)msg["ready"]);
        else if (op == "list" && !_IsHost)
        {
            // The guest learns the host's id from the broadcast itself.
            m_ProxyCharId = (int)msg["proxy"];
            List<NearCharInfo> chars = new List<NearCharInfo>();
            for (int i = 0; i < msg["chars"].Count; ++i)
            {
                JsonData c = msg["chars"][i];
                NearCharInfo info = new NearCharInfo();
                info.charId = (int)c["char"];
                info.charName = (string)c["name"];
                info.headId = (int)c["head"];
                info.ready = (bool)c["ready"];
                chars.Add(info);
            }
            _SetChars(chars);
        }
    }

    private void _Add(int charId, string name, int headId)
    {
        // Duplicate ids are ignored; new players always start not ready.
        if (m_Chars.Exists(c => c.charId == charId))
            return;
        NearCharInfo info = new NearCharInfo();
        info.charId = charId;
        info.charName = name;
        info.headId = headId;
        info.ready = false;
        m_Chars.Add(info);
        _Notify();
    }

    private void _SetChars(List<NearCharInfo> chars)
    {
        m_Chars = chars;
        _Notify();
    }

    private void _SendList()
    {
        JsonData msg = new JsonData();
        msg["op"] = "list";
        msg["proxy"] = m_ProxyCharId;
        // Parsed from "[]" so the field is a JSON array and serializes as [] even when the room is
        // empty.
        JsonData list = JsonMapper.ToObject("[]");
        for (int i = 0; i < m_Chars.Count; ++i)
        {
            JsonData c = new JsonData();
            c["char"] = m_Chars[i].charId;
            c["name"] = m_Chars[i].charName ?? string.Empty;
            c["head"] = m_Chars[i].headId;
            c["ready"] = m_Chars[i].ready;
            list.Add(c);
        }
        msg["chars"] = list;
        _Send(msg);
    }

    private static void _Send(JsonData msg)
    {
        // Without a link the message is dropped without error.
        if (NearDataRev.Instance != null)
            NearDataRev.Instance.SendData(Encoding.UTF8.GetBytes(msg.ToJson()));
    }

    private void _Notify()
    {
        if (m_Listeners != null)
            m_Listeners(m_Chars);
    }

    public void Dispose()
    {
        // Unsubscribes and resets the room so the next SetProxyCharId starts fresh and hooks
        // again.
        if (m_bHooked && NearDataRev.Instance != null)
            NearDataRev.Instance.OnDataRev -= OnData;
        m_bHooked = false;
        m_ProxyCharId = 0;
        m_Chars.Clear();
        m_Listeners = null;
    }
}
