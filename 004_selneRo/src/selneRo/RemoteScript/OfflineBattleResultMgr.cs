using System;
using System.IO;
using LitJson;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.RemoteScript
{
    /// <summary>
    /// Results of battles played without the server (RemoteManager.OffLine): each is written, one
    /// JSON line, to a file on this device when the battle ends, and the file is sent to the game
    /// server and emptied once the player is back online.
    /// </summary>
    public class OfflineBattleResultMgr : TSingleton<OfflineBattleResultMgr>, IDisposable
    {
        public const int MSG_OFFLINE_BATTLE_RESULT = 2901;
        /// <summary>The combat report key that holds the battle's Combat_Result.</summary>
        public const int REPORT_KEY_RESULT = 1007;

        private static string RecordPath
        {
            get { return Application.persistentDataPath + "/OfflineBattleResult.txt"; }
        }

        /// <summary>
        /// Keeps the result of the battle that just ended when it was played offline.
        /// </summary>
        public void SaveRecordToFile()
        {
            if (!RemoteManager.GetInstance().OffLine)
            {
                return;
            }
            CombatDataRemoteManager combat = CombatDataRemoteManager.GetInstance();
            CombatReporterData reporter = LevelInfoManager.GetInstance().CurrentCombatReporterData;
            JsonData record = HallRequest.NewBody();
            record["mapMode"] = (int)combat.MapMode;
            record["teamMode"] = (int)combat.TeamMode;
            record["mapId"] = combat.MapID;
            record["result"] = reporter != null ? reporter.GetValue(REPORT_KEY_RESULT) : 0;
            File.AppendAllText(RecordPath, record.ToJson() + "\n");
        }

        /// <summary>
        /// Sends the kept results, in the order they were played, and forgets them; nothing is sent
        /// while offline.
        /// </summary>
        public void SendRecordToServer()
        {
            if (RemoteManager.GetInstance().OffLine || !File.Exists(RecordPath))
            {
                return;
            }
            JsonData records = HallRequest.NewList();
            foreach (string line in File.ReadAllLines(RecordPath))
            {
                if (line.Trim().Length > 0)
                {
                    records.Add(JsonMapper.ToObject(line));
                }
            }
            File.Delete(RecordPath);
            if (records.Count == 0)
            {
                return;
            }
            JsonData body = HallRequest.NewBody();
            body["records"] = records;
            HallRequest.Send(MSG_OFFLINE_BATTLE_RESULT, body);
        }

        public void Dispose()
        {
        }
    }
}
