using UnityEngine;

/// <summary>
/// Overlays a single HUD Text on the screen.
/// </summary>

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
	/// <summary>
	/// Static, so there is one shared root. The most recent Awake wins if several HUDRoot objects
	/// exist.
	/// </summary>
	static public GameObject go;
	static public Transform cachedTrans;

    void Awake()
    {
            Debug.LogWarning("HUDRoot:Awake");
            go = gameObject;
            cachedTrans = transform;
    }

    void OnDestroy()
    {
        // Clears the fields even if another HUDRoot has replaced them since, so the shared root
        // becomes null.
        go = null;
        cachedTrans = null;
    }
}
