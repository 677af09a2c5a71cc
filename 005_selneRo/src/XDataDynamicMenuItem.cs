/// <summary>
/// DynamicMenuItem 某些菜单需要一定的VIP才能解锁，所以菜单的文字部份需要在两种模式下切换
/// </summary>

using UnityEngine;

public class XDataDynamicMenuItem : MonoBehaviour
{
    /// <summary>
    /// The selected and unselected labels are swapped by the bound logic.
    /// </summary>
    public UILabel selected;
    public UILabel unselected;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        // Binds under the runtime type name.
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
