/*
 * Extends XDataBaseBattleMap without adding fields; Awake registers the subclass name.
 */
using UnityEngine;
// 这里是地图上的BOSS
public class XDataMiniMap_God : XDataBaseBattleMap{
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }

}
