using UnityEngine;

/// <summary>
/// 头顶出现的物品名字
/// </summary>
public class XDataItemNamePanel : XDataNGUIBasePanel
{
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        // Binds under the runtime type name.
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {
    }
}
