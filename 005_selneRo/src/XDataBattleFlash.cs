using UnityEngine;

/// <summary>
/// It only registers with the hot-update manager on wake.
/// </summary>
public class XDataBattleFlash : MonoBehaviour {
	// Use this for initialization
	
    void Awake()
    {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
