using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Downloads files into the persistent data folder. Each request is keyed by the file name it
    /// saves to; when the download ends (also on failure, when the file is left absent) the
    /// request's callback gets that name, once.
    /// </summary>
    public class HttpDownLoadMgr : TSingleton<HttpDownLoadMgr>, IDisposable
    {
        public delegate void DownLoadCallBack(object model, object param);

        /// <summary>
        /// Runs the downloads as coroutines.
        /// </summary>
        public class Runner : MonoBehaviour
        {
        }

        private Dictionary<string, DownLoadCallBack> m_callbacks = new Dictionary<string, DownLoadCallBack>();
        private Runner m_runner = null;

        /// <summary>
        /// Fetches url into persistentDataPath/fileName (folders made as needed). bText is kept
        /// for callers that want the answer as text; the file is written either way.
        /// </summary>
        public void requestGetFile(string url, string fileName, DownLoadCallBack callback, bool bText = false)
        {
            m_callbacks[fileName] = callback;
            if (m_runner == null)
            {
                GameObject go = new GameObject("HttpDownLoadMgr");
                UnityEngine.Object.DontDestroyOnLoad(go);
                m_runner = go.AddComponent<Runner>();
            }
            m_runner.StartCoroutine(_Download(url, fileName));
        }

        private IEnumerator _Download(string url, string fileName)
        {
            WWW www = new WWW(url);
            yield return www;

            string path = Application.persistentDataPath + "/" + fileName;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    string dir = Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    File.WriteAllBytes(path, www.bytes);
                }
                catch (Exception e)
                {
                    Debug.LogError("HttpDownLoadMgr: " + path + ":" + e.Message);
                }
            }
            else
            {
                Debug.LogError("HttpDownLoadMgr: " + url + ":" + www.error);
            }

            InvokeEventCB(fileName, www);
            RemoveEventListener(fileName);
        }

        public void InvokeEventCB(string fileName, object param)
        {
            DownLoadCallBack callback;
            if (m_callbacks.TryGetValue(fileName, out callback) && callback != null)
            {
                callback(fileName, param);
            }
        }

        public void RemoveEventListener(string fileName)
        {
            m_callbacks.Remove(fileName);
        }

        /// <summary>
        /// Forgets every pending request and stops the downloads.
        /// </summary>
        public void ClearData()
        {
            m_callbacks.Clear();
            if (m_runner != null)
            {
                m_runner.StopAllCoroutines();
            }
        }

        public void Dispose()
        {
            ClearData();
        }
    }
}
