/*
 * Component with no fields whose only work is registering its class name on Awake.
 */
using UnityEngine;

public class XDataBattleMapWarn : MonoBehaviour {
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start () {
    }
}
