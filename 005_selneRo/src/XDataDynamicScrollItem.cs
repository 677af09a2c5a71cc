using UnityEngine;

/// <summary>
/// Holds a UIWidget and a size as two floats, and binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataDynamicScrollItem : MonoBehaviour
{
    /// <summary>
    /// 容器
    /// </summary>
    public UIWidget widget;
    /// <summary>
    /// Width and height are stored on their own; this class does not read them from widget.
    /// </summary>
    public float width;
    public float height;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
