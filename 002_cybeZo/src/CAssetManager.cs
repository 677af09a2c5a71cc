using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Finds resources: from the package that the asset-bundle table names for a path when one is
/// there, else from the file a hot update wrote under Res/, else from Resources. Text and binary
/// files asked for as a plain Object come back as a CBinaryObject holding their bytes.
/// </summary>
public class CAssetManager
{
    private CAssetBundleInfoSet m_assetBundleInfoSet = new CAssetBundleInfoSet();
    private DictionaryView<string, CAsset> m_cachedAssets = new DictionaryView<string, CAsset>();

    /// <summary>
    /// Where the table and the package files are kept.
    /// </summary>
    public static string AssetBundleDir
    {
        get { return Application.persistentDataPath + "/Res/"; }
    }

    public void Init()
    {
        UnloadAssetBundles(true);
        m_cachedAssets.Clear();
        LoadResourcePackerInfoSet();
    }

    /// <summary>
    /// Reads the asset-bundle table (AssetBundleInfoSet.bytes) when there is one, and builds its
    /// key map.
    /// </summary>
    public void LoadResourcePackerInfoSet()
    {
        m_assetBundleInfoSet.Dispose();
        string path = AssetBundleDir + CAssetBundleInfoSet.s_assetBundleInfoSetFileName;
        if (!File.Exists(path))
        {
            return;
        }
        byte[] data = File.ReadAllBytes(path);
        int offset = 0;
        m_assetBundleInfoSet.Read(data, ref offset);
        m_assetBundleInfoSet.CreateResourceMap();
    }

    /// <summary>
    /// Opens the package whose file is fileName; null when the table has none.
    /// </summary>
    public CAssetBundleInfo LoadAssetBundle(string fileName)
    {
        for (int i = 0; i < m_assetBundleInfoSet.m_assetBundleInfosAll.Count; ++i)
        {
            CAssetBundleInfo info = m_assetBundleInfoSet.m_assetBundleInfosAll[i];
            if (info.m_path == fileName)
            {
                info.LoadAssetBundle(AssetBundleDir);
                return info;
            }
        }
        return null;
    }

    public void UnloadAssetBundles(bool unloadAllLoadedObjects)
    {
        for (int i = 0; i < m_assetBundleInfoSet.m_assetBundleInfosAll.Count; ++i)
        {
            m_assetBundleInfoSet.m_assetBundleInfosAll[i].UnloadAssetBundle(unloadAllLoadedObjects);
        }
    }

    /// <summary>
    /// Always gives a CAsset; its m_content is null when the resource is not found. needCached
    /// keeps the result for the next call; unloadBelongedAssetBundleAfterLoaded closes the
    /// package once the asset is taken from it.
    /// </summary>
    public CAsset GetResource(string fullPathInResources, Type resourceContentType, AssetType_e resourceType, bool needCached, bool unloadBelongedAssetBundleAfterLoaded)
    {
        string key = fullPathInResources + "|" + resourceContentType.FullName;
        CAsset asset = null;
        if (m_cachedAssets.TryGetValue(key, out asset) && asset.m_content != null)
        {
            return asset;
        }

        asset = new CAsset();
        asset.m_path = fullPathInResources;
        asset.m_type = resourceContentType;

        UnityEngine.Object content = null;
        CAssetBundleInfo info = m_assetBundleInfoSet.GetResourceBelongedPackerInfo(fullPathInResources);
        if (info != null)
        {
            bool wasLoaded = info.IsAssetBundleLoaded();
            info.LoadAssetBundle(AssetBundleDir);
            if (info.m_assetBundle != null)
            {
                content = info.m_assetBundle.Load(Path.GetFileName(fullPathInResources), resourceContentType);
                if (unloadBelongedAssetBundleAfterLoaded && !wasLoaded)
                {
                    info.UnloadAssetBundle(false);
                }
            }
        }
        if (content == null)
        {
            content = _LoadUpdatedFile(fullPathInResources, resourceContentType);
        }
        if (content == null)
        {
            content = Resources.Load(fullPathInResources, resourceContentType);
        }

        TextAsset text = content as TextAsset;
        if (text != null && resourceContentType != typeof(TextAsset))
        {
            CBinaryObject binary = ScriptableObject.CreateInstance<CBinaryObject>();
            binary.name = text.name;
            binary.m_data = text.bytes;
            content = binary;
        }
        asset.m_content = content;

        if (needCached && content != null)
        {
            m_cachedAssets[key] = asset;
        }
        return asset;
    }

    /// <summary>
    /// The file a hot update wrote for the path (AssetBundleDir + path, any extension but the
    /// download's .temp and .zip), read over the one in Resources: its bytes as a CBinaryObject, or
    /// a TextAsset when one is asked for; null when there is none.
    /// </summary>
    private static UnityEngine.Object _LoadUpdatedFile(string fullPathInResources, Type resourceContentType)
    {
        if (resourceContentType != typeof(UnityEngine.Object) && resourceContentType != typeof(TextAsset))
        {
            return null;
        }
        string dir = Path.GetDirectoryName(AssetBundleDir + fullPathInResources);
        if (!Directory.Exists(dir))
        {
            return null;
        }
        string[] files = Directory.GetFiles(dir, Path.GetFileName(fullPathInResources) + ".*");
        for (int i = 0; i < files.Length; ++i)
        {
            string ext = Path.GetExtension(files[i]);
            if (ext != ".temp" && ext != ".zip" && Path.GetFileNameWithoutExtension(files[i]) == Path.GetFileName(fullPathInResources))
            {
                if (resourceContentType == typeof(TextAsset))
                {
                    return new TextAsset(File.ReadAllText(files[i]));
                }
                CBinaryObject binary = ScriptableObject.CreateInstance<CBinaryObject>();
                binary.name = Path.GetFileName(fullPathInResources);
                binary.m_data = File.ReadAllBytes(files[i]);
                return binary;
            }
        }
        return null;
    }
}
