// Stand-in for the Fast Shadows asset: a blob shadow under a unit. It draws nothing; while
// enabled it is counted by the shadow manager, which keeps the batched shadow mesh.
using UnityEngine;

/// <summary>A unit's simple shadow; enabling it adds it to the shadow batch.</summary>
public partial class FS_ShadowSimple : MonoBehaviour
{
    void OnEnable()
    {
        FS_ShadowManager.Manager().RegisterShadow(this);
    }

    void OnDisable()
    {
        FS_ShadowManager.Manager().UnregisterShadow(this);
    }
}
