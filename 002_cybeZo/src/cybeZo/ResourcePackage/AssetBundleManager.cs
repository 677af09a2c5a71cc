/*
 * Keeps a table of bundle records read from Version.xml and a second cache table, and downloads
 * requested bundles one at a time. Load picks a record, wraps it in a package and appends it to a
 * list. The package at the head of the list is downloaded by a coroutine, which invokes the
 * package's callback, removes it and starts the next one. LoadHashtable fills the local table that
 * Load searches. Only the first instance to run Awake becomes Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;

//资源包管理器，负责记录所有的资源包,并且记录是来自本地还是服务器
namespace cybeZo.ResourcePackage
{
    public class AssetBundleManager : MonoBehaviour,IDisposable
    {
        public static AssetBundleManager Instance;//资源管理器单例

        private Hashtable _assetHashtable = new Hashtable();//保存本地存放的资源
        private Hashtable _cacheHashtable = new Hashtable();//保存缓存区中的资源
        private ArrayList _pkgArrayList = new ArrayList();//保存下载资源的列表

        private int _serverPatchsVersion = 0;

        public void Awake()
        {
            // A second manager destroys its own game object at once, so Instance keeps pointing at
            // the first one, which persists across scene loads.
            if (Instance != null)
            {
                DestroyImmediate(this.gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
        }

        public void Dispose()
        {

        }

        //传入所需要的资源的key,通过资源管理器加载它的返回值
        public AssetBundlePkg Load(string bundleKey)
        {
            AssetBundleData data = GetAssetBundleData(bundleKey);
            if (data == null)
            {
                return null;
            }

            // The package is handed back at once, and callers attach a callback to it to receive
            // the bundle.
            AssetBundlePkg pkg = new AssetBundlePkg(data.Key, data.FullPath, data.Version);
            _pkgArrayList.Add(pkg);
            Debug.Log("the arraylist count is:\t" + _pkgArrayList.Count);
            // Only a list that was empty starts a download. Otherwise the running chain reaches
            // this package when the ones ahead of it finish.
            if (_pkgArrayList.Count == 1)
            {
                LoadNext();
            }
            return pkg;
        }

        public void LoadHashtable()
        {
            XmlDocument xmldoc = new XmlDocument();
            string pathURI = "file://" + Application.streamingAssetsPath + "/Version.xml";
            xmldoc.Load(pathURI);

            // Each child of the root becomes a Local record keyed by its key attribute. A repeated
            // key makes Hashtable.Add throw, and a missing or non-numeric version makes
            // Convert.ToInt32 throw.
            foreach (XmlElement element in xmldoc.DocumentElement)
            {
                Debug.Log(element);
                AssetBundleData data = new AssetBundleData();
                if (data != null)
                {
                    data.Key = element.GetAttribute("key");
                    data.Version = Convert.ToInt32(element.GetAttribute("version"));
                    data.target = AssetBundleData.Target.Local;

                    _assetHashtable.Add(data.Key, data);
                }
            }
        }

        public int ServerPatchsVersion
        {
            get { return _serverPatchsVersion; }
            set { _serverPatchsVersion = value; }
        }


        //内部方法，通过key获取到对应的版本信息
        private AssetBundleData GetAssetBundleData(string key)
        {
            AssetBundleData local = _assetHashtable[key] as AssetBundleData;
            AssetBundleData cache = _cacheHashtable[key] as AssetBundleData;

            // When both tables hold the key, the cache record wins only on a strictly higher
            // version. For example, cache 3 over local 2 picks the cache, while equal versions
            // pick local.
            if (local != null && cache != null)
            {
                if (cache.Version > local.Version)
                {
                    return cache;
                }
                else
                {
                    return local;
                }
            }

            if (local != null)
            {
                return local;
            }

            if (cache != null)
            {
                return cache;
            }

            return null;
        }

        //内部方法，下载资源包
        private IEnumerator StartDownload(AssetBundlePkg pkg)
        {
            // Passing the version lets the cache reuse a stored copy only for that same version.
            // The loop then polls every 0.1 seconds until the request is done.
            WWW www = WWW.LoadFromCacheOrDownload(pkg.URL, pkg.Version);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
            pkg.Bundle = www.assetBundle;
            // The callback must read assets from the bundle during the call. Unload(false) runs
            // right after it and keeps only the assets already loaded. With no callback the bundle
            // is only unloaded. A failed download is logged and the callback is skipped.
            if (pkg.Bundle != null)
            {
                if (pkg.assetBundleResponds != null)
                {
                    pkg.assetBundleResponds.Invoke(pkg);
                }
                pkg.Bundle.Unload(false);
            }
            else
            {
                Debug.LogError(www.error);
            }
            yield return www;

            // The finished package is removed from the head before LoadNext, so the next call
            // starts the package behind it.
            _pkgArrayList.Remove(pkg);
            LoadNext();
        }

        //下载下一个所需的包，实现类似队列
        private void LoadNext()
        {
            if (_pkgArrayList.Count < 1)
            {
                return;
            }

            AssetBundlePkg pkg = _pkgArrayList[0] as AssetBundlePkg;
            StartCoroutine(StartDownload(pkg));
        }
    }
}
