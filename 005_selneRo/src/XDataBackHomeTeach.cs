using UnityEngine;

/// <summary>
/// A tutorial step component for returning home. It only registers with the hot-update manager.
/// </summary>
public class XDataBackHomeTeach : MonoBehaviour {
	// Use this for initialization
	
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
