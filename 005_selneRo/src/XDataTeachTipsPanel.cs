using UnityEngine;

/// <summary>
/// A tutorial tips panel. It only registers with the hot-update manager on wake.
/// </summary>
public class XDataTeachTipsPanel : MonoBehaviour {
    // Use this for initialization

    void Awake()
    {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
