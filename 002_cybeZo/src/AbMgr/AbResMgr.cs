using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AbMgr
{
    /// <summary>
    /// The asset-bundle loader that CodeUpdateManager puts on its object: it runs AbResLoadTask
    /// lists of bundles (sounds, the config and Lua bundles, the data bundles of a language) and
    /// tells the caller when they are in.
    /// </summary>
    public class AbResMgr : BaseAbResLoad
    {
        private static AbResMgr s_instance = null;

        // Bundles that LoadCacheAb and LoadCacheModel have started, by name.
        private static Dictionary<string, AbCacheInfo> s_cacheLoadingDic = new Dictionary<string, AbCacheInfo>();

        public AbResLoadTask m_BattlePreLoadTask = null;
        public AbResLoadTask m_BattleHelperTask = null;

        public static AbResMgr Instance()
        {
            return s_instance;
        }

        void Awake()
        {
            s_instance = this;
            m_BattlePreLoadTask = new AbResLoadTask(this);
            m_BattleHelperTask = new AbResLoadTask(this);
            if (m_dirResIn == null)
            {
                m_dirResIn = cybeZo.FS.m_dirResIn;
            }
            if (m_dirResOut == null)
            {
                m_dirResOut = cybeZo.FS.m_dirResOut;
            }
        }

        void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }

        /// <summary>
        /// Loads the bundle of a sound and hands the clip (null when the bundle lacks it) to cb;
        /// the bundle stays loaded for the next play.
        /// </summary>
        public void LoadSoundAb(string res, NotifyHandlerAudioClip cb)
        {
            AbResLoadTask task = new AbResLoadTask(this);
            task.bOnlyLoad = true;
            task.SetPreLoadData(res, delegate(string path)
            {
                AudioClip clip = null;
                AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(path);
                if (data != null && data.ab != null)
                {
                    string[] names = path.Split('/');
                    clip = data.ab.Load(names[names.Length - 1], typeof(AudioClip)) as AudioClip;
                }
                if (cb != null)
                {
                    cb(path, clip);
                }
            });
            _Run(task, null, null);
        }

        /// <summary>
        /// Loads the config and Lua bundles, then calls nf with "configs".
        /// </summary>
        public void PreLoadConfigAb(cybeZo.NotifyHandlerString nf)
        {
            _Run(_NewTask(true, "configs", "LuaRoot"), nf, "configs");
        }

        /// <summary>
        /// Loads the UI bundle and the bundle of the language lan, then calls nf with lan.
        /// bOnlyLoad keeps them loaded after the task ends.
        /// </summary>
        public void LoadDataResAb(cybeZo.NotifyHandlerString nf, bool bOnlyLoad, string lan)
        {
            _Run(_NewTask(bOnlyLoad, "UI", "UI_Lan_" + lan), nf, lan);
        }

        /// <summary>
        /// A bundle already in gives it back at once (act is called too); otherwise its load is
        /// started, act is called with it when it is in, and null is returned.
        /// </summary>
        public AssetBundle LoadCacheAb(string name, UnityEngine.Events.UnityAction<AssetBundle> act)
        {
            return _LoadCache(name, null, act, true);
        }

        /// <summary>
        /// As LoadCacheAb, telling nf the bundle's name instead.
        /// </summary>
        public AssetBundle LoadCacheAb(string name, cybeZo.NotifyHandlerString nf)
        {
            return _LoadCache(name, nf, null, true);
        }

        /// <summary>
        /// A new instance of the model from the GameObject cache when it is there (or when
        /// resources are not in bundles); otherwise starts loading the model's bundle into the
        /// cache, tells nf when it is in, and returns null.
        /// </summary>
        public GameObject LoadCacheModel(string model, cybeZo.NotifyHandlerString nf)
        {
            galvaTra.MemCache.GameObjectCachePool.GameObjectCacheMgr cache = cybeZo.TSingleton<galvaTra.MemCache.GameObjectCachePool.GameObjectCacheMgr>.GetInstance();
            if ((!cybeZo.FS.IS_AB && !cybeZo.FS.IS_LitUpdate) || cache.IsInCachePool(model))
            {
                return cache.GetObject(model, Vector3.zero, true) as GameObject;
            }
            _LoadCache(model, nf, null, false);
            return null;
        }

        /// <summary>
        /// Sets each held bundle's request count (usedNum) back to 0.
        /// </summary>
        public static void CacheLoadingDic_ResetCount()
        {
            foreach (KeyValuePair<string, AbCacheInfo> info in s_cacheLoadingDic)
            {
                info.Value.usedNum = 0;
            }
        }

        /// <summary>
        /// Lets go of every bundle LoadCacheAb and LoadCacheModel hold.
        /// </summary>
        public static void CacheLoadingDic_Clear()
        {
            foreach (KeyValuePair<string, AbCacheInfo> info in s_cacheLoadingDic)
            {
                AbCacheInfoMgr.Instance.Remove(info.Key);
            }
            s_cacheLoadingDic.Clear();
        }

        /// <summary>
        /// Stops a task's loads and lets go of what it holds.
        /// </summary>
        public void StopTask(AbResLoadTask task)
        {
            if (task == null)
            {
                return;
            }
            task.clearPreLoad();
            task.resetPreLoad();
            m_AbResLoadTasks.Remove(task);
        }

        /// <summary>
        /// Stops every task (the battle ones too); bClearCache also lets go of every cached bundle.
        /// </summary>
        public void ClearResLoadTask(bool bClearCache)
        {
            List<AbResLoadTask> tasks = new List<AbResLoadTask>(m_AbResLoadTasks);
            for (int i = 0; i < tasks.Count; ++i)
            {
                StopTask(tasks[i]);
            }
            StopTask(m_BattlePreLoadTask);
            StopTask(m_BattleHelperTask);
            if (bClearCache)
            {
                CacheLoadingDic_Clear();
                AbCacheInfoMgr.Instance.Clear();
            }
        }

        /// <summary>
        /// Drops the loads in flight when the lobby is entered again.
        /// </summary>
        public void resetLoading()
        {
            StopAllCoroutines();
            ClearResLoadTask(false);
            CacheLoadingDic_ResetCount();
        }

        private AssetBundle _LoadCache(string name, cybeZo.NotifyHandlerString nf, UnityEngine.Events.UnityAction<AssetBundle> act, bool bOnlyLoad)
        {
            // An entry let go since (a model load ends by letting go) starts a new load.
            AbCacheInfo held = null;
            if (s_cacheLoadingDic.TryGetValue(name, out held) && AbCacheInfoMgr.Instance.Find(name) != held)
            {
                s_cacheLoadingDic.Remove(name);
                held = null;
            }
            if (held != null)
            {
                ++held.usedNum;
            }
            AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(name);
            if (data != null && data.ab != null)
            {
                if (nf != null)
                {
                    nf(name);
                }
                if (act != null)
                {
                    act(data.ab);
                }
                return data.ab;
            }

            AbCacheInfo info = AbCacheInfo.NewCacheAb(name, nf, act);
            if (held == null)
            {
                info.usedNum = 1;
                s_cacheLoadingDic.Add(name, info);
                AbResLoadTask task = new AbResLoadTask(this);
                task.bOnlyLoad = bOnlyLoad;
                task.m_MainList.Add(info, true);
                _Run(task, null, null);
            }
            return null;
        }

        private AbResLoadTask _NewTask(bool bOnlyLoad, params string[] paths)
        {
            AbResLoadTask task = new AbResLoadTask(this);
            task.bOnlyLoad = bOnlyLoad;
            for (int i = 0; i < paths.Length; ++i)
            {
                task.SetPreLoadData(paths[i]);
            }
            return task;
        }

        private void _Run(AbResLoadTask task, cybeZo.NotifyHandlerString nf, string arg)
        {
            m_AbResLoadTasks.Add(task);
            task.beginPreLoad();
            StartCoroutine(_WaitTask(task, nf, arg));
        }

        private IEnumerator _WaitTask(AbResLoadTask task, cybeZo.NotifyHandlerString nf, string arg)
        {
            while (!task._mainFinished)
            {
                yield return null;
            }
            m_AbResLoadTasks.Remove(task);
            if (nf != null)
            {
                nf(arg);
            }
        }
    }
}
