/*
 * Component with no fields; Awake registers its runtime class name.
 */
using UnityEngine;

public class XDataReliveCDMoveCamera : MonoBehaviour {

    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
