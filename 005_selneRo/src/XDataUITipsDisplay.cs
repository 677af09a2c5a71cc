using UnityEngine;

/// <summary>
/// Holds a UITipsTypeDefine value and a button, and binds to CodeUpdateManager by type name on
/// Awake.
/// </summary>
public class XDataUITipsDisplay : MonoBehaviour {
    public UITipsTypeDefine type;  // 引导的类型
    public GameObject button;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
