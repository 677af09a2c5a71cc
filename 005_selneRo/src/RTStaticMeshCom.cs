/*
 * At Start, combines the static meshes under this object into a static batch.
 */
using UnityEngine;

public class RTStaticMeshCom : MonoBehaviour {

    void Start()
    {
        UnityEngine.StaticBatchingUtility.Combine(this.gameObject);
    }
}
