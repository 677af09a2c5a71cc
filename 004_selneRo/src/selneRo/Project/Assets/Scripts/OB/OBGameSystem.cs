using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// The live games that can be watched: asks the server for a list (by kind or by a searched
    /// name) and to watch one; the list the server answers is kept by game id and the list panel
    /// is told.
    /// </summary>
    public class OBGameSystem : TSingleton<OBGameSystem>, System.IDisposable
    {
        public enum OBMsg
        {
            GameList = 4101,
            SearchGame = 4102,
            WatchGame = 4103,
        }

        public OBGameInfo.eOBGameType mGameType = OBGameInfo.eOBGameType.HightLevel;
        public Dictionary<long, OBGameInfo> mMapRoom = new Dictionary<long, OBGameInfo>();
        public long m_iRequestGameID = 0;

        private UnityAction m_ListListeners = null;

        public OBGameSystem()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)OBMsg.GameList, _OnGameList);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)OBMsg.SearchGame, _OnGameList);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)OBMsg.WatchGame, _OnWatchGame);
        }

        public void AddListListener(UnityAction fun)
        {
            m_ListListeners += fun;
        }

        public void RemoveListListener(UnityAction fun)
        {
            m_ListListeners -= fun;
        }

        public bool RequestGameList(OBGameInfo.eOBGameType type)
        {
            mGameType = type;
            JsonData body = new JsonData();
            body["type"] = (int)type;
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)OBMsg.GameList, body);
        }

        /// <summary>
        /// Games whose players or teams match the searched name.
        /// </summary>
        public bool RequestGameList(string name)
        {
            mGameType = OBGameInfo.eOBGameType.Search;
            JsonData body = new JsonData();
            body["name"] = name ?? string.Empty;
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)OBMsg.SearchGame, body);
        }

        /// <summary>
        /// Asks to watch a game (server id in the high 32 bits, game id in the low); the id is kept
        /// for the combat login that follows.
        /// </summary>
        public bool RequestOBGame(long obGameID)
        {
            m_iRequestGameID = obGameID;
            JsonData body = new JsonData();
            body["game"] = obGameID;
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)OBMsg.WatchGame, body);
        }

        /// <summary>
        /// The server's list replaces the kept one.
        /// </summary>
        public void OnGameList(List<OBGameInfo> games)
        {
            mMapRoom.Clear();
            for (int i = 0; i < games.Count; ++i)
                mMapRoom[((long)games[i].ServerID << 32) + games[i].GameID] = games[i];
            if (m_ListListeners != null)
                m_ListListeners();
        }

        /// <summary>
        /// The server's answer to a list or search: {games:[{game, server, time, teams:[{team, name,
        /// server, head, score, players:[{name, hero, sum}]}]}]}.
        /// </summary>
        private void _OnGameList(JsonData data)
        {
            List<OBGameInfo> games = new List<OBGameInfo>();
            JsonData list = data.Keys.Contains("games") ? data["games"] : null;
            for (int i = 0; list != null && i < list.Count; ++i)
            {
                OBGameInfo game = new OBGameInfo();
                game.GameID = System.Convert.ToInt64(list[i]["game"].ToString());
                game.ServerID = _Int(list[i], "server");
                game.ElapseTime = _Int(list[i], "time");
                ReadTeams(game.m_ObTeamInfo, list[i].Keys.Contains("teams") ? list[i]["teams"] : null);
                games.Add(game);
            }
            OnGameList(games);
        }

        /// <summary>
        /// The server's answer to the watch request, as a found match's: {ip, port, sign}; the client connects to that
        /// combat server and logs in there with the kept game id.
        /// </summary>
        private void _OnWatchGame(JsonData data)
        {
            // The battle that follows is watched: the fog, minimap, notices and map warnings take the observer's view.
            TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode = true;
            TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.GetInstance().OnCombatMatch(data);
        }

        /// <summary>
        /// A game's or a record's teams: [{team, name, server, head, score, players:[{name, hero, sum}]}], into its team
        /// infos (those past their count are left out).
        /// </summary>
        public static void ReadTeams(OBTeamInfo[] into, JsonData teams)
        {
            for (int t = 0; teams != null && t < teams.Count && t < into.Length; ++t)
            {
                OBTeamInfo team = into[t];
                team.TEAMID = _Int(teams[t], "team");
                team.TeamName = teams[t].Keys.Contains("name") ? (string)teams[t]["name"] : string.Empty;
                team.TeamServerID = _Int(teams[t], "server");
                team.HeadIcon = _Int(teams[t], "head");
                team.Score = _Int(teams[t], "score");
                JsonData players = teams[t].Keys.Contains("players") ? teams[t]["players"] : null;
                for (int p = 0; players != null && p < players.Count; ++p)
                {
                    OBPlayerInfo player = new OBPlayerInfo();
                    player.PlayerName = players[p].Keys.Contains("name") ? (string)players[p]["name"] : string.Empty;
                    player.HeroID = _Int(players[p], "hero");
                    player.nSumID = players[p].Keys.Contains("sum") ? System.Convert.ToInt64(players[p]["sum"].ToString()) : 0;
                    team.mLstPlayerInfos.Add(player);
                }
            }
        }

        private static int _Int(JsonData data, string key)
        {
            return data.Keys.Contains(key) ? (int)data[key] : 0;
        }

        public void Dispose()
        {
            mMapRoom.Clear();
            m_iRequestGameID = 0;
            m_ListListeners = null;
        }
    }
}
