using UnityEngine;

/// <summary>
/// A scene component with no fields that binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataOffLineHallScene : MonoBehaviour {
    void Awake()
	{
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	}
}
