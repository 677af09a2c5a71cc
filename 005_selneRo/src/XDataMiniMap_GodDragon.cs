using UnityEngine;

/// <summary>
/// 这里是地图上的小BOSS蓝buff，红buff 分辨大小BOSS
/// </summary>
public class XDataMiniMap_GodDragon : MonoBehaviour
{
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        // No fields. Binds under the runtime type name so logic can find the dragon marker.
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
