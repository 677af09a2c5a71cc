/*
 * Downloads and applies resource updates into a Res/ folder under Application.persistentDataPath.
 * The doUpdate coroutine fetches an index from the update root URL and collects update groups:
 * lists that are newer than m_VersionCode come either from a saved copy or from the server. Every
 * listed file that fails its CRC check is requested as a .temp file, and at most m_nMaxDownLoadNum
 * requests run at once. _OnDownloadResUpdateSuc lowers the in-flight count and records files that
 * fail verification. A verified .temp file is renamed through a backup-and-move step, and .zip
 * entries are unpacked in place. After a clean pass the list and resource versions are saved to
 * PlayerPrefs, and the asset manager and shader bundle are reloaded; if the shaders cannot be
 * loaded, the cached lists are deleted and the whole pass starts again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using selneRo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript;
using ICSharpCode.SharpZipLib.Zip;
using cybeZo;
using System.IO;
using System.Text;
using selneRo.Project.UIScript;


namespace Assets.GameScripts.Others
{

    /// <summary>
    /// A singleton, so m_allUpdates, the counters and the download callback all share one set of
    /// state for the whole game.
    /// </summary>
    public class GameUpdateSystem : Singleton<GameUpdateSystem>
    {
        /// <summary>
        /// Relative folder that holds the downloaded resources and saved lists. It is joined to
        /// DataRootPath() for disk paths and used alone as the download destination prefix.
        /// </summary>
        const string C_RES = "Res/";
        /// <summary>
        /// Suffix of a file still being downloaded. It is renamed away only when CheckFileState
        /// runs.
        /// </summary>
        const string C_TEMP = ".temp";
        const string C_ZIP = ".zip";
        /// <summary>
        /// Set to 1 only after a pass in which the callback recorded no errors and every file
        /// verified.
        /// </summary>
        public int m_state;
        /// <summary>
        /// Installed resource version, parsed by InitVersion. needDownList skips any list for which
        /// Compare against this value returns true.
        /// </summary>
        VersionCode_t m_VersionCode = new VersionCode_t();
		/// <summary>
		/// Groups for the current pass. They are cleared at the top of each outer loop iteration,
		/// so a restarted pass rebuilds the list from scratch.
		/// </summary>
		List<UpdateGroup_t> m_allUpdates = new List<UpdateGroup_t>();
        /// <summary>
        /// Reset to 9999 at the start of each pass and recounted once the lists are gathered. It is
        /// also the divisor for the count-based progress rate.
        /// </summary>
        int m_nNeedDownLoadResNum = 9999;
        /// <summary>
        /// Sum of nLen over the counted files. When it is above zero, progress is measured in bytes
        /// rather than in file counts.
        /// </summary>
        public int m_nNeedDownLoadResLen = 0;

		/// <summary>
		/// PlayerPrefs key for the list version last applied in full. doUpdate compares it with
		/// GlobalDefine.GAME_UPDATELIST_VER to decide whether to run at all.
		/// </summary>
		public const string GAME_UPDATELIST_VER_OLD = "GAME_UPDATELIST_VER_OLD";
		int oldver;
        public override void Init()
        {

        }

		static string DataRootPath()
		{
			// Ends with a slash, so C_RES and list names can be appended directly.
			return Application.persistentDataPath + "/";
		}

        static string GetString(byte[] bb)
        {
            return Encoding.UTF8.GetString(bb);
        }

        /// <summary>
        /// Both paths are normalized with GetFullPath, and a trailing separator is added to the
        /// root so that "…/Res" does not count as a prefix of "…/Res2/x". For example, root
        /// "/d/Res" with path "/d/Res/../x" normalizes to "/d/x" and returns false. Malformed paths
        /// that throw also return false.
        /// </summary>
        static bool IsUnderFolder(string root, string path)
        {
            try
            {
                string basePath = Path.GetFullPath(root);
                string sep = Path.DirectorySeparatorChar.ToString();
                if (!basePath.EndsWith(sep))
                    basePath += sep;
                return Path.GetFullPath(path).StartsWith(basePath, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Rejects names that leave Res/ once joined to it, such as "../a.txt" or an absolute path.
        /// </summary>
        static bool IsResName(string name)
        {
            string root = DataRootPath() + C_RES;
            return IsUnderFolder(root, root + name);
        }

        /// <summary>
        /// The name is split on '_' and the version is parsed only when there are exactly two
        /// parts: "Update_X" parses "X". A name with no underscore or with two underscores returns
        /// an unparsed VersionCode_t.
        /// </summary>
        static VersionCode_t parseVersion(string fn)
        {
            VersionCode_t v = new VersionCode_t();
            string[] fs = fn.Split('_');

            if (fs.Length == 2)
            {
                v.Parse(fs[1]);
            }

            return v;
        }

        /// <summary>
        /// Returns true only when the list must be fetched from the server. That means the name is
        /// non-empty, stays inside Res/, is not excluded by Compare, and has no saved copy on disk.
        /// A saved copy that still has files to download is queued directly; a saved copy with
        /// nothing pending is ignored.
        /// </summary>
        bool needDownList(string fn)
        {

            if (String.IsNullOrEmpty(fn))
                return false;
            if (!IsResName(fn))
            {
                Debug.LogError("needDownList: invalid list name " + fn);
                return false;
            }
            VersionCode_t v = parseVersion(fn);

            if (m_VersionCode.Compare(v))
            {
                return false;
            }

            UpdateGroup_t xx = UpdateGroup_t.LoadUpdateGroup(DataRootPath() + C_RES, fn);
            if (xx != null)
            {
				if(xx.NumNeedDown() > 0)
				{
                 m_allUpdates.Add(xx);
				}
                return false;
            }

            return true;
        }

        void addUpdateList(string fn, string text)
        {
            UpdateGroup_t xx = new UpdateGroup_t(fn, text);
            m_allUpdates.Add(xx);
        }


        /// <summary>
        /// A missing file always fails. An empty reference CRC accepts any existing file. Otherwise
        /// the computed CRC must be non-empty and equal the reference exactly.
        /// </summary>
        public static bool CheckFileCRC(string dstFn, string crc_ref)
        {
            if (File.Exists(dstFn))
            {
                if (string.IsNullOrEmpty(crc_ref))
                    return true;

                string crc = CUpdateHelper.GetCRCFullPath(dstFn);

                if (!string.IsNullOrEmpty(crc) && crc == crc_ref)
                { 
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Extracts every entry next to the archive and skips any entry whose path would land
        /// outside that folder. It returns the archive path minus ".zip" when that file exists
        /// after extraction, and deletes the archive when bDel is set; otherwise it returns the
        /// archive path. For example, ".../Res/a.bin.zip" containing "a.bin" returns
        /// ".../Res/a.bin".
        /// </summary>
        string UnZipFile(string zipfile, bool bDel)
        {
            string directory = CFileManager.GetFullDirectory(zipfile);
            ZipFile zf = new ZipFile(zipfile);
            try
            {
                // One buffer is reused for every entry's copy loop.
                byte[] buffer = new byte[4096];
                foreach (ZipEntry entry in zf)
                {
                    string target = Path.Combine(directory, entry.Name);
                    if (!IsUnderFolder(directory, target))
                    {
                        Debug.LogError("UnZipFile: skip entry " + entry.Name);
                        continue;
                    }
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    if (!entry.IsFile)
                        continue;
                    // Parent folders are created first, because File.Create fails when the folder
                    // is missing.
                    string targetDir = Path.GetDirectoryName(target);
                    if (!string.IsNullOrEmpty(targetDir))
                        Directory.CreateDirectory(targetDir);
                    using (Stream input = zf.GetInputStream(entry))
                    using (FileStream output = File.Create(target))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                        }
                    }
                }
            }
            finally
            {
                // The archive is closed even when an entry throws; the exception still propagates
                // to the caller.
                zf.Close();
            }
			
			string chkFile = zipfile.Replace (C_ZIP, string.Empty);
			if(CFileManager.IsFileExist(chkFile))
			{
				if(bDel)
				{
					CFileManager.DeleteFile(zipfile);
					Debug.LogError("UnZipFile: ok, del "+zipfile);
				}
				return chkFile;
			}
			return zipfile;
        }

        /// <summary>
        /// For a .zip name, the archive is unpacked if it is present, and the CRC is then checked
        /// on the extracted file, so the list's CRC describes the unpacked content. On a match,
        /// state 1 is stored so later checks skip the disk.
        /// </summary>
        bool CheckFileState_First(UpdateFile_t srcRes)
        {
            string resFn = DataRootPath() + C_RES + srcRes.name;
            if (srcRes.name.EndsWith(C_ZIP))
            {
                if (CFileManager.IsFileExist(resFn))
                {
                    resFn = UnZipFile(resFn, true);
                }
                // Covers both an archive that was already unpacked and deleted earlier and one
                // that did not yield its expected file; in either case the extracted name is
                // checked.
                if (resFn.EndsWith(C_ZIP))
                {
                    resFn = resFn.Replace(C_ZIP, string.Empty);
                }
            }
            
            if (CheckFileCRC(resFn, srcRes.crc))
            {
                srcRes.state = 1;
                return true;
            }
            return false;
        }

        bool CheckFileState(UpdateFile_t srcRes)
        {
			// state 1 returns at once, which is how files already verified, or superseded by a
			// later group, are skipped.
			if (srcRes.state == 1) return true;
            if (!IsResName(srcRes.name)) return false;
            string resFn = DataRootPath() + C_RES + srcRes.name + C_TEMP;
			//检查temp文件是否存在，存在则做更名处理
			checkAndSaveTempFile(resFn);
			return CheckFileState_First(srcRes);
        }


		/// <summary>
		/// Replaces dst with src while keeping the old dst as dst.txz until the move succeeds. If
		/// src is missing, it returns false and changes nothing. If moving src fails, the backup is
		/// moved back to dst. On success the backup is deleted.
		/// </summary>
		public static bool SafeMoveFile(string src, string dst)
		{
			if(!CFileManager.IsFileExist(src))
			{
				return false;
			}
			bool bDataTXZExist = false;
			string dstTXZ = dst+".txz";
			// A backup left by an earlier interrupted move is cleared, because File.Move throws
			// when its destination already exists.
			CFileManager.DeleteFile(dstTXZ);
			if(CFileManager.IsFileExist(dst))
			{
				try{
					File.Move(dst, dstTXZ);
					bDataTXZExist = true;
				}catch(Exception e)
				{
		  			Debug.LogError("SafeMoveFile 0: "+dst+":e="+e.ToString());
					return false;
				}
			}
			try{
				File.Move(src, dst);
			}catch(Exception e)
			{
				if(bDataTXZExist)
				{
					File.Move(dstTXZ, dst);
				}
	  			Debug.LogError("SafeMoveFile 1: "+src+":e="+e.ToString());
				return false;
			}
			if(CFileManager.IsFileExist(dst))
			{
				CFileManager.DeleteFile(dstTXZ);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Acts only on an existing path that ends in .temp. It returns whether the rename to the
		/// suffix-free name succeeded.
		/// </summary>
		bool checkAndSaveTempFile(string src)
		{
			if(CFileManager.IsFileExist(src))
			{
				DevDebug.Log("checkAndSaveFileInf："+src);
				if(src.EndsWith(C_TEMP))
				{
					string dst = src.Replace(C_TEMP, string.Empty);
					return SafeMoveFile(src, dst);
				}
			}
			return false;
		}

		string FailHistoryName()
		{
			string str = DataRootPath() + "Res/FailHistory.txt"; 
			return str;
		}

		/// <summary>
		/// Only the existence of Res/FailHistory.txt counts. Its presence makes doUpdate run even
		/// when the list versions match.
		/// </summary>
		int getFailHistory()
		{
			if(System.IO.File.Exists(FailHistoryName()))
			{
				return 1;
			}
			return 0;
		}

        /// <summary>
        /// Checks every file of every group and logs all failures in one error message. Because
        /// CheckFileState promotes .temp files and unpacks archives, this call can change files on
        /// disk.
        /// </summary>
        bool CheckAllFileState()
        {
            int nFail = 0;
            StringBuilder sbFailInfo = new StringBuilder("Fail Down: ");
			
            for (int i = 0; i < m_allUpdates.Count; i++)
            {
                UpdateGroup_t xx = m_allUpdates[i];
                if (xx.files != null)
                {
                    for (int j = 0; j < xx.files.Count; j++)
                    {
                        UpdateFile_t dd = xx.files[j];
                        if (!CheckFileState(dd))
                        {
                            sbFailInfo.AppendLine(dd.ToString());
                            nFail++;
                        }
                    }
                }
            }

            if (nFail > 0)
            {
                Debug.LogError(sbFailInfo.ToString());
            }
            return nFail == 0;
        }

        /// <summary>
        /// Number of requests in flight. It is raised before each request and lowered by
        /// _OnDownloadResUpdateImp.
        /// </summary>
        int m_nCurDownLoadNum;
        /// <summary>
        /// Concurrency limit. doUpdate overwrites it from the "DOWNTHREAD_NUM" pref, which defaults
        /// to 2.
        /// </summary>
        int m_nMaxDownLoadNum = 1;
		bool m_isConfigUpdated = false;

		public bool isConfigUpdated()
		{
			return m_isConfigUpdated;
		}

        bool CheckIsConfig(string assert_fn)
        {
            return assert_fn.StartsWith("configs");
        }

        /// <summary>
        /// Progress percentage, 0–100, read through DownLoadRate.
        /// </summary>
        int m_nRate;
        /// <summary>
        /// Files handled so far, whether downloaded or already valid; used by the count-based rate.
        /// </summary>
        int m_nIsDownLoadResNum;

        public int DownLoadRate
        {
            get { return m_nRate; }
        }
		
		public int CurUpdateListVer
		{
			// A resource version stored by a successful update wins. The stored value 0 means
			// none, and the getter then falls back to the installed version.
			get 
			{
				int nVer = PlayerPrefs.GetInt(GameExtractSystem.PREF_RES_KEY, 0);
				
				if(nVer != 0)
				{
					return nVer;
				}
                return m_VersionCode.GetResVersion();
			}
		}

		public int GetResVersion(UpdateGroup_t ug)
		{
			VersionCode_t v = parseVersion(ug.fn);
			return v.GetResVersion();
		}
		
		/// <summary>
		/// Must run before doUpdate, or needDownList compares lists against an empty version.
		/// </summary>
		public void InitVersion()
		{
            m_VersionCode.Parse(CVersion.GetUsedResourceVersion());

			ReinitAssetManager(true);
		}

        /// <summary>
        /// Set by the callback when the downloaded file's name contains the asset bundle info set
        /// file name. It forces ReinitAssetManager even when shaders are already loaded.
        /// </summary>
        bool bNeedUpdatePacker;

        /// <summary>
        /// iup receives phases (0,0) at start, (1,file count) after counting, (2,percent) while
        /// downloading, and (3,0) at the end. With bDownTechRes set, only files also named in
        /// updatetech.txt are counted and fetched.
        /// </summary>
        public IEnumerator doUpdate(IUpdateProgress iup, bool bDownTechRes = false)
        {
			//dynamic update
			int oldver = PlayerPrefs.GetInt(GAME_UPDATELIST_VER_OLD, 0);
			int newVer = PlayerPrefs.GetInt(GlobalDefine.GAME_UPDATELIST_VER, 0);
			Debug.LogWarning("DynamicUpdate: oldver:"+oldver+" newVer:"+newVer);
            m_error_down.Clear();

            m_nMaxDownLoadNum = PlayerPrefs.GetInt("DOWNTHREAD_NUM", 2);
            // Nothing is done when the applied and advertised list versions match, no tech
            // download is requested, and no fail history exists.
            if (oldver == newVer && !bDownTechRes && getFailHistory() == 0)
                yield break;

	        if (iup != null) iup(0, 0);
			string partUrl = CUpdateHelper.GetUpdateRootUrl();
            // Each failed fetch of the index or of a list restarts the pass from the top through
            // continue or goto.
            while (true)
            {
                m_error_down.Clear();
                bNeedUpdatePacker = false;
                m_nNeedDownLoadResNum = 9999;
                m_allUpdates.Clear();
                UpdateGroup_t GroupTeach = null;
                if (bDownTechRes)
                {
                    // A random query suffix makes each request URL differ, so a cached copy of the
                    // index is not served.
                    string updatefest1 = partUrl + "updatetech.txt?" + new System.Random().Next(10000);
                    WWW updatewww1 = new WWW(updatefest1);
                    yield return updatewww1;
                    if (updatewww1.error != null)
                    {
                        Debug.LogError("下载" + updatefest1 + "错误:" + updatewww1.error);
                        continue;
                    }

                    if (updatewww1.isDone && updatewww1.text != null)
                    {
                        GroupTeach = new UpdateGroup_t("updatetech.txt", updatewww1.text);
                    }
                }
                string updatefest = partUrl + "updatefest.txt?" + new System.Random().Next(10000);
                WWW updatewww = new WWW(updatefest);
                yield return updatewww;
                if (updatewww.error != null)
                {
                    Debug.LogError("下载" + updatefest + "错误:" + updatewww.error);
                    continue;
                }

                if (updatewww.isDone && updatewww.text != null)
                {
                    // Carriage returns are removed so CRLF lines split cleanly. The blank lines
                    // that result are rejected by needDownList.
                    string content = updatewww.text.Replace("\r", string.Empty);

					Debug.LogWarning(updatefest+" = "+content);
                    
                    string[] updatefiles = content.Split('\n');

                    for (int i = 0; i < updatefiles.Length; i++)
                    {
                        if (needDownList(updatefiles[i]))
                        {
                            string fn = CUpdateHelper.GetUpdateRootUrl() + updatefiles[i] + "?" + newVer;
                            WWW list_www = new WWW(fn);
                            yield return list_www;
                            if (list_www.error != null)
                            {
                                Debug.LogError("下载" + fn + "错误:" + list_www.error);
                                // Leaves the pass partway. The loop begins again and m_allUpdates
                                // is cleared, dropping lists already gathered.
                                goto L_LOOP_END;
                            }
                            else
                                if (list_www.isDone && list_www.text != null)
                                {
                                    string content1 = list_www.text.Replace("\r", string.Empty);
									
									Debug.LogWarning(updatefiles[i]+" : "+content1);                                    
									addUpdateList(updatefiles[i], content1);
                                }
                        }
                    }
                }
					
					//calculate all down file
                    m_nNeedDownLoadResNum = 0;
					m_nNeedDownLoadResLen = 0;
                    // Counts the files, and their lengths, that this pass may download, honoring
                    // the tech filter. This fixes the denominators for progress.
                    for (int i = 0; i < m_allUpdates.Count; i++)
                    {
                        UpdateGroup_t ul = m_allUpdates[i];
                        if (ul.files != null)
                        {
                            for (int j = 0; j < ul.files.Count; j++)
                            {
                                if (GroupTeach != null && GroupTeach.Find(ul.files[j].name) == null)
                                    continue;
                                m_nNeedDownLoadResNum++;
								m_nNeedDownLoadResLen += ul.files[j].nLen;
                            }
                        }
                    }
                     if (iup != null) iup(1, m_nNeedDownLoadResNum);
					 // Loaded bundles are released before any file under Res/ is overwritten.
					 Singleton<CAssetManager>.GetInstance().UnloadAssetBundles(true);
					 
					 Debug.LogWarning("m_allUpdates.Count = "+m_allUpdates.Count+";m_nNeedDownLoadResNum="+m_nNeedDownLoadResNum);
					 
                    while (true)
                    {
						
						float beginTime = 0;
						// Byte progress restarts on every download pass. Files that are already
						// valid add their nLen below, so the percentage can still reach 100.
						HttpManager.m_nCurDownLoadTotalLen = 0;
                        int resVersion = 0;
                        for (int i = 0; i < m_allUpdates.Count; i++)
                        {
                            UpdateGroup_t ul = m_allUpdates[i];
                            // The callback looks up finished files in m_cur_ul. The wait at the
                            // end of each group keeps its callbacks from landing after this
                            // changes.
                            m_cur_ul = ul;
                            if (ul.files != null)
                            {

                                for (int j = 0; j < ul.files.Count; j++)
                                {
                                    UpdateFile_t srcRes = ul.files[j];
                                    // When a later group lists the same name, this copy is marked
                                    // done and only the later group fetches it. For example, a
                                    // file in groups 0 and 2 is downloaded while processing group
                                    // 2.
                                    if (IsInNextGroup(m_allUpdates, i, srcRes))
                                    {
                                        srcRes.state = 1;
                                    }
                                    if (GroupTeach != null && GroupTeach.Find(srcRes.name) == null)
                                        continue;
                                    if (!IsResName(srcRes.name))
                                    {
                                        Debug.LogError("invalid res name: " + srcRes.name);
                                    }
                                    else if (!CheckFileState(srcRes))
                                    {
                                        // The download goes to Res/name.temp. It gets its real
                                        // name only when CheckFileState later promotes it.
                                        string dstFn = C_RES + srcRes.name+C_TEMP;
                                        string url = partUrl+srcRes.name;
										Debug.LogWarning("dstFn="+dstFn+";Count=" + ul.files.Count+";j="+j);
                                        m_nCurDownLoadNum++;
										beginTime = Time.realtimeSinceStartup;
										TSingleton<HttpDownLoadMgr>.GetInstance().requestGetFile(
                                            url, dstFn, _OnDownloadResUpdateSuc, false);
										
                                        // With a limit of 2, the first request leaves the count at
                                        // 1 and continues. The second raises it to 2 and waits
                                        // frames here until a callback lowers it.
                                        while ((m_nCurDownLoadNum >= m_nMaxDownLoadNum) || NeedExit())
                                        {
											if(m_nNeedDownLoadResLen > 0)
											{
												// Byte-based rate: for example, 300 of 1200 bytes
												// gives 25.
												m_nRate = (int)((float)HttpManager.m_nCurDownLoadTotalLen/m_nNeedDownLoadResLen*100f);
                                         		 if (iup != null) iup(2, (HttpManager.m_nCurDownLoadTotalLen*100)/m_nNeedDownLoadResLen);
											}
											else
											{
                                            	m_nRate = (m_nIsDownLoadResNum * 100) / m_nNeedDownLoadResNum;
											}
                                            yield return 0;
                                        }
										
                                    }
                                    else
                                    {
                                    	
										if(m_nNeedDownLoadResLen > 0)
										{
											HttpManager.m_nCurDownLoadTotalLen += srcRes.nLen;
											m_nRate = (int)((float)HttpManager.m_nCurDownLoadTotalLen/m_nNeedDownLoadResLen*100f);
                                         		 if (iup != null) iup(2, (HttpManager.m_nCurDownLoadTotalLen*100)/m_nNeedDownLoadResLen);
										}
										else
										{
                                        	m_nRate = (m_nIsDownLoadResNum * 100) / m_nNeedDownLoadResNum;
										}
                                        Debug.LogWarning("no down : check ok for "+srcRes.name);
                                        yield return 0;
										
                                    }
                                    m_nIsDownLoadResNum++;

                                }
                                while (m_nCurDownLoadNum > 0)
                                {
                                    yield return 0;
                                }
                                // Saved only after every request for this group has called back,
                                // so the file states on disk include the callback results.
                                // resVersion ends up taken from the last group that has a file
                                // list.
                                ul.SaveUpdateGroup(DataRootPath() + C_RES);
                                resVersion = GetResVersion(ul);
                            }
                        }

                        // Both conditions are needed: no verification failures reported by
                        // callbacks, and every file checking out on disk.
                        if (m_error_down.Count == 0 && CheckAllFileState())
                        {
                            m_state = 1;
							
							oldver = newVer;
							// A tech-only pass does not record the list version, so a later full
							// update still runs. The resource version is stored either way.
							if(!bDownTechRes)
                            PlayerPrefs.SetInt(
                                GAME_UPDATELIST_VER_OLD,
                                oldver);

                            PlayerPrefs.SetInt(GameExtractSystem.PREF_RES_KEY, resVersion);
                            break;
                        }
                        else
                        {
                            Debug.LogError("m_error_down = "+m_error_down.Count);
                            // Callback failures trigger a full repeat pass, in which only files
                            // that still fail are requested. Failures found only by
                            // CheckAllFileState end the loop without storing any version.
                            if (m_error_down.Count > 0)
                            {
                                m_error_down.Clear();
                                yield return 0;
                            }
                            else break;
                        }
                    }

                    // && binds before ||: with no packer update and shaders loaded, it finishes at
                    // once; otherwise a successful ReinitAssetManager also finishes. Any other
                    // result wipes the cached lists and repeats the whole update.
                    if (!bNeedUpdatePacker && CheckShader() || ReinitAssetManager(true))
                        break;
                    else
                    {
                        DelAllUpdateListFiles();
                        yield return 0;
                    }

            L_LOOP_END:
                ;
            }

            if (iup != null) iup(3, 0);
			Debug.LogWarning("Update finish: oldver="+oldver+";newVer="+newVer+";bNeedUpdatePacker="+bNeedUpdatePacker);
			yield return 0;
        }


        /// <summary>
        /// Zeroing both prefs stops doUpdate's early exit (unless the advertised version is 0) and
        /// makes CurUpdateListVer fall back to m_VersionCode. The file is then reset to state 0 in
        /// every in-memory group and every saved list that contains it.
        /// </summary>
        public void MarkFileNeedUpdate(string filename)
        {
                    Debug.LogWarning("MarkFileNeedUpdate: filename= " + filename);
                    PlayerPrefs.SetInt(GAME_UPDATELIST_VER_OLD, 0);
                    PlayerPrefs.SetInt(GameExtractSystem.PREF_RES_KEY, 0);
			int i;
			UpdateGroup_t ug = null;
            for ( i = 0; i < m_allUpdates.Count; i++)
            {
                ug = m_allUpdates[i];
                if (ug.files != null)
                {
                    UpdateFile_t file = ug.Find(filename);
                    if (file != null)
                    {
                        Debug.LogWarning("MarkFileNeedUpdate: need update ul= " + ug.fn);
                        file.state = 0;
                    }
                }
            }
            
            string[] allfile = System.IO.Directory.GetFiles(DataRootPath() + C_RES, "*.txt", System.IO.SearchOption.AllDirectories);
            if ((allfile != null) && (allfile.Length > 0))
            {
                for (int j = 0; j < allfile.Length; j++)
                {
                    // Backslashes are turned into forward slashes before the name is taken.
                    string ugname = CFileManager.GetFullName(allfile[j].Replace("\\", "/"));
                    _MarkFileNeedUpdate_HDD(ugname, filename);
                }
            }

        }

        /// <summary>
        /// Only saved lists whose name starts with "Update_" are changed. The file's state is reset
        /// to 0 and the list is written back. Returns true when a list was modified.
        /// </summary>
        bool _MarkFileNeedUpdate_HDD(string ugname, string filename)
        {
            bool bNeedUpdateHDDList = ugname.StartsWith("Update_");
            Debug.LogWarning("_MarkFileNeedUpdate_HDD:  filename=" + filename + ";bNeed=" + bNeedUpdateHDDList);
            if (!bNeedUpdateHDDList) return false;
            UpdateGroup_t ul = UpdateGroup_t.LoadUpdateGroup(DataRootPath() + C_RES, ugname);
            if (ul != null)
            {
                UpdateFile_t file = ul.Find(filename);
                if (file != null)
                {
                    Debug.LogWarning("_MarkFileNeedUpdate_HDD: ugname= " + ugname);
                    file.state = 0;
                    ul.SaveUpdateGroup(DataRootPath() + C_RES);
                    return true;
                }
            }
            return false;
        }


        public void DelAllUpdateListFiles()
        {
            // m_VersionCode is reset, so the next pass no longer skips lists as already installed.
            m_VersionCode.Parse(null);
            DirectoryInfo folder = new DirectoryInfo(GameExtractSystem.GetPersistentDataPath());
            if (folder != null && folder.Exists)
            {
                // GetFiles with no search option reads only the top folder. Any name containing
                // ".txt" is deleted, including names where it is not the extension.
                FileInfo[] txtfis = folder.GetFiles();
                for (int i = 0; i < txtfis.Length; i++)
                {
                    if (txtfis[i].Name.IndexOf(".txt") >= 0)
                    {
                        System.IO.File.Delete(txtfis[i].FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Shared across calls so the previous shader bundle can be unloaded before reloading, and
        /// so CheckShader can test it.
        /// </summary>
        static CAssetBundleInfo m_pShaderInfo = null;

        /// <summary>
        /// Reloads the resource packer info and the shader bundle. When the bundle data fails to
        /// load, it re-extracts and reloads: the do-while tests 0&lt;3, 1&lt;3, 2&lt;3 and 3&lt;3,
        /// giving four attempts. If every attempt fails, the shader file is marked for download and
        /// false is returned. A null info or a non-bundle entry returns true.
        /// </summary>
        public static bool ReinitAssetManager(bool bEnableObb = false)
        {
            Singleton<CAssetManager>.GetInstance().LoadResourcePackerInfoSet();

            string ShaderAsset = "Shaders.unity3d";
            if (m_pShaderInfo != null)
                m_pShaderInfo.UnloadAssetBundle(true);
            m_pShaderInfo = Singleton<CAssetManager>.GetInstance().LoadAssetBundle(ShaderAsset);
            if (m_pShaderInfo != null)
                if (m_pShaderInfo.m_isAssetBundle && m_pShaderInfo.m_assetBundle == null)
                {
                    int nDecompressRetryCount = 0;
                    do
                    {
                        m_pShaderInfo.UnloadAssetBundle(true);
                        Singleton<GameExtractSystem>.GetInstance().ExtractOneFile(ShaderAsset, bEnableObb);
                        m_pShaderInfo = Singleton<CAssetManager>.GetInstance().LoadAssetBundle(ShaderAsset);
                        if (m_pShaderInfo.m_assetBundle != null)
                        {
                            break;
                        }
                    } while (nDecompressRetryCount++ < 3);

                    if (m_pShaderInfo.m_assetBundle == null)
                    {
                        GameUpdateSystem.GetInstance().MarkFileNeedUpdate(ShaderAsset);
                        return false;
                    }
                }
            return true;
        }

        public static bool CheckShader()
        {
            return m_pShaderInfo != null && m_pShaderInfo.m_assetBundle != null;
        }

        /// <summary>
        /// Searches only the groups after index i for the same file name.
        /// </summary>
        bool IsInNextGroup(List<UpdateGroup_t> allUpdates, int i, UpdateFile_t srcRes)
        {
            i++;
            for (; i < allUpdates.Count; i++)
            {
                if (allUpdates[i].Find(srcRes.name) != null)
                {
                    Debug.LogWarning("IsInNextGroup :"+allUpdates[i].fn+";"+srcRes.name);
                    return true;
                }
            }
            return false;
        }

        bool NeedExit()
        {
            // Always false, so the throttle loop waits only on the in-flight count.
            return false;
        }

        UpdateGroup_t m_cur_ul = null;
        /// <summary>
        /// Names of downloaded files that failed verification in the current pass. Filled by the
        /// callback and cleared before each repeat.
        /// </summary>
        List<string> m_error_down = new List<string>();

        /// <summary>
        /// model is treated as the destination path string. The in-flight count is lowered at the
        /// end whether or not the file matched the current group.
        /// </summary>
        void _OnDownloadResUpdateSuc(object model, object param)
        {
				if(param is HttpManager)
			    {
					HttpManager http = (HttpManager)param;
					Debug.LogWarning("_OnDownloadResUpdateSuc: HttpManager="+http.assetName+";model="+model);
				}
            if (model != null)
            {
                // Stripping the suffix and folder recovers the list name, for example
                // "Res/a.bin.temp" becomes "a.bin".
                string assert_fn = GetPurlAssetName((string)model);
                if (m_cur_ul != null)
                {
                    UpdateFile_t dd = m_cur_ul.Find(assert_fn);
                    if (dd != null)
                    {
                        // Verification here also promotes the .temp file to its real name.
                        bool is_ok = CheckFileState(dd);
						if(is_ok)
						{
                            if (assert_fn.IndexOf(CAssetBundleInfoSet.s_assetBundleInfoSetFileName) != -1)
                                bNeedUpdatePacker = true;
                            else if (CheckIsConfig(assert_fn))
                                m_isConfigUpdated = true;
						}
						else
						{
							m_error_down.Add(assert_fn);
						}
                    }
                }
            }
            _OnDownloadResUpdateImp(model as string);
        }

        string GetPurlAssetName(string model)
        {
            string fn = model.Replace(C_TEMP, string.Empty);
            fn = fn.Replace(C_RES, string.Empty);
            return fn;
        }
        void _OnDownloadResUpdateImp(string model)
        {
            DevDebug.Log("_OnDownloadResUpdateImp：" + model);
            m_nCurDownLoadNum--;
        }
    }
}
