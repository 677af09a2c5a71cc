/*
 * Component with no fields; its Awake only registers its class name.
 */
using UnityEngine;
// 这里是地图上的箭头
public class XDataMiniMap_Move : MonoBehaviour {

    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
