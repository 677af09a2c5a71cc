/*
 * Holds a map root and a map1v1 object, and registers its class name on Awake.
 */
using UnityEngine;
//小地图管理器
public class XDataMiniMapManager : MonoBehaviour {

    public GameObject mapRoot;
    public GameObject map1v1;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	
}
