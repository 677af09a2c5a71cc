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

        public static AbResMgr Instance()
        {
            return s_instance;
        }

        void Awake()
        {
            s_instance = this;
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
