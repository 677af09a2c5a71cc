/*
 * Holds the key, version and location of one asset bundle, and turns them into a load path. A
 * local bundle gets the streaming-assets file prefix, a server bundle gets the server prefix, and
 * any other target value gets the bare key.
 */
using System;
using UnityEngine;

//package which store all data about an assetBundle
namespace cybeZo.ResourcePackage
{
    class AssetBundleData
    {
        //the asset bundle survive where,it may be locale or in server
        public enum Target
        {
            Local = 1,
            Server = 2,
        }

        private static string localAssetPath = "file://" + Application.streamingAssetsPath + "/";
        private static string serverAssetURL = "xx.xxx";

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// The path is built on every read from the current target and key, so changing either one
        /// changes the path. A null key leaves only the prefix.
        /// </summary>
        public string FullPath
        {
            get
            {
                switch (_target)
                {
                    case Target.Local:
                        return localAssetPath + _key;
                    case Target.Server:
                        return serverAssetURL + _key;
                    default:
                        return _key;
                }
            }
        }

        public Target target
        {
            get { return _target; }
            set { _target = value; }
        }

        private string _key = null;
        private int _version = 0;
        private Target _target = Target.Local;
    }
}
