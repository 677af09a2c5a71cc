using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// The battle being joined or played as the combat server set it up: its map, team and player
    /// count modes and the teams with their players.
    /// </summary>
    public class CombatDataRemoteManager : TSingleton<CombatDataRemoteManager>, System.IDisposable
    {
        public static CombatDataRemoteManager Instance
        {
            get { return GetInstance(); }
        }

        public CombatMapMode MapMode = CombatMapMode.PVETUTORIAL;
        public CombatTeamMode TeamMode = CombatTeamMode.MATCH;
        public CombatPlayerNumberMode PlayerNumberMode = CombatPlayerNumberMode.ONE_VS_ONE;
        public int RemoteMode = 0;
        public CombatModel comBatModel = CombatModel.PVP;
        public TSimpleNotifier<int> ConnectedNum = new TSimpleNotifier<int>(0);
        public bool CombatUILoadComplete = false;
        public float combatStarteTime = 0f;
        public int rankParam = 0;
        public int RoomID = 0;
        public int MapID = 0;

        private Dictionary<int, CombatTeamInfo> m_Teams = new Dictionary<int, CombatTeamInfo>();

        /// <summary>
        /// Players per side for a map: 1v1, 2v2 and 3v3 maps by their number, the 5v5 maps five, and
        /// the tutorial and AI maps one.
        /// </summary>
        public CombatPlayerNumberMode GetCombatPlayerNumberMode(CombatMapMode mapMode)
        {
            switch (mapMode)
            {
                case CombatMapMode.PVPMATCH2:
                    return CombatPlayerNumberMode.TWO_VS_TWO;
                case CombatMapMode.PVPMATCH3:
                    return CombatPlayerNumberMode.THREE_VS_THREE;
                case CombatMapMode.PVPMATCH4:
                case CombatMapMode.PVPMATCH5:
                case CombatMapMode.PVPMATCH6:
                    return CombatPlayerNumberMode.FIVE_VS_FIVE;
                default:
                    return CombatPlayerNumberMode.ONE_VS_ONE;
            }
        }

        /// <summary>
        /// The map and team modes a server combat mode stands for: its name tells the players per
        /// side, and a team or room queue from a match queue.
        /// </summary>
        public void GetMapModeAndTeamMode(System.Enum mode, out CombatMapMode mapMode, out CombatTeamMode teamMode)
        {
            string name = mode.ToString().ToLower();
            if (name.Contains("5v5"))
                mapMode = CombatMapMode.PVPMATCH4;
            else if (name.Contains("3v3"))
                mapMode = CombatMapMode.PVPMATCH3;
            else if (name.Contains("2v2"))
                mapMode = CombatMapMode.PVPMATCH2;
            else if (name.Contains("1v1"))
                mapMode = CombatMapMode.PVPMATCH1;
            else
                mapMode = CombatMapMode.PVEMATCH;

            if (name.Contains("room"))
                teamMode = CombatTeamMode.ROOM;
            else if (name.Contains("team") || name.Contains("group"))
                teamMode = CombatTeamMode.TEAM;
            else if (name.Contains("robot") || name.Contains("ai"))
                teamMode = CombatTeamMode.ROBOTMATCH;
            else
                teamMode = CombatTeamMode.MATCH;
        }

        /// <summary>
        /// Sets up a battle the client runs without a server (AI or offline): its room and map.
        /// </summary>
        public void UpdatePveInitMsg(int roomId, int mapId)
        {
            RoomID = roomId;
            MapID = mapId;
            combatStarteTime = Time.time;
        }

        /// <summary>
        /// Replaces the teams of the battle.
        /// </summary>
        public void UpdatePveTeamMsg(List<CombatTeamInfo> teams)
        {
            m_Teams.Clear();
            for (int i = 0; i < teams.Count; ++i)
                m_Teams[teams[i].teamid] = teams[i];
        }

        public bool GetTeamInfo(int teamId, out CombatTeamInfo teamInfo)
        {
            return m_Teams.TryGetValue(teamId, out teamInfo);
        }

        public CombatCharInfo GetCombatChar(int charId)
        {
            foreach (CombatTeamInfo team in m_Teams.Values)
            {
                for (int i = 0; i < team.teamCharList.Count; ++i)
                {
                    if (team.teamCharList[i].charId == charId)
                        return team.teamCharList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The player of a team who plays the given hero.
        /// </summary>
        public CombatCharInfo GetComBatCharByHero(int teamId, int heroId)
        {
            CombatTeamInfo team;
            if (!m_Teams.TryGetValue(teamId, out team))
                return null;
            for (int i = 0; i < team.teamCharList.Count; ++i)
            {
                CombatCharInfo info = team.teamCharList[i];
                if (info.combatHero != null && info.combatHero.hero_id == heroId)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// The player whose hero has this instance id in the level.
        /// </summary>
        public CombatCharInfo GetCombatCharByHeroInstanceID(int instanceID)
        {
            foreach (CombatTeamInfo team in m_Teams.Values)
            {
                for (int i = 0; i < team.teamCharList.Count; ++i)
                {
                    CombatCharInfo info = team.teamCharList[i];
                    if (instanceID != 0 && TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().GetPlayerHeroID(info.charId) == instanceID)
                        return info;
                }
            }
            return null;
        }

        /// <summary>
        /// The team of the player whose hero has this instance id; 0 when no player plays it.
        /// </summary>
        public int GetTeamIDByInstanceID(int instanceID)
        {
            foreach (CombatTeamInfo team in m_Teams.Values)
            {
                for (int i = 0; i < team.teamCharList.Count; ++i)
                {
                    if (instanceID != 0 && TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().GetPlayerHeroID(team.teamCharList[i].charId) == instanceID)
                        return team.teamid;
                }
            }
            return 0;
        }

        public void Dispose()
        {
            m_Teams.Clear();
            ConnectedNum.Value = 0;
            CombatUILoadComplete = false;
            rankParam = 0;
        }
    }
}
