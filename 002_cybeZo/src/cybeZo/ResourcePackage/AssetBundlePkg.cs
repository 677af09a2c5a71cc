/*
 * Carries one bundle request through a download. The key, URL and version come from the
 * constructor, the manager fills Bundle, and the optional callback receives the package once the
 * bundle has loaded.
 */
using UnityEngine;

//资源包，它记录着key对应的资源的URL、版本号、bundle数据
namespace cybeZo.ResourcePackage
{
    public class AssetBundlePkg:System.Object
    {
        public AssetBundlePkg(string key, string url, int version)
        {
            this.key = key;
            this.url = url;
            this.version = version;
        }

        public AssetBundle Bundle
        {
            get { return bundle; }
            set { bundle = value; }
        }

        public string URL
        {
            get { return url; }
        }

        public int Version
        {
            get { return version; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public delegate void AssetBundlePkgRespond(AssetBundlePkg pkg);

        /// <summary>
        /// Set by the caller. The manager invokes it only when the downloaded bundle is not null.
        /// </summary>
        public AssetBundlePkgRespond assetBundleResponds;

        private AssetBundle bundle = null; 
        protected string url = null;    //如果是来自服务器的则记录一个URL
        protected string key = null;
        protected int version = 0;
    }
}
