/*
 * Holds a maps root object and registers its class name on Awake.
 */
using UnityEngine;

public class XDataBattleBigMapMgr : MonoBehaviour {
    public GameObject mapsRoot;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
