using UnityEngine;

/// <summary>
/// 所有特殊的提示显示界面继承此类
/// 直接显示
/// </summary>
public class XDataNGUIBasePanel : MonoBehaviour
{
    /// <summary>
    /// Shared base for the notice panels.
    /// </summary>
    public GameObject[] UIObjects;
    /// <summary>
    /// -1 is the default when no show sound is set.
    /// </summary>
    public int showSoundID = -1;
    /// <summary>
    /// Subclasses define their own Awake with the same bind call.
    /// </summary>
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }
}
