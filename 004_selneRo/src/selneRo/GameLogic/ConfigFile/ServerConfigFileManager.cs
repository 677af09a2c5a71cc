using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;

namespace selneRo.GameLogic.ConfigFile
{
    /// <summary>
    /// Config files the game server hands out (the activity list, the everyday tasks). Each is asked for
    /// with the version kept on disk; the server answers with a newer file or an empty one when the kept
    /// file is current. A file loaded either way raises onLoadFileFinished.
    /// </summary>
    public class ServerConfigFileManager : TSingleton<ServerConfigFileManager>, IDisposable
    {
        public const int MSG_ACTIVITY_CONFIG = 8801;
        public const int MSG_TASK_CONFIG = 8802;

        public enum FileType
        {
            Activity,
            EverydayTask,
        }

        public event Action<FileType> onLoadFileFinished;

        public ActivityConfigMgr activityConfigMgr;
        public EverydayTaskConfigMgr everydayTaskConfigMgr;

        public ServerConfigFileManager()
        {
            activityConfigMgr = new ActivityConfigMgr(this);
            everydayTaskConfigMgr = new EverydayTaskConfigMgr(this);
            HallRequest.Listen(MSG_ACTIVITY_CONFIG, activityConfigMgr.OnConfig);
            HallRequest.Listen(MSG_TASK_CONFIG, everydayTaskConfigMgr.OnConfig);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_ACTIVITY_CONFIG, activityConfigMgr.OnConfig);
            HallRequest.Unlisten(MSG_TASK_CONFIG, everydayTaskConfigMgr.OnConfig);
        }

        private static string ConfigFolder
        {
            get { return Path.Combine(Application.persistentDataPath, "ServerConfig"); }
        }

        private static string _FilePath(FileType type)
        {
            return Path.Combine(ConfigFolder, type.ToString() + ".json");
        }

        /// <summary>Deletes every kept config file; the next request fetches them anew.</summary>
        public void ClearConfigFile()
        {
            if (Directory.Exists(ConfigFolder))
            {
                Directory.Delete(ConfigFolder, true);
            }
        }

        private JsonData _ReadFile(FileType type)
        {
            string path = _FilePath(type);
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonMapper.ToObject(File.ReadAllText(path));
        }

        private void _Request(int msgId, FileType type)
        {
            JsonData kept = _ReadFile(type);
            JsonData body = HallRequest.NewBody();
            body["version"] = kept == null ? 0 : HallRequest.GetInt(kept, "version");
            HallRequest.Send(msgId, body);
        }

        /// <summary>Keeps a newer file the server sent and returns the file now in force (null if none).</summary>
        private JsonData _OnConfig(FileType type, JsonData data)
        {
            JsonData file = HallRequest.GetInt(data, "version") > 0 ? data : _ReadFile(type);
            if (file == data && data != null)
            {
                Directory.CreateDirectory(ConfigFolder);
                File.WriteAllText(_FilePath(type), data.ToJson());
            }
            return file;
        }

        private void _Finished(FileType type)
        {
            if (onLoadFileFinished != null)
            {
                onLoadFileFinished(type);
            }
        }

        /// <summary>The activity list: which activity pages are new (not yet opened) and which are in preheat.</summary>
        public class ActivityConfigMgr
        {
            private ServerConfigFileManager m_owner;
            public ActivityState activityState = new ActivityState();

            public ActivityConfigMgr(ServerConfigFileManager owner)
            {
                m_owner = owner;
            }

            public void RequestActivityConfig()
            {
                m_owner._Request(MSG_ACTIVITY_CONFIG, FileType.Activity);
            }

            public void OnConfig(JsonData data)
            {
                JsonData file = m_owner._OnConfig(FileType.Activity, data);
                if (file == null)
                {
                    return;
                }
                activityState.SetActivities(HallRequest.GetList(file, "list"));
                m_owner._Finished(FileType.Activity);
            }
        }

        /// <summary>Per activity type: a "new" badge until its page is read and a "preheat" badge until the preheat is seen.</summary>
        public class ActivityState
        {
            public TSimpleNotifier<bool> haveNewNotifier = new TSimpleNotifier<bool>(false);

            private Dictionary<int, TSimpleNotifier<bool>> m_new = new Dictionary<int, TSimpleNotifier<bool>>();
            private Dictionary<int, TSimpleNotifier<bool>> m_preheat = new Dictionary<int, TSimpleNotifier<bool>>();

            private static string _ReadKey(int type)
            {
                return "ActivityRead_" + type;
            }

            private static string _PreheatKey(int type)
            {
                return "ActivityPreheat_" + type;
            }

            private static TSimpleNotifier<bool> _Get(Dictionary<int, TSimpleNotifier<bool>> map, int type)
            {
                TSimpleNotifier<bool> notifier;
                if (!map.TryGetValue(type, out notifier))
                {
                    notifier = new TSimpleNotifier<bool>(false);
                    map[type] = notifier;
                }
                return notifier;
            }

            public void SetActivities(List<JsonData> list)
            {
                foreach (JsonData one in list)
                {
                    int type = HallRequest.GetInt(one, "type");
                    _Get(m_new, type).Value = PlayerPrefs.GetInt(_ReadKey(type), 0) == 0;
                    _Get(m_preheat, type).Value = HallRequest.GetBool(one, "preheat") && PlayerPrefs.GetInt(_PreheatKey(type), 0) == 0;
                }
                _UpdateHaveNew();
            }

            private void _UpdateHaveNew()
            {
                bool haveNew = false;
                foreach (TSimpleNotifier<bool> one in m_new.Values)
                {
                    haveNew |= one.Value;
                }
                haveNewNotifier.Value = haveNew;
            }

            public TSimpleNotifier<bool> GetNewPageNotifier(int type)
            {
                return _Get(m_new, type);
            }

            public TSimpleNotifier<bool> GetPreheatPageNotifier(int type)
            {
                return _Get(m_preheat, type);
            }

            /// <summary>The page of the activity was opened: its new badge goes for good.</summary>
            public void ReadPage(int type)
            {
                PlayerPrefs.SetInt(_ReadKey(type), 1);
                _Get(m_new, type).Value = false;
                _UpdateHaveNew();
            }

            /// <summary>The preheat of the activity was seen: its preheat badge goes for good.</summary>
            public void SyncPreheatActivity(int type)
            {
                PlayerPrefs.SetInt(_PreheatKey(type), 1);
                _Get(m_preheat, type).Value = false;
            }
        }

        /// <summary>The everyday task list the hall's task page reads.</summary>
        public class EverydayTaskConfigMgr
        {
            private ServerConfigFileManager m_owner;
            public List<JsonData> tasks = new List<JsonData>();

            public EverydayTaskConfigMgr(ServerConfigFileManager owner)
            {
                m_owner = owner;
            }

            public void RequestTaskConfig()
            {
                m_owner._Request(MSG_TASK_CONFIG, FileType.EverydayTask);
            }

            public void OnConfig(JsonData data)
            {
                JsonData file = m_owner._OnConfig(FileType.EverydayTask, data);
                if (file == null)
                {
                    return;
                }
                tasks = HallRequest.GetList(file, "list");
                m_owner._Finished(FileType.EverydayTask);
            }
        }
    }
}
