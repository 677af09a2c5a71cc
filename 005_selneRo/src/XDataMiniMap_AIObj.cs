/*
 * Mini-map object holding a main sprite plus blue and red icon sprites, and registers its class
 * name on Awake.
 */
using UnityEngine;
// 这里是地图上获得buff的小人
public class XDataMiniMap_AIObj : XDataBaseMiniMapObject {

    public UISprite sprite;
    public UISprite blueIcon;
    public UISprite redIcon;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
