/*
 * Mini-map object holding one icon sprite, and registers its class name on Awake.
 */
using UnityEngine;

public class XDataMiniMap_Camp : XDataBaseMiniMapObject {
    public UISprite Icon;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
