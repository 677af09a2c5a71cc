/*
 * Copies or unzips the packaged resource files into persistentDataPath/Res and checks each one
 * against the CRC listed for it in the packaged updatelist.bytes. A local updatelist.bytes in Res
 * records the names already extracted, so later runs skip files that are recorded and still pass
 * the CRC check. AndExtractResource is the full coroutine: it optionally clears the cache, loads
 * the local record through InitExtractParam(true), and runs _ExtractOneFile on every packaged line
 * while yielding in time slices. It then flushes the pending names, starts the OBB unzip and waits
 * for LoadObbSuccess. ExtractOneFile does the same for one named entry without yielding, falling
 * back to an OBB extraction that blocks for up to 10 seconds. PREF_KEY is set to 1 only when a
 * full run ends with no errors.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using cybeZo;
using System;
using System.Collections.Generic;

namespace Assets.GameScripts.Others
{
    public class GameExtractSystem : Singleton<GameExtractSystem>
    {
        /// <summary>
        /// PlayerPrefs key built from the full name of the local update XML; it is set to 1 after
        /// an error-free full extraction, and ClearCache resets it to 0.
        /// </summary>
        public static string PREF_KEY = CFileManager.GetFullName(AbMgr.ABDependenceDataMgr.LocalUpdateXml());
        public static string PREF_RES_KEY = PREF_KEY + "_RES";

        public static string GetPersistentDataPath()
        {
            return Application.persistentDataPath + "/Res";
        }
        static string UpdateListFile()
        {
            return GetPersistentDataPath() + "/updatelist.bytes";
        }
        /// <summary>
        /// Realtime stamp of the last coroutine yield, compared by ShouldYieldReturn; it is only
        /// updated after a yield, so it carries over between runs.
        /// </summary>
        float coroutineTime = 0.0f;
        /// <summary>
        /// Names of files already extracted; the value is 1 when a name was loaded from disk and 0
        /// when it was added in this run, and only the keys are ever checked.
        /// </summary>
        Dictionary<string, int> m_AllFiles = new Dictionary<string, int>();
        /// <summary>
        /// Rebuilds m_AllFiles from the local record, one name per line; lines of length 0 or 1 and
        /// duplicates are ignored, and a missing or empty file leaves the set empty.
        /// </summary>
        void LoadAllFiles()
        {
            m_AllFiles.Clear();
            byte[] buf = CFileManager.ReadFile(UpdateListFile());
            if (buf != null)
            {
                string all = cybeZo.FS.Utf8ToString(buf);                
                if (!string.IsNullOrEmpty(all))
                {
                    string[] lines = all.Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i] != null && lines[i].Length > 1 && !m_AllFiles.ContainsKey(lines[i]))
                        {
                            m_AllFiles.Add(lines[i], 1);
                        }
                    }
                }
            }
        }


        bool ExistInAllFiles(string key)
        {
            return m_AllFiles.ContainsKey(key);
        }
        /// <summary>
        /// Returns 1 when the append succeeds, even if every entry was too short to write, and 0
        /// for an empty list or an IO failure; callers clear tempList only on 1, so names from a
        /// failed write are retried at the next flush.
        /// </summary>
        int AppendAllFiles(List<string> tempList)
        {
            if (tempList.Count == 0)
            {
                return 0;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < tempList.Count; i++)
            {
                if (tempList[i] != null && tempList[i].Length > 1)
                {
                    sb.Append(tempList[i] + "\n");
                }
            }
            try
            {
                System.IO.File.AppendAllText(UpdateListFile(), sb.ToString());
                return 1;
            }
            catch (Exception e)
            {
                Debug.LogError("AppendAllFiles error:" + e.Message);
            }
            return 0;
        }
        /// <summary>
        /// Allows about 80 ms of real time between yields, so one frame never spends much longer
        /// than that extracting.
        /// </summary>
        private bool ShouldYieldReturn()
        {
            return Time.realtimeSinceStartup - coroutineTime > 0.08f;
        }
        public bool LoadObbSuccess = false;
        public int nObbExtractCount = 0;
        /// <summary>
        /// Must run before _ExtractOneFile, because it creates tempList; the source folder is the
        /// app bundle's Raw/Res on iOS and EditorAb/EditorRes otherwise, and Android reads through
        /// SysServer.unZip instead.
        /// </summary>
        public void InitExtractParam(bool bLoadAllFiles)
        {
            LoadObbSuccess = false;
            nObbExtractCount = 0;
            error_count = 0;
            if (bLoadAllFiles)
            {
                LoadAllFiles();
            }
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                src_path = UnityEngine.Application.dataPath+"/Raw/Res/";
            }
            else
            {
                src_path = UnityEngine.Application.dataPath + "/EditorAb/EditorRes/";
            }
            tempList = new List<string>();
        }
        List<string> tempList;
        string src_path= string.Empty;
        int all_count = 0;
        int error_count = 0;
        /// <summary>
        /// Each packaged line has the form "name=crc"; for example "ui/a.ab=12345\r" gives kv[0]
        /// "ui/a.ab" and a CRC of "12345" once the "\r" is stripped. Returns 1 when the destination
        /// already matches or the copy verifies, and 0 otherwise.
        /// </summary>
        int _ExtractOneFile(int i, string fileName,Action<int, int, string> callBack)
        {
            string[] kv = fileName.Split('=');
            if (kv.Length < 2)
            {
                Debug.Log("AndExtractResource bad line kv :" + fileName);
                return 0;
            }
            if (kv[0].IndexOf("DS_Store") >= 0)
            {
                return 0;
            }
            if (callBack != null)
            {
                // Progress is reported before any work, using all_count as the total, so skipped
                // and failed entries still advance the counter.
                callBack(all_count, i, kv[0] + "_" + kv[1]);
            }
            string dest_path = UnityEngine.Application.persistentDataPath + "/Res/" + kv[0];
            bool bCopySuccess = false;
            try
            {
                // A file is skipped only if it is both recorded and passes the CRC check; a
                // recorded file with a bad CRC is extracted again.
                if (ExistInAllFiles(kv[0]) && GameUpdateSystem.CheckFileCRC(dest_path, kv[1].Replace("\r", string.Empty)))
                {
                    return 1;
                }
                if (File.Exists(dest_path))
                {
                    File.Delete(dest_path);
                }
                // Up to three attempts; kk ends equal to the number of attempts, so success on the
                // first try leaves kk at 1, and the warning below fires only after a retry.
                int kk = 0;
                for (; kk < 3 && !bCopySuccess; kk++)
                {
                    if (UnityEngine.Application.platform == RuntimePlatform.Android)
                    {
                        SysServer.unZip("Res/"+kv[0], dest_path);
                    }
                    else
                    {
                        File.Copy(src_path + kv[0], dest_path, true);
                    }
                    bCopySuccess = GameUpdateSystem.CheckFileCRC(dest_path, kv[1].Replace("\r", string.Empty));
                }
                if (kk > 1)
                {
                    Debug.LogError("AndExtractResource count warning: " + kv[0] + ";kk=" + kk);
                }
                if (bCopySuccess)
                {
                    if (!m_AllFiles.ContainsKey(kv[0]))
                    {
                        m_AllFiles.Add(kv[0], 0);
                    }
                    tempList.Add(kv[0]);
                    // Names are flushed to disk once more than 50 are pending, at 51, so an
                    // interrupted run keeps most of its progress.
                    if (tempList.Count > 50)
                    {
                        if (AppendAllFiles(tempList) > 0)
                        {
                            tempList.Clear();
                        }
                    }
                }
                else
                {
                    // Any CRC failure or exception raises error_count, which keeps PREF_KEY from
                    // being set at the end of AndExtractResource.
                    ++error_count;
                    Debug.LogError("AndExtractResource crc error " + kv[0] + " error_count=" + error_count);
                }
            }
            catch (Exception e)
            {
                ++error_count;
                Debug.LogError("copy AndExtractResource eroor " + kv[0] + e.Message);
            }
            return !bCopySuccess ? 0 : 1;
        }



        
        /// <summary>
        /// The callback receives (total, index, message); "start" and "end" mark the ends of the
        /// run, and (100, 100) marks an aborted one.
        /// </summary>
        public IEnumerator AndExtractResource(Action<int, int, string> callBack,bool bInitFs)
        {
            LoadObbSuccess = false;
            nObbExtractCount = 0;

            DevDebug.Log("AndExtractResource begin:;PREF_KEY=" + PREF_KEY+";bInitFs="+bInitFs);
            if (bInitFs)
            {
                ClearCache();
            }
            string base_path = GetPersistentDataPath();
            if (Directory.Exists(base_path) == false)
            {
                Directory.CreateDirectory(base_path);
            }

            var cc = cybeZo.FS.loadBytesFromStreamingAssetsPath("updatelist.bytes");
            if (string.IsNullOrEmpty(cc))
            {
                Debug.LogError("read updatelist.bytes file erorr");
                if (callBack != null)
                {
                    // Reports completion so the caller's progress ends even though nothing was
                    // extracted; the asset manager is still reinitialised when the cache was
                    // cleared.
                    callBack(100, 100, "read updatelist.bytes file erorr");
                }                
                if (bInitFs)
                {
                    GameUpdateSystem.ReinitAssetManager(true);
                }
                yield break;
            }
            string[] files = cc.Split('\n');
            if (callBack != null)
            {
                callBack(files.Length, 0, "start");
            }
            
            DevDebug.Log("AndExtractResource :;files.Length=" + files.Length + ";time=" + Time.realtimeSinceStartup);
            InitExtractParam(true);          
            // The total includes OBB_COUNT, so progress spans both the file phase and the OBB
            // phase.
            all_count = files.Length + cybeZo.FS.OBB_COUNT;
            for (int i = 0; i < files.Length; i++)
            {
                // The return value is ignored here; failures only show through error_count.
                _ExtractOneFile(i, files[i], callBack);
                if (ShouldYieldReturn())
                {
                    yield return null;
                    coroutineTime = Time.realtimeSinceStartup;                    
                }                                
            }
            // Flushes the names left over after the last batch of 51.
            if (AppendAllFiles(tempList)>0)
            {
                tempList.Clear();
            }

            SysServer.unZipObb(Application.persistentDataPath + "/Res");
            // Polls every 0.3 s, reporting files.Length plus nObbExtractCount as progress, until
            // LoadObbSuccess becomes true; the loop waits on that flag, not on IsUnZipObbOver.
            if (false == SysServer.IsUnZipObbOver())
            {
                while (!LoadObbSuccess)
                {
                    if (callBack != null)
                    {
                        callBack(files.Length + cybeZo.FS.OBB_COUNT,files.Length+nObbExtractCount, string.Empty);
                    }
                    yield return new WaitForSeconds(0.3f);
                }
            }
            if (error_count == 0)
            {
                PlayerPrefs.SetInt(PREF_KEY, 1);
            }
            // Only the in-memory set is cleared; the record on disk stays for the next run.
            m_AllFiles.Clear();
            Debug.Log("AndExtractResource end ;time=" + Time.realtimeSinceStartup + ";error_count=" + error_count);

            //！！这里不要去掉
            if (bInitFs)
            {
                GameUpdateSystem.ReinitAssetManager(true);
            }

            if (callBack != null)
            {
                int kk = files.Length + cybeZo.FS.OBB_COUNT;
                callBack(kk, kk, "end");
            }
        }
        /// <summary>
        /// Uses substring matching, so the first packaged line containing fileName wins; for
        /// example "a.ab" also matches a line for "data.ab". all_count is 1, so there is no
        /// whole-list progress.
        /// </summary>
        public int ExtractOneFile(string fileName, bool bEnableObb)
        {
            Debug.Log("ExtractOneFile :" + fileName);
            InitExtractParam(false);
            var cc = cybeZo.FS.loadBytesFromStreamingAssetsPath("updatelist.bytes");
            if (!string.IsNullOrEmpty(cc))
            {
                if (cc.IndexOf(fileName) != -1)
                {
                    string[] files = cc.Split('\n');
                    all_count = 1;
                    for (int i = 0; i < files.Length; i++)
                    {
                        if (files[i].IndexOf(fileName) != -1)
                        {
                            return _ExtractOneFile(i, files[i], null);                          
                        }
                    }
                }
            }
            if (!bEnableObb)
            {
                return 0;
            }
            // The OBB path blocks the calling thread in 50 ms sleeps for up to 10 seconds and
            // returns 0 whatever the outcome.
            SysServer.unZipObbAddFile(fileName);
            SysServer.unZipObb(Application.persistentDataPath + "/Res");
            var t = Time.realtimeSinceStartup;
            while (!SysServer.IsUnZipObbOver())
            {
                if(Time.realtimeSinceStartup>t+10)
                {
                    Debug.LogWarning("ExtractOneFile obb overtime : " + fileName);
                    break;
                }
                System.Threading.Thread.Sleep(50);                
            }
            Debug.LogWarning("ExtractOneFile obb end : " + fileName+";dt="+(Time.realtimeSinceStartup - t));
            return 0;
        }


        /// <summary>
        /// Forces the next full run to extract everything: it resets the completion keys, deletes
        /// the local record and update lists, then unloads and reinitialises the asset bundles.
        /// </summary>
        public void ClearCache()
        {
            PlayerPrefs.SetInt(PREF_KEY, 0);
            PlayerPrefs.SetInt(PREF_RES_KEY, 0);
            PlayerPrefs.SetInt("GAME_UPDATELIST_VER_OLD", 0);
            CFileManager.DeleteFile(UpdateListFile());
            Singleton<GameUpdateSystem>.GetInstance().DelAllUpdateListFiles();
            Singleton<CAssetManager>.instance.UnloadAssetBundles(true);
            Singleton<CAssetManager>.instance.Init();
        }
    }
}
