using System;
using System.Collections.Generic;
using LitJson;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The hall systems' way to the game server: Send hands a request (message id and LitJson
    /// body) to the game connection (RemoteManager, joined in HallRequestRemote.cs); Dispatch
    /// hands a server message to the systems that listen for its id. What a request asks for
    /// changes nothing here: only the answer does.
    /// </summary>
    public static class HallRequest
    {
        private static Dictionary<int, Action<JsonData>> m_handlers = new Dictionary<int, Action<JsonData>>();
        private static Action<int, JsonData> s_sender;
        private static HashSet<int> m_remoteListened = new HashSet<int>();

        /// <summary>Where requests go (the game connection; a test may put its own).</summary>
        public static Action<int, JsonData> Sender
        {
            get
            {
                if (s_sender == null)
                    _ConnectRemote(ref s_sender);
                return s_sender;
            }
            set { s_sender = value; }
        }

        static void _ConnectRemote(ref Action<int, JsonData> sender)
        {
            sender = (msgId, body) => RemoteManager.GetInstance().SendMessage(msgId, body);
        }

        /// <summary>Has the game connection hand messages of the id to Dispatch.</summary>
        static void _ListenRemote(int msgId)
        {
            RemoteManager.GetInstance().RegisterHandler(msgId, body => Dispatch(msgId, body));
        }

        /// <summary>A request with no connection to go to is dropped with a warning.</summary>
        public static void Send(int msgId, JsonData body)
        {
            Action<int, JsonData> sender = Sender;
            if (sender == null)
            {
                UnityEngine.Debug.LogWarning("HallRequest: no connection for message " + msgId);
                return;
            }
            sender(msgId, body);
        }

        public static JsonData NewBody()
        {
            // Made by parsing, so that it does not name LitJson's JsonType (which this assembly's
            // Common.cs declares a second time).
            return JsonMapper.ToObject("{}");
        }

        /// <summary>An empty JSON array.</summary>
        public static JsonData NewList()
        {
            return JsonMapper.ToObject("[]");
        }

        public static void Listen(int msgId, Action<JsonData> handler)
        {
            Action<JsonData> old;
            if (!m_handlers.TryGetValue(msgId, out old) && !m_remoteListened.Contains(msgId))
            {
                m_remoteListened.Add(msgId);
                _ListenRemote(msgId);
            }
            m_handlers[msgId] = old + handler;
        }

        public static void Unlisten(int msgId, Action<JsonData> handler)
        {
            Action<JsonData> old;
            if (m_handlers.TryGetValue(msgId, out old))
            {
                old -= handler;
                if (old == null)
                    m_handlers.Remove(msgId);
                else
                    m_handlers[msgId] = old;
            }
        }

        /// <summary>Returns false when no system listens for the id.</summary>
        public static bool Dispatch(int msgId, JsonData body)
        {
            Action<JsonData> handler;
            if (!m_handlers.TryGetValue(msgId, out handler) || handler == null)
                return false;
            handler(body);
            return true;
        }

        public static int GetInt(JsonData data, string key, int def = 0)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
                return def;
            JsonData v = data[key];
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (int)(long)v;
            if (v.IsDouble) return (int)(double)v;
            if (v.IsBoolean) return (bool)v ? 1 : 0;
            int r;
            return int.TryParse(v.ToString(), out r) ? r : def;
        }

        public static long GetLong(JsonData data, string key, long def = 0)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
                return def;
            JsonData v = data[key];
            if (v.IsLong) return (long)v;
            if (v.IsInt) return (int)v;
            if (v.IsDouble) return (long)(double)v;
            long r;
            return long.TryParse(v.ToString(), out r) ? r : def;
        }

        public static string GetString(JsonData data, string key, string def = "")
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
                return def;
            JsonData v = data[key];
            return v.IsString ? (string)v : v.ToString();
        }

        public static bool GetBool(JsonData data, string key, bool def = false)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null)
                return def;
            JsonData v = data[key];
            if (v.IsBoolean) return (bool)v;
            return GetInt(data, key) != 0;
        }

        /// <summary>The array under key, or an empty list.</summary>
        public static List<JsonData> GetList(JsonData data, string key)
        {
            List<JsonData> list = new List<JsonData>();
            if (data == null || !data.IsObject || !data.ContainsKey(key) || data[key] == null || !data[key].IsArray)
                return list;
            JsonData arr = data[key];
            for (int i = 0; i < arr.Count; i++)
                list.Add(arr[i]);
            return list;
        }
    }
}
