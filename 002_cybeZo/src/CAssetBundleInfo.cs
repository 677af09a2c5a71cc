using UnityEngine;

/// <summary>
/// One package of the asset-bundle table: its file, the assets it holds and the packages nested
/// under it. Read and Write keep one layout: path, is-bundle byte, flags, then the assets
/// (count, then file, extension, flags each) and the children (count, then each child).
/// </summary>
public class CAssetBundleInfo
{
    private static int s_loadedCount = 0;

    public string m_path;
    public bool m_isAssetBundle;
    public int m_flags;
    public ListView<AssetInfo_t> m_assets = new ListView<AssetInfo_t>();
    public ListView<CAssetBundleInfo> m_children = new ListView<CAssetBundleInfo>();
    public CAssetBundleInfo m_parent;
    public AssetBundle m_assetBundle;

    public CAssetBundleInfo(bool isAssetBundle)
    {
        m_isAssetBundle = isAssetBundle;
    }

    public void Read(byte[] data, ref int offset)
    {
        m_path = CMemoryManager.ReadString(data, ref offset);
        m_isAssetBundle = data[offset++] != 0;
        m_flags = CMemoryManager.ReadInt(data, ref offset);

        int assetCount = CMemoryManager.ReadShort(data, ref offset);
        m_assets.Clear();
        for (int i = 0; i < assetCount; ++i)
        {
            AssetInfo_t asset = new AssetInfo_t();
            asset.m_file = CMemoryManager.ReadString(data, ref offset);
            asset.m_extension = CMemoryManager.ReadString(data, ref offset);
            asset.m_flags = CMemoryManager.ReadInt(data, ref offset);
            m_assets.Add(asset);
        }

        int childCount = CMemoryManager.ReadShort(data, ref offset);
        m_children.Clear();
        for (int i = 0; i < childCount; ++i)
        {
            CAssetBundleInfo child = new CAssetBundleInfo(false);
            child.Read(data, ref offset);
            child.m_parent = this;
            m_children.Add(child);
        }
    }

    public void Write(byte[] data, ref int offset)
    {
        CMemoryManager.WriteString(m_path, data, ref offset);
        data[offset++] = (byte)(m_isAssetBundle ? 1 : 0);
        CMemoryManager.WriteInt(m_flags, data, ref offset);

        CMemoryManager.WriteShort((short)m_assets.Count, data, ref offset);
        for (int i = 0; i < m_assets.Count; ++i)
        {
            CMemoryManager.WriteString(m_assets[i].m_file, data, ref offset);
            CMemoryManager.WriteString(m_assets[i].m_extension, data, ref offset);
            CMemoryManager.WriteInt(m_assets[i].m_flags, data, ref offset);
        }

        CMemoryManager.WriteShort((short)m_children.Count, data, ref offset);
        for (int i = 0; i < m_children.Count; ++i)
        {
            m_children[i].Write(data, ref offset);
        }
    }

    /// <summary>
    /// Files each asset of this package under its path (without extension), so the map lists
    /// every package that holds a key, each once.
    /// </summary>
    public void AddToResourceMap(DictionaryView<string, ListView<CAssetBundleInfo>> map)
    {
        for (int i = 0; i < m_assets.Count; ++i)
        {
            string key = m_assets[i].m_file;
            ListView<CAssetBundleInfo> list = null;
            if (!map.TryGetValue(key, out list))
            {
                list = new ListView<CAssetBundleInfo>();
                map.Add(key, list);
            }
            if (!list.Contains(this))
            {
                list.Add(this);
            }
        }
    }

    public bool IsAssetBundleLoaded()
    {
        return m_assetBundle != null;
    }

    /// <summary>
    /// Opens the package file under dir; a package that is no asset bundle opens nothing.
    /// </summary>
    public void LoadAssetBundle(string dir)
    {
        if (!m_isAssetBundle || m_assetBundle != null)
        {
            return;
        }
        m_assetBundle = AssetBundle.CreateFromFile(dir + m_path);
        if (m_assetBundle != null)
        {
            ++s_loadedCount;
        }
    }

    public void UnloadAssetBundle(bool unloadAllLoadedObjects)
    {
        if (m_assetBundle != null)
        {
            m_assetBundle.Unload(unloadAllLoadedObjects);
            m_assetBundle = null;
            --s_loadedCount;
        }
    }

    /// <summary>
    /// Logs how many packages are still open.
    /// </summary>
    public static void LogLoadRest()
    {
        DevDebug.Log("CAssetBundleInfo: asset bundles still loaded = " + s_loadedCount);
    }
}
