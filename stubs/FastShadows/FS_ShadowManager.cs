// Stand-in for the Fast Shadows asset: the manager batching every enabled simple shadow into
// one mesh object. No geometry is built; the mesh object exists while shadows do.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The one shadow manager; ShadowMesh is the batched shadows' mesh, null with none.</summary>
public partial class FS_ShadowManager : MonoBehaviour
{
    static FS_ShadowManager s_Manager;

    readonly List<FS_ShadowSimple> m_Shadows = new List<FS_ShadowSimple>();

    public MeshFilter ShadowMesh;

    public static FS_ShadowManager Manager()
    {
        if (s_Manager == null)
        {
            s_Manager = new GameObject("FS_ShadowManager").AddComponent<FS_ShadowManager>();
        }
        return s_Manager;
    }

    public void RegisterShadow(FS_ShadowSimple shadow)
    {
        if (!m_Shadows.Contains(shadow))
        {
            m_Shadows.Add(shadow);
        }
        if (ShadowMesh == null)
        {
            GameObject go = new GameObject("ShadowMesh");
            go.transform.parent = transform;
            ShadowMesh = go.AddComponent<MeshFilter>();
        }
    }

    public void UnregisterShadow(FS_ShadowSimple shadow)
    {
        m_Shadows.Remove(shadow);
        if (m_Shadows.Count == 0 && ShadowMesh != null)
        {
            Destroy(ShadowMesh.gameObject);
            ShadowMesh = null;
        }
    }
}
