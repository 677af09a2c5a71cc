/*
 * Keeps two kinds of honor rankings. FriendHonorMgr builds its lists on the client from
 * FriendSystem's friend list plus my own line from UserData and CharInfoSystem, with one table per
 * honor type keyed by character id. KingHonorMgr holds the lists the server sends in reply to a
 * request, one per type, and caches them. Both managers report changes by type through their
 * events, and SortHonor is the order callers can sort either list with. Dispose removes the
 * message handler and empties both caches.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;

namespace selneRo.GameLogic.Others.HonorSystem
{
    /// <summary>
    /// Honor rankings: my friends (and me) by PVP honor or 3v3 ladder, built from the friend list,
    /// and the king lists the server sends.
    /// </summary>
    public class PlayerHonorSystem : TSingleton<PlayerHonorSystem>, IDisposable
    {
        /// <summary>
        /// Used both for the request and for the reply handler registered in the constructor.
        /// </summary>
        public const int MSG_KING_LIST = 6201;

        /// <summary>Friend rankings.</summary>
        public class FriendHonorMgr
        {
            public event Action<HonorTypeDefine> onListChanged;

            /// <summary>
            /// Maps an honor type to a table of character id to that player's line; my own line
            /// sits in the same table under my id.
            /// </summary>
            private Dictionary<HonorTypeDefine, Dictionary<int, PlayerHonorInfo>> m_dict = new Dictionary<HonorTypeDefine, Dictionary<int, PlayerHonorInfo>>();

            /// <summary>
            /// Creates an empty table for a type on first use, so the getters never see a null
            /// table, and merely asking for a type adds it.
            /// </summary>
            private Dictionary<int, PlayerHonorInfo> _Get(HonorTypeDefine type)
            {
                Dictionary<int, PlayerHonorInfo> d;
                if (!m_dict.TryGetValue(type, out d))
                {
                    d = new Dictionary<int, PlayerHonorInfo>();
                    m_dict[type] = d;
                }
                return d;
            }

            public PlayerHonorInfo GetFriendHonorInfo(HonorTypeDefine type, int charId)
            {
                PlayerHonorInfo info;
                return _Get(type).TryGetValue(charId, out info) ? info : null;
            }

            public List<PlayerHonorInfo> GetFriendHonorList(HonorTypeDefine type)
            {
                // Returns a new list on each call, in dictionary order and unsorted; sort it with
                // SortHonor.
                return new List<PlayerHonorInfo>(_Get(type).Values);
            }

            /// <summary>Rebuilds the ranking from the friend list, with me in it.</summary>
            public void CreateFriendHonor(HonorTypeDefine type)
            {
                // Emptying first drops friends who have left the list. My line is added last, so
                // it overwrites any friend entry under my own id.
                _Get(type).Clear();
                foreach (FriendData friend in FriendSystem.Instance.FriendList)
                    _SetFromFriend(type, friend);
                UpdateMyHonorFromeCharBattleInfo(type);
                if (onListChanged != null)
                    onListChanged(type);
            }

            public void UpdateHonorInfoFromFriendData(HonorTypeDefine type, FriendData friend)
            {
                // A null friend changes nothing and raises no event.
                if (friend == null)
                    return;
                _SetFromFriend(type, friend);
                if (onListChanged != null)
                    onListChanged(type);
            }

            /// <summary>My own line, from my data (my king value for the king lists).</summary>
            public void InitMyHonorInfo(HonorTypeDefine type)
            {
                UserData user = UserData.GetInstance();
                // Only Honor is set here, from the value that matches the type; my win and loss
                // counts are left as they were.
                PlayerHonorInfo info = _MyInfo(type);
                switch (type)
                {
                    case HonorTypeDefine.LADDER_KING:
                        info.Honor = user.charLadder5v5Value;
                        break;
                    case HonorTypeDefine.GOD_KING:
                        info.Honor = user.charGodValue;
                        break;
                    default:
                        info.Honor = user.charHonorValue;
                        break;
                }
            }

            /// <summary>
            /// Unlike InitMyHonorInfo, this method gives every type other than Three, the king
            /// types included, my PVP honor and my overall battle counts.
            /// </summary>
            public void UpdateMyHonorFromeCharBattleInfo(HonorTypeDefine type)
            {
                UserData user = UserData.GetInstance();
                CharBattleInfo battle = TSingleton<CharInfoSystem>.GetInstance().CharBattleInformation;
                PlayerHonorInfo info = _MyInfo(type);
                if (type == HonorTypeDefine.Three)
                {
                    info.Honor = user.charLadderValue;
                    info.WinTimes = battle.ladderWinNum;
                    // Losses are total minus wins. For example, 10 ladder games with 6 wins give 4
                    // losses.
                    info.LoseTimes = battle.ladderTotalNum - battle.ladderWinNum;
                    // The ladder king page (GOD_KING's, HonorPanel's Ladder5v5King) shows my line with the same counts.
                    PlayerHonorInfo ladder = _MyInfo(HonorTypeDefine.GOD_KING);
                    ladder.WinTimes = info.WinTimes;
                    ladder.LoseTimes = info.LoseTimes;
                }
                else
                {
                    info.Honor = user.charHonorValue;
                    info.WinTimes = battle.WinTimes;
                    info.LoseTimes = battle.TotalTimes - battle.WinTimes;
                }
            }

            /// <summary>
            /// Finds or creates my line for the type and rewrites its identity fields from UserData
            /// on every call, so a name or icon change appears on the next update.
            /// </summary>
            private PlayerHonorInfo _MyInfo(HonorTypeDefine type)
            {
                UserData user = UserData.GetInstance();
                PlayerHonorInfo info = GetFriendHonorInfo(type, user.charId);
                if (info == null)
                {
                    info = new PlayerHonorInfo();
                    _Get(type)[user.charId] = info;
                }
                info.PlayerID = user.charId;
                info.ServerID = user.serverId;
                info.PlayerName = user.charName;
                info.IconID = user.charHead;
                info.CountryID = user.charCountry;
                return info;
            }

            /// <summary>
            /// Finds or creates the friend's line and overwrites it from FriendData. The honor
            /// source depends on the type: ladder value and ladder counts for LADDER_KING, god
            /// value with overall counts for GOD_KING, and PVP honor with overall counts otherwise.
            /// </summary>
            private void _SetFromFriend(HonorTypeDefine type, FriendData friend)
            {
                PlayerHonorInfo info = GetFriendHonorInfo(type, friend.CharID);
                if (info == null)
                {
                    info = new PlayerHonorInfo();
                    _Get(type)[friend.CharID] = info;
                }
                info.PlayerID = friend.CharID;
                info.ServerID = friend.BelongServerID;
                info.PlayerName = friend.FriendName;
                info.IconID = friend.CharIcon;
                info.HeadFrameID = friend.HeadFrame;
                info.CountryID = friend.CountryID;
                switch (type)
                {
                    case HonorTypeDefine.LADDER_KING:
                        info.Honor = friend.ladderValue;
                        info.WinTimes = friend.ladderWinTime;
                        info.LoseTimes = friend.ladderTotalTime - friend.ladderWinTime;
                        break;
                    case HonorTypeDefine.GOD_KING:
                        info.Honor = friend.GodValue;
                        info.WinTimes = friend.WinTimes;
                        info.LoseTimes = friend.TotalTimes - friend.WinTimes;
                        break;
                    default:
                        info.Honor = friend.HonorValue;
                        info.WinTimes = friend.WinTimes;
                        info.LoseTimes = friend.TotalTimes - friend.WinTimes;
                        break;
                }
            }

            public void Clear()
            {
                // Drops every type's table; the next access recreates an empty one.
                m_dict.Clear();
            }
        }

        /// <summary>The king lists, asked once each unless forced.</summary>
        public class KingHonorMgr
        {
            public event Action<HonorTypeDefine> onKingListChanged;

            /// <summary>
            /// Maps a type to the last list the server sent, so a present key means that type has
            /// already been fetched.
            /// </summary>
            private Dictionary<HonorTypeDefine, List<PlayerHonorInfo>> m_dict = new Dictionary<HonorTypeDefine, List<PlayerHonorInfo>>();

            public List<PlayerHonorInfo> GetKingList(HonorTypeDefine type)
            {
                List<PlayerHonorInfo> list;
                // A missing type gives a new empty list that is not stored, so adding to it
                // changes nothing.
                return m_dict.TryGetValue(type, out list) ? list : new List<PlayerHonorInfo>();
            }

            public void RequestKingList(HonorTypeDefine type, bool bForce = false)
            {
                // Without bForce, a cached type is not requested again. The event is raised at
                // once instead, so a caller waiting for it gets the cached list as if a reply had
                // come.
                if (!bForce && m_dict.ContainsKey(type))
                {
                    if (onKingListChanged != null)
                        onKingListChanged(type);
                    return;
                }
                JsonData body = HallRequest.NewBody();
                // The type is sent as its int value and is read back the same way in the reply.
                body["type"] = (int)type;
                HallRequest.Send(MSG_KING_LIST, body);
            }

            public void OnKingList(JsonData data)
            {
                HonorTypeDefine type = (HonorTypeDefine)HallRequest.GetInt(data, "type");
                // A new list replaces the old one for the type, in the server's order and with the
                // rank the server gives each player.
                List<PlayerHonorInfo> list = new List<PlayerHonorInfo>();
                foreach (JsonData one in HallRequest.GetList(data, "list"))
                {
                    PlayerHonorInfo info = new PlayerHonorInfo();
                    info.PlayerID = HallRequest.GetInt(one, "charID");
                    info.ServerID = HallRequest.GetInt(one, "serverID");
                    info.PlayerName = HallRequest.GetString(one, "name");
                    info.IconID = HallRequest.GetInt(one, "icon");
                    info.HeadFrameID = HallRequest.GetInt(one, "headFrame");
                    info.CountryID = HallRequest.GetInt(one, "country");
                    info.Honor = HallRequest.GetInt(one, "honor");
                    info.HonorRank = HallRequest.GetInt(one, "rank");
                    info.WinTimes = HallRequest.GetInt(one, "winTimes");
                    info.LoseTimes = HallRequest.GetInt(one, "loseTimes");
                    list.Add(info);
                }
                m_dict[type] = list;
                if (onKingListChanged != null)
                    onKingListChanged(type);
            }

            public void Clear()
            {
                m_dict.Clear();
            }
        }

        public FriendHonorMgr friendMgr = new FriendHonorMgr();
        public KingHonorMgr kingMgr = new KingHonorMgr();

        public PlayerHonorSystem()
        {
            // kingMgr is created by its field initializer, which runs before this constructor
            // body, so the handler is bound to a live object.
            HallRequest.Listen(MSG_KING_LIST, kingMgr.OnKingList);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_KING_LIST, kingMgr.OnKingList);
            friendMgr.Clear();
            kingMgr.Clear();
        }

        /// <summary>Higher honor first; on equal honor more wins first, then the lower id.</summary>
        public int SortHonor(PlayerHonorInfo p1, PlayerHonorInfo p2)
        {
            // Comparing p2 to p1 gives descending honor and wins, while the id comparison is
            // ascending. For example, two players with honor 100 and 5 wins, ids 7 and 3, tie on
            // honor and wins, so id 3 comes first; honor 120 beats honor 100 whatever the wins.
            if (p1.Honor != p2.Honor)
                return p2.Honor.CompareTo(p1.Honor);
            if (p1.WinTimes != p2.WinTimes)
                return p2.WinTimes.CompareTo(p1.WinTimes);
            return p1.PlayerID.CompareTo(p2.PlayerID);
        }
    }
}
