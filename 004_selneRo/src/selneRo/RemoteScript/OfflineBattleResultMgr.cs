using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.RemoteScript
{
    /// <summary>
    /// Results of battles fought while offline: the battle end screen keeps each in a file, and the
    /// next login sends them to the game server and clears the file once they went out.
    /// </summary>
    public class OfflineBattleResultMgr : TSingleton<OfflineBattleResultMgr>, System.IDisposable
    {
        public const int REQ_OFFLINE_BATTLE_RESULT = 2101;

        /// <summary>
        /// One battle's result as the server reads it.
        /// </summary>
        public class OfflineBattleResult
        {
            public int mapID;
            public int teamID;
            public int winTeam;
            public int battleTime;
        }

        public static string RecordFile
        {
            get { return Path.Combine(Application.persistentDataPath, "OfflineBattleResult.json"); }
        }

        /// <summary>
        /// Keeps the battle just ended when it was fought offline; a battle the server saw is not kept.
        /// </summary>
        public void SaveRecordToFile()
        {
            if (!TSingleton<RemoteManager>.GetInstance().OffLine)
                return;

            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            OfflineBattleResult result = new OfflineBattleResult();
            result.mapID = level.CurrentMapID;
            result.teamID = level.PlayerTeamID;
            result.winTeam = level.WinTeam.Value;
            result.battleTime = level.m_BattleTime.ValueInt;

            List<OfflineBattleResult> records = LoadRecords();
            records.Add(result);
            File.WriteAllText(RecordFile, JsonMapper.ToJson(records));
        }

        /// <summary>
        /// Sends the kept results in order; those that went out leave the file, the rest stay for the next login.
        /// </summary>
        public void SendRecordToServer()
        {
            List<OfflineBattleResult> records = LoadRecords();
            int sent = 0;
            while (sent < records.Count && TSingleton<RemoteManager>.GetInstance().SendMessage(REQ_OFFLINE_BATTLE_RESULT, records[sent]))
                sent++;
            if (sent == 0)
                return;
            records.RemoveRange(0, sent);
            if (records.Count == 0)
                File.Delete(RecordFile);
            else
                File.WriteAllText(RecordFile, JsonMapper.ToJson(records));
        }

        public List<OfflineBattleResult> LoadRecords()
        {
            if (!File.Exists(RecordFile))
                return new List<OfflineBattleResult>();
            return JsonMapper.ToObject<List<OfflineBattleResult>>(File.ReadAllText(RecordFile));
        }

        /// <summary>
        /// The results live in the file only, so nothing is held to let go of.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
