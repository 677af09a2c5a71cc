/*
 * Holds the set of asset bundle records that is read from and written to a binary buffer. The
 * layout is three header strings, then a short count of top-level records, and each record reads
 * its own subtree. Read keeps the top-level records in one list and every record in a second,
 * flattened list, with each parent placed before its children. CreateResourceMap must run after
 * Read, because it builds the key lookup from the flattened list and GetResourceBelongedPackerInfo
 * only searches that lookup.
 */
using System;
using UnityEngine;
using System.IO;

public class CAssetBundleInfoSet
{
    public static string s_assetBundleInfoSetFileName = "AssetBundleInfoSet.bytes";

    /// <summary>
    /// resource put in树形结构里.
    /// </summary>
    public ListView<CAssetBundleInfo> m_assetBundleInfosInTreeStruct = new ListView<CAssetBundleInfo>();

    /// <summary>
    /// 全部记录下来的资源引用. all records of package resource.
    /// </summary>
    public ListView<CAssetBundleInfo> m_assetBundleInfosAll = new ListView<CAssetBundleInfo>();

    /// <summary>
    /// key是assetkey ,ListView<CAssetBundleInfo>里面存储多个对包资源信息引用.
    /// </summary>
    private DictionaryView<string, ListView<CAssetBundleInfo>> m_assetMap = new DictionaryView<string, ListView<CAssetBundleInfo>>();
    public string m_version;
    public string m_publish;
    public string m_vfsPath;
    
    public void Dispose()
    {
        // Walks the flattened list, so nested records are unloaded as well as top-level ones.
        for (int i = 0; i < m_assetBundleInfosAll.Count; ++i)
        {
            if (m_assetBundleInfosAll[i].IsAssetBundleLoaded())
            {
                m_assetBundleInfosAll[i].UnloadAssetBundle(false);
            }

            m_assetBundleInfosAll[i] = null;
        }
        m_assetBundleInfosInTreeStruct.Clear();
        m_assetBundleInfosAll.Clear();
        m_assetMap.Clear();
    }

    /// <summary>
    /// Only the record passed here enters the tree list, while its descendants go only to the
    /// flattened list. For example, a root with children A and B, where A has child C, adds one
    /// tree entry and four flattened entries in the order root, A, C, B.
    /// </summary>
    private void AddResourcePackerInfo(CAssetBundleInfo resourceInfo)
    {
        m_assetBundleInfosInTreeStruct.Add(resourceInfo);

        m_assetBundleInfosAll.Add(resourceInfo);
        for (int i = 0; i < resourceInfo.m_children.Count; ++i)
        {
            _AddResourcePackerInfoAll(resourceInfo.m_children[i]);
        }
    }
    private void _AddResourcePackerInfoAll(CAssetBundleInfo resourceInfo)
    {
        m_assetBundleInfosAll.Add(resourceInfo);
        for (int i = 0; i < resourceInfo.m_children.Count; ++i)
        {
            _AddResourcePackerInfoAll(resourceInfo.m_children[i]);
        }
    }

    public void Read(byte[] data, ref int offset)
    {
        m_version = CMemoryManager.ReadString(data, ref offset);
        m_publish = CMemoryManager.ReadString(data, ref offset);
        m_vfsPath = CMemoryManager.ReadString(data, ref offset);

        // The count is stored as a short, so Write's cast must keep it within short range for the
        // data to read back correctly.
        int count = CMemoryManager.ReadShort(data, ref offset);
        // Clearing first makes a repeated Read replace the records rather than append to them.
        m_assetBundleInfosInTreeStruct.Clear();
        m_assetBundleInfosAll.Clear();
        for (int i = 0; i < count; ++i)
        {
            CAssetBundleInfo resourceInfo = new CAssetBundleInfo(false);
            resourceInfo.Read(data, ref offset);
            AddResourcePackerInfo(resourceInfo);
        }
    }

    public void Write(byte[] data, ref int offset)
    {
        CMemoryManager.WriteString(m_version, data, ref offset);
        CMemoryManager.WriteString(m_publish, data, ref offset);
        CMemoryManager.WriteString(m_vfsPath, data, ref offset);

        CMemoryManager.WriteShort((short)m_assetBundleInfosInTreeStruct.Count, data, ref offset);
        for (int i = 0; i < m_assetBundleInfosInTreeStruct.Count; ++i)
        {
            m_assetBundleInfosInTreeStruct[i].Write(data, ref offset);
        }
    }

    public void Write(StreamWriter streamWriter)
    {
    }

    /// <summary>
    /// create resource map.
    /// </summary>
    public void CreateResourceMap()
    {
        // Uses the flattened list so that keys from nested records are mapped too.
        for (int i = 0; i < m_assetBundleInfosAll.Count; ++i)
        {
            CAssetBundleInfo pacakgeResInfo = m_assetBundleInfosAll[i];
            pacakgeResInfo.AddToResourceMap(m_assetMap);
        }
    }
    public CAssetBundleInfo GetResourceBelongedPackerInfo(string resourceKey)
    {
        ListView<CAssetBundleInfo> list = null;
        // If several records share a key, the first one with a loaded bundle wins, otherwise the
        // first listed. An unknown key or an empty list gives null.
        if (m_assetMap.TryGetValue(resourceKey, out list) && list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].IsAssetBundleLoaded())
                {
                    return list[i];
                }
            }

            return list[0];
        }
        return null;
    }
}
