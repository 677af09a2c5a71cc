/*
 * Mini-map object holding frame and icon sprites, and registers its class name on Awake.
 */
using UnityEngine;

public class XDataMiniMap_Tower : XDataBaseMiniMapObject
{

    public UISprite Frame;
    public UISprite Icon;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
