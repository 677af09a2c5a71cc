/*
 * Panel deriving from XDataNGUIBasePanel that only registers its class name on Awake.
 */
using UnityEngine;
public class XDataGMPanel : XDataNGUIBasePanel
{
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
