/*
 * Holds one CD number label and registers its class name on Awake.
 */
using UnityEngine;

public class XDataCDTimePanel : MonoBehaviour {

    public UILabel lbCDNum;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
