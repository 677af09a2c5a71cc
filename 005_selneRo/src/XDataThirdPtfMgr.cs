using UnityEngine;

/// <summary>
/// A component with no fields that binds to CodeUpdateManager on Awake.
/// </summary>
public class XDataThirdPtfMgr : MonoBehaviour
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {

    }
}
