/*
 * Empty Unity asset type with no fields or behaviour of its own.
 */
using UnityEngine;


namespace evvaRa.AssetBundle
{
    public class AssetBundleInfoData : ScriptableObject
    {
        public AssetBundleInfoData() { }
    }
}
