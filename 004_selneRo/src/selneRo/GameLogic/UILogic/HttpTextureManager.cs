using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using cybeZo;
using Assets.GameScripts.Others;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// Pictures fetched over HTTP (activity pictures, corps and head icons), kept as files under
    /// rootPath/&lt;folder of the type&gt;/[serverId_]name. GetTexture reads the kept file; GetHttpTexture
    /// fetches it and hands the texture to its callback in the next FixedUpdate.
    /// </summary>
    public class HttpTextureManager : TSingleton<HttpTextureManager>, IDisposable
    {
        /// <summary>
        /// The kinds of picture; the spellings callers use for one kind share its value.
        /// </summary>
        public enum HttpDownLoadType
        {
            HDT_NONE = 0,
            TYPE_2 = HDT_NONE,
            ACTIVITY = 1,
            ACTIVITY_HTTP_DOWNLOAD = ACTIVITY,
            OperatorActivity = ACTIVITY,
            HDT_CUST_PANEL = ACTIVITY,
            Corps = 2,
            Corp = Corps,
            CorpsIcon = Corps,
            CORPS_ICON = Corps,
            DownLoadTypeCropIcon = Corps,
            DOWN_LOAD_TYPE_CORPS_LOGO = Corps,
            HTTP_DOWNLOAD_TYPE_CORPS = Corps,
            Type_Corps = Corps,
            jpg_corpsicon = Corps,
            EHDT_HeadIcon = 3,
            Icon = EHDT_HeadIcon,
            AfreecaIcon = 4,
            HDT_FLAG = 5,
            OB_TEAM = 6,
        }

        public static string activityTextureDir = "ActivityTexture/";

        public static string rootPath
        {
            get { return Application.persistentDataPath + "/"; }
        }

        private Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();

        private Queue<KeyValuePair<Action<object>, object>> m_finished = new Queue<KeyValuePair<Action<object>, object>>();

        /// <summary>
        /// The kept picture, or null when it has not been fetched.
        /// </summary>
        public Texture2D GetTexture(HttpDownLoadType type, int serverId, string name, int width = 0, int height = 0)
        {
            string path = rootPath + _GetFileName(type, serverId, name);
            Texture2D tex;
            if (m_textures.TryGetValue(path, out tex) && tex != null)
            {
                return tex;
            }
            if (!File.Exists(path))
            {
                return null;
            }
            tex = new Texture2D(width > 0 ? width : 2, height > 0 ? height : 2);
            if (!tex.LoadImage(File.ReadAllBytes(path)))
            {
                return null;
            }
            m_textures[path] = tex;
            return tex;
        }

        /// <summary>
        /// Fetches the picture from url (empty: from the update server's folder of the type) and calls
        /// back with its texture, null when the fetch failed.
        /// </summary>
        public void GetHttpTexture(HttpDownLoadType type, int serverId, string name, Action<object> callback, string url = "")
        {
            string fileName = _GetFileName(type, serverId, name);
            if (string.IsNullOrEmpty(url))
            {
                string updateUrl = TSingleton<ServerInfoManager>.GetInstance().UpdateUrl;
                url = updateUrl.Substring(0, updateUrl.LastIndexOf('/') + 1) + _GetDir(type) + name;
            }
            m_textures.Remove(rootPath + fileName);
            TSingleton<HttpDownLoadMgr>.GetInstance().requestGetFile(url, fileName, delegate (object model, object param)
            {
                Texture2D tex = GetTexture(type, serverId, name);
                if (callback != null)
                {
                    m_finished.Enqueue(new KeyValuePair<Action<object>, object>(callback, tex));
                }
            });
        }

        /// <summary>
        /// Hands finished pictures to their callbacks; called every frame by the scene.
        /// </summary>
        public void FixedUpdate()
        {
            while (m_finished.Count > 0)
            {
                KeyValuePair<Action<object>, object> done = m_finished.Dequeue();
                done.Key(done.Value);
            }
        }

        public void Dispose()
        {
            m_textures.Clear();
            m_finished.Clear();
        }

        private static string _GetDir(HttpDownLoadType type)
        {
            switch (type)
            {
                case HttpDownLoadType.ACTIVITY:
                    return activityTextureDir;
                case HttpDownLoadType.Corps:
                    return "CorpsIcon/";
                case HttpDownLoadType.EHDT_HeadIcon:
                    return "HeadIcon/";
                case HttpDownLoadType.HDT_NONE:
                    return string.Empty;
                default:
                    return type + "/";
            }
        }

        private static string _GetFileName(HttpDownLoadType type, int serverId, string name)
        {
            return _GetDir(type) + (serverId >= 0 ? serverId + "_" + name : name);
        }
    }
}
