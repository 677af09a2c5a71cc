/*
 * Keeps a lightmap index and tiling offset for the first SkinnedMeshRenderer found under this
 * object. SaveSettings copies both values off that renderer into the serialized fields.
 * LoadSettings writes them back and is called from Start, which also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshLightmapSetting : MonoBehaviour
{
    public int lightmapIndex;
	public bool autoLoad = true;
    public Vector4 lightmapTilingOffset;

    public void SaveSettings()
    {
        SkinnedMeshRenderer mRender = GetComponentInChildren<SkinnedMeshRenderer>();
        if (mRender != null)
        {
            lightmapIndex = mRender.lightmapIndex;
            lightmapTilingOffset = mRender.lightmapTilingOffset;
            Debug.Log("lightmapTilingOffset..");
        }
        else
        {
            Debug.LogError("Missing SkinnedMeshRenderer...............");
        }
    }

    public void LoadSettings()
    {
        // When no renderer is found, nothing changes and nothing is logged, unlike SaveSettings.
        SkinnedMeshRenderer mRender = GetComponentInChildren<SkinnedMeshRenderer>();
        if (mRender != null)
        {
            mRender.lightmapIndex = lightmapIndex;
            mRender.lightmapTilingOffset = lightmapTilingOffset;
        }
    }
    int childCount;
    void Start()
    {
        childCount = transform.childCount;
        LoadSettings();
    }
}
