/*
 * Loads Unity asset bundles on demand and shares each bundle among the resource paths that map to
 * it. Each requested path gets an AbCacheInfo in the AbCacheInfoMgr singleton, while the bundle
 * lives in an AbInfoData keyed by the model key from getModelKey, with a shared reference count.
 * An AbResLoadTask fills an AbCacheInfoGroup, then runs LoadResAsset coroutines on its
 * BaseAbResLoad host, at most two at once. Each coroutine reuses or downloads the bundle,
 * optionally pools the GameObject, and fires the queued callbacks. Clearing groups or the manager
 * releases entries, and a bundle is unloaded when its count reaches zero.
 */
using ICSharpCode.SharpZipLib.BZip2;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AbMgr
{
	/// <summary>
	/// One requested resource path and the callbacks waiting for it. It is keyed by its full path
	/// in AbCacheInfoMgr, while the bundle data it uses is shared by model key.
	/// </summary>
	public class AbCacheInfo
	{
		public string resName;

		/// <summary>
		/// Combined delegate that receives the loaded bundle once in doPostLoad and is then
		/// dropped; addAction does not skip duplicates, unlike addCB.
		/// </summary>
		private UnityEngine.Events.UnityAction<AssetBundle> actionCB;

		public short usedNum = 0;

		// How many AbCacheInfoGroups (loading tasks) hold this entry; the last one to let go releases it.
		public short groupNum = 0;

		/// <summary>
		/// String callbacks that receive the path when the load finishes. The list is created
		/// lazily by addCB and cleared after each doPostLoad, so each registration fires at most
		/// once.
		/// </summary>
		public List<cybeZo.NotifyHandlerString> listCallBack = null;

		public bool Match(string key)
		{
			// Exact comparison with the full path, not with the model key.
			return resName != null && resName == key;
		}

		public void Dump()
		{
			
		}

		/// <summary>
		/// Maps a resource path to the key of the bundle holding it, using the second-to-last
		/// segment as the model name. For example "Hero/Animations/Foo/idle" gives "Hero/Role_Foo",
		/// "Effect/Fire/hit" gives "Effect/Effect_Fire" and "Weapons/Sword/obj" gives
		/// "Weapons/Weapon_Sword". Any other path is returned unchanged. The tests run in this
		/// order, so a path containing both "Hero/Animations" and "Effect/" takes the Hero form.
		/// </summary>
		public static string getModelKey(string path)
		{
			string[] key = path.Split('/');
            
			string model = path;
			
			if (path.Contains("Hero/Animations"))
			{
				model = "Hero/Role_" + key[key.Length - 2];
			}
			else if (path.Contains("Effect/"))
			{
				// The prefix is the path's first segment, which is "Effect" only when the path
				// starts with it.
				model = key[0] + "/" + key[0] + "_" + key[key.Length - 2];
			}
			else if (path.Contains("Weapons/"))
			{
				model = key[0] + "/Weapon_" + key[key.Length - 2];
			}

			return model;
		}

		/// <summary>
		/// Last path segment, used as the asset name inside the bundle; "Effect/Fire/hit" gives
		/// "hit".
		/// </summary>
		string getObjKey()
		{
			string [] tempData = resName.Split('/');
			if (tempData.Length > 0)
			{
				return tempData[tempData.Length-1];
			}
			return "";
		}

		public string getModelKey()
		{
			return getModelKey(resName);
		}

		public bool canEnterPostLoad()
		{
			return true;
		}

		/// <summary>
		/// Runs once the bundle for this path is present. When bSetPool is set and the bundle has a
		/// main asset, the object named by the last segment is loaded as a GameObject and stored in
		/// GameObjectCacheMgr under the full path. Callbacks still fire through doPostLoad when the
		/// main asset is missing; only missing bundle data skips them.
		/// </summary>
		public void onPostLoad(bool bSetPool)
		{
			AbInfoData info = AbCacheInfoMgr.Instance.GetAbInfoData(resName);

			if(info != null && info.ab != null)
			{
				if (info.ab.mainAsset != null)
				{
					if(bSetPool)
					{
						Object res = info.ab.Load(getObjKey(), typeof(GameObject));
						if(res != null)
						{
							cybeZo.TSingleton<galvaTra.MemCache.GameObjectCachePool.GameObjectCacheMgr>.GetInstance().SetObject(resName, res);
						}
					}
				}
				else
				{
					DevDebug.LogError("pInfo.ab.mainAsset == null" + resName);
				}

				doPostLoad(resName, info.ab);
			}
			else
			{
				DevDebug.LogError("LoadResAsset : not found pathAb:" + resName);
			}
		}

		/// <summary>
		/// Fires and clears the queued callbacks. The string callbacks receive path. The bundle
		/// callback is invoked only when data exists for the model key, but it is dropped either
		/// way.
		/// </summary>
		public void doPostLoad(string path, AssetBundle src)
		{
			AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(resName);
			// Keeps the shared record pointing at the bundle just delivered.
			if (data != null && data.ab != src)
			{
				data.ab = src;
			}

			if(listCallBack != null)
			{
				for(int i=0; i< listCallBack.Count; i++)
				{
					if(listCallBack[i] != null)
					{
						listCallBack[i](path);
					}
				}
				// Cleared after the pass so that a later load of the same entry does not repeat
				// these callbacks.
				listCallBack.Clear();
			}

			if(actionCB != null)
			{
				if(data != null)
				{
					actionCB(data.ab);
				}
				actionCB = null;
			}
		}

		public void addAction(UnityEngine.Events.UnityAction<AssetBundle> act)
		{
			if(actionCB == null)
			{
				actionCB = act;
			}
			else
			{
				actionCB = (UnityEngine.Events.UnityAction<AssetBundle>)System.Delegate.Combine(actionCB, act);
			}
		}

        /// <summary>
        /// Adds the callback unless an equal delegate is already queued.
        /// </summary>
        public void addCB(cybeZo.NotifyHandlerString callBackFun)
        {
            if (listCallBack == null)
            {
                listCallBack = new List<cybeZo.NotifyHandlerString>();
            }

            for (int i = 0; i < listCallBack.Count; i++)
            {
                if (listCallBack[i] == callBackFun)
                {
                    return;
                }
            }
            listCallBack.Add(callBackFun);
        }

        /// <summary>
        /// Drops the callbacks before unloading so that nothing fires for a released entry.
        /// </summary>
        public void Release()
        {
            if(listCallBack != null)
            {
                listCallBack.Clear();
            }
            if(actionCB != null)
            {
                actionCB = null;
            }
            impUnload();
        }

        /// <summary>
        /// Acts only while the entry is still registered under its path. It decrements the model
        /// key's shared count; at zero the bundle is unloaded with Unload(false), which leaves
        /// already loaded objects alive, the WWW is disposed and the record removed.
        /// AbCacheInfoMgr.Remove then takes the entry out of the dictionary before calling Release
        /// again, so that nested call finds no entry here and stops.
        /// </summary>
        private void impUnload()
        {
            AbCacheInfo info = AbCacheInfoMgr.Instance.Find(resName);
            if (info != null)
            {
                AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(resName);
                if (data != null)
                {
                    data.refCount--;
                    if (data.refCount == 0)
                    {
                        if (data.ab != null)
                        {
                            data.ab.Unload(false);
                            data.ab = null;
                        }
                        if (data.pWWW != null)
                        {
                            data.pWWW.Dispose();
                            data.pWWW = null;
                        }
                        AbCacheInfoMgr.Instance.RemoveInfoData(resName);
                    }
                }

                AbCacheInfoMgr.Instance.Remove(resName);
            }
        }

        /// <summary>
        /// Gets or creates the entry by full path. A new entry is registered through
        /// AbCacheInfoMgr.Add, which also adds a reference to the shared bundle data. An existing
        /// entry is reused and only gets the callbacks appended.
        /// </summary>
        public static AbCacheInfo NewCacheAb(string resName, cybeZo.NotifyHandlerString callBackFun, UnityEngine.Events.UnityAction<AssetBundle> act2)
        {
            AbCacheInfo abInfo = AbCacheInfoMgr.Instance.Find(resName);
            if (abInfo == null)
            {
                abInfo = new AbCacheInfo();
                abInfo.resName = resName;

                AbCacheInfoMgr.Instance.Add(resName, abInfo);
            }

            if (callBackFun != null)
            {
                abInfo.addCB(callBackFun);
            }

            if(act2 != null)
            {
                abInfo.addAction(act2);
            }

            return abInfo;
        }

    }

    /// <summary>
    /// Bundle state per model key, shared by every path mapping to it; for example "Effect/Fire/a"
    /// and "Effect/Fire/b" both use "Effect/Effect_Fire".
    /// </summary>
    public class AbInfoData
    {
        /// <summary>
        /// Download handle kept until the reference count reaches zero, when it is disposed.
        /// </summary>
        public WWW pWWW = null;
        //refcountNew
        public int refCount = 0;
        //0没有
        //1正在加载
        //2加载完成
        public short isLoading = 0;

        public AssetBundle ab = null;
    }

    /// <summary>
    /// Process-wide registry with two tables: entries by full path in m_dictABs and shared bundle
    /// data by model key in m_dictAbInfo.
    /// </summary>
    public class AbCacheInfoMgr
    {
        private Dictionary<string, AbCacheInfo> m_dictABs = new Dictionary<string, AbCacheInfo>();
        public static AbCacheInfoMgr Instance = new AbCacheInfoMgr();
        private Dictionary<string, AbInfoData> m_dictAbInfo = new Dictionary<string, AbInfoData>();
        public AbInfoData GetAbInfoData(string resName)
        {
            string key = AbCacheInfo.getModelKey(resName);
            AbInfoData data = null;
            m_dictAbInfo.TryGetValue(key, out data);
            return data;
        }

        /// <summary>
        /// Adds one reference to the model key's record, creating it with a count of 1 on first
        /// use.
        /// </summary>
        public void AddInfoData(string resName)
        {
            AbInfoData data = GetAbInfoData(resName);
            if (data != null)
            {
                data.refCount++;
            }
            else
            {
                data = new AbInfoData();
                data.refCount = 1;
                m_dictAbInfo.Add(AbCacheInfo.getModelKey(resName), data);
            }
        }

        public void RemoveInfoData(string resName)
        {
            m_dictAbInfo.Remove(AbCacheInfo.getModelKey(resName));
        }

        public AbCacheInfo Find(string key)
        {
            AbCacheInfo ac = null;
            m_dictABs.TryGetValue(key, out ac);
            return ac;
        }

        /// <summary>
        /// The entry leaves the dictionary before Release runs, so the Release and impUnload chain
        /// ends instead of coming back here.
        /// </summary>
        public void Remove(string key)
        {
            AbCacheInfo ac = Find(key);

            if (ac != null)
            {
                m_dictABs.Remove(key);

                ac.Release();
            }
        }

        /// <summary>
        /// Counts a reference on the shared data before registering. Dictionary.Add throws on a
        /// path already present, and NewCacheAb calls this only after Find misses.
        /// </summary>
        public void Add(string key, AbCacheInfo ac)
        {
            Instance.AddInfoData(key);
            m_dictABs.Add(key, ac);
        }

        private static void ClearListAbCacheInfo(List<AbCacheInfo> list)
        {
            for (int i = list.Count - 1; i >= 0; --i)
            {
                list[i].Release();
            }

            list.Clear();
        }

        /// <summary>
        /// Copies the entries first because each Release removes its entry from m_dictABs, which
        /// would break a foreach over the dictionary. FS.UnloadUnusedAssets runs after all of them
        /// are released.
        /// </summary>
        public void Clear()
        {
            if (m_dictABs.Count > 0)
            {
                List<AbCacheInfo> delABs = new List<AbCacheInfo>();

                foreach (KeyValuePair<string, AbCacheInfo> bb in m_dictABs)
                {
                    delABs.Add(bb.Value);
                }

                ClearListAbCacheInfo(delABs);
            }

            cybeZo.FS.UnloadUnusedAssets();
        }

        public void Dump()
        {
            Debug.LogError("==================AbCacheInfoMgr::Dump==================");
            foreach (KeyValuePair<string, AbCacheInfo> bb in m_dictABs)
            {
                bb.Value.Dump();
            }
        }
    }

	/// <summary>
	/// Entries that one loading task holds, in load order. Each entry's groupNum counts the groups
	/// holding it, so a shared entry survives until the last group clears.
	/// </summary>
	public class AbCacheInfoGroup
	{
		protected List<AbCacheInfo> m_listCacheInfo = new List<AbCacheInfo>();

		public int Count()
		{
			return m_listCacheInfo.Count;
		}

		public AbCacheInfo Get(int index)
		{
			// Past the end returns null, which autoLoadList treats as nothing left to start.
			if (index >= m_listCacheInfo.Count)
				return null;

			return m_listCacheInfo[index];
		}

		public AbCacheInfo findCacheInfo(string key)
		{
			for (int i = 0; i < m_listCacheInfo.Count; ++i)
			{
				if (m_listCacheInfo[i].Match(key))
					return m_listCacheInfo[i];
			}
			return null;
		}

		/// <summary>
		/// With bCheck, an entry already in this group is skipped, so groupNum is counted once per
		/// group.
		/// </summary>
		public void Add(AbCacheInfo info, bool bCheck)
		{
			if (bCheck)
			{
				var check = m_listCacheInfo.Find(data => data == info);
				if (check != null)
					return;
			}

			m_listCacheInfo.Add(info);
			info.groupNum++;
		}

		/// <summary>
		/// An entry another task still holds is only let go by this group; the last group releases it.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < m_listCacheInfo.Count; ++i)
			{
				if (--m_listCacheInfo[i].groupNum <= 0)
				{
					m_listCacheInfo[i].Release();
				}
			}

			m_listCacheInfo.Clear();
		}

        /// <summary>
        /// Looks the path up in this group first; when it is found, the existing entry is returned
        /// and the given callbacks are not attached. Otherwise it gets or creates the global entry
        /// and adds it without a duplicate check, since the lookup just missed.
        /// </summary>
        public AbCacheInfo Add(string resName, cybeZo.NotifyHandlerString callBackFun, UnityEngine.Events.UnityAction<AssetBundle> actionCB)
        {
            AbCacheInfo info = findCacheInfo(resName);
            if (info == null)
            {
                info = AbCacheInfo.NewCacheAb(resName, callBackFun, actionCB);
                Add(info, false);
            }

            return info;
        }

        public void setCB(cybeZo.NotifyHandlerString callBackFun)
        {
            for (int i = 0; i < m_listCacheInfo.Count; i++)
            {
                m_listCacheInfo[i].addCB(callBackFun);
            }
        }
    }

    /// <summary>
    /// One preload job. Paths are queued into m_MainList, beginPreLoad starts up to maxCoLoadingNum
    /// coroutines, and each completion starts the next until every entry has reported back.
    /// </summary>
    public class AbResLoadTask
    {
        private const int maxCoLoadingNum = 2;
        /// <summary>
        /// Shared counter that gives each task a distinct id, starting at 1.
        /// </summary>
        private static int s_TaskID = 1;
        public int m_TaskId = 0;
        private BaseAbResLoad m_LoadAgent = null;
        public AbCacheInfoGroup m_MainList = new AbCacheInfoGroup();
        public bool _mainFinished = false;
        private int _numNeedLoaded = 0;
        private int _numLoaded = 0;
        private int _indexLoad = 0;
        private int coLoadingNum = 0;
        /// <summary>
        /// When set, loaded objects are not pooled and the group is kept after the last load
        /// instead of being cleared.
        /// </summary>
        public bool bOnlyLoad = false;

        public AbResLoadTask(BaseAbResLoad pp)
        {
            m_LoadAgent = pp;
            m_TaskId = s_TaskID++;
        }

        /// <summary>
        /// A marker file under the project data folder switches bundle loading off; without it,
        /// bundle mode is on.
        /// </summary>
        public static bool IsAbMode()
        {
            if(File.Exists(Application.dataPath+"/EditorAb/Tmp/IsNotAbMode.txt"))
            {
                return false;
            }

            return true;
        }


        public void clearPreLoad()
        {
            m_MainList.Clear();
        }

        public void resetPreLoad()
        {
            _mainFinished = false;
            _numNeedLoaded = 0;
            _numLoaded = 0;
            coLoadingNum = 0;
        }

        public void SetPreLoadData(string path)
        {
            SetPreLoadData(path, null);
        }

        public void SetPreLoadData(string path, cybeZo.NotifyHandlerString nf)
        {
            AbCacheInfo pInfo = m_MainList.Add(path, nf, null);
            if (pInfo == null)
            {
                return;
            }
        }

        public AbCacheInfo findMainLoad(string path)
        {
            return m_MainList.findCacheInfo(path);
        }

        /// <summary>
        /// Starts the entry at _indexLoad. Once the index is past the end it does nothing, so later
        /// completions simply end the chain.
        /// </summary>
        public void autoLoadList(AbCacheInfoGroup cic, cybeZo.NotifyHandlerString callBackFun)
        {
            AbCacheInfo abInfo = cic.Get(_indexLoad);

            if (abInfo == null)
            {
                return;
            }

            coLoadingNum++;
            _indexLoad++;
            m_LoadAgent.StartCoroutine(LoadResAsset(abInfo, callBackFun));
        }

        /// <summary>
        /// Resets the counters and starts at most maxCoLoadingNum loads. With five entries, indices
        /// 0 and 1 start here and completions start 2, 3 and 4.
        /// </summary>
        public void beginPreLoadList(AbCacheInfoGroup cic, cybeZo.NotifyHandlerString callBackFun)
        {
            _numLoaded = 0;
            _indexLoad = 0;
            coLoadingNum = 0;

            _numNeedLoaded = cic.Count();
            if (_numNeedLoaded > 0)
            {
                for (int i = 0; i < _numNeedLoaded && i < maxCoLoadingNum; ++i)
                {
                    autoLoadList(cic, callBackFun);
                }
            }
        }

        /// <summary>
        /// Completion callback for each main-list load. When the loaded count reaches the list
        /// size, the task is finished and, unless bOnlyLoad is set, the group is cleared, releasing
        /// entries no other group holds. Otherwise the freed slot starts the next entry.
        /// </summary>
        protected void OnNotifyMainComplete(string strPath)
        {
            coLoadingNum--;
            ++_numLoaded;
            if (_numLoaded >= m_MainList.Count())
            {
                _mainFinished = true;
                if (!bOnlyLoad)
                {
                    clearPreLoad();
                }
            }
            else
            {
                autoLoadList(m_MainList, OnNotifyMainComplete);
            }
        }

        public void beginPreLoad()
        {
            // Without bundle mode nothing is loaded and the task reports finished at once.
            if(!IsAbMode())
            {
                _mainFinished = true;
                return;
            }
            _mainFinished = false;
            beginPreLoadMain();
        }

        protected void beginPreLoadMain()
        {
            beginPreLoadList(m_MainList, OnNotifyMainComplete);
            // True at once for an empty list (0 >= 0). It is also true when loads finished inside
            // StartCoroutine because their bundle was already present, since a coroutine runs
            // synchronously up to its first yield.
            _mainFinished = _numLoaded >= _numNeedLoaded;
        }

        //协同加入资源管理，资源加载的协同
        System.Collections.IEnumerator LoadResAsset(AbCacheInfo pInfo, cybeZo.NotifyHandlerString callBackFun)
        {
            // Bundle data is looked up by model key, so paths sharing a bundle share this state; a
            // missing record is created here with one reference.
            AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(pInfo.resName);
            if (data == null)
            {
                AbCacheInfoMgr.Instance.AddInfoData(pInfo.resName);
                data = AbCacheInfoMgr.Instance.GetAbInfoData(pInfo.resName);
            }
            if (data == null || data.ab == null)
            {
                // Another coroutine is loading the same model key, so this one waits a frame at a
                // time instead of starting a second download.
                while (data.isLoading == 1)
                {
                    yield return null;
                }

                if (data.ab == null && data.isLoading != 1)
                {
                    // Builds the URL from the chosen directory and the model key;
                    // "Effect/Fire/hit" becomes the directory plus "Effect/Effect_Fire.unity3d".
                    // The version from GetResVer lets LoadFromCacheOrDownload reuse Unity's cached
                    // copy for the same version and download again for a new one.
                    string model = pInfo.getModelKey();
                    int newVer = cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().GetResVer(model);
                    string dirEffect = BaseAbResLoad.cacheDir(model);
                    string pathAb = dirEffect + model +".unity3d";
                    // Set before yielding so that concurrent coroutines for this key wait in the
                    // loop above.
                    data.isLoading = 1;
                    data.pWWW = WWW.LoadFromCacheOrDownload(pathAb, newVer);
                    yield return data.pWWW;
                    data.isLoading = 2;
                    data.ab = data.pWWW.assetBundle;
                }
            }

            while (!pInfo.canEnterPostLoad())
            {
                yield return null;
            }
            // Objects are pooled only when the task is not in load-only mode.
            pInfo.onPostLoad(!bOnlyLoad);

            if (callBackFun != null)
            {
                // Reports completion to the task, for example OnNotifyMainComplete, after the
                // entry's own callbacks have fired.
                callBackFun(pInfo.resName);
            }
        }

    }

    /// <summary>
    /// MonoBehaviour that hosts the loading coroutines and chooses the bundle directory.
    /// </summary>
    public class BaseAbResLoad : MonoBehaviour
    {
        protected System.Collections.Generic.List<AbResLoadTask> m_AbResLoadTasks = new List<AbResLoadTask>();
        public static string m_dirResOut = null;
        public static string m_dirResIn = null;
        /// <summary>
        /// Returns the outer directory when ABDependenceDataMgr says the model needs outer
        /// resources and m_dirResOut is set; otherwise it returns m_dirResIn, which is null until
        /// assigned.
        /// </summary>
        public static string cacheDir(string model)
        {
            if (cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().NeedUseOutRes(model) && m_dirResOut != null)
            {
                return m_dirResOut;
            }
            return m_dirResIn;
        }
        public delegate void NotifyHandlerAudioClip(string resPath, AudioClip res);
        public delegate void NotifyHandlerTextAsset(TextAsset text, string path);
    }
}
