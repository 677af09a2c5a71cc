using UnityEngine;

/// <summary>
/// A button component with no fields that binds to CodeUpdateManager on Awake.
/// </summary>
public class XDataRecordVideoButton : MonoBehaviour {

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
