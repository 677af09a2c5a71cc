/*
 * Panel deriving from XDataNGUIBasePanel with no fields of its own; Awake registers its runtime
 * class name.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;
/// <summary>
/// 头顶特效飘字
/// </summary>
public class XDataHPAlertPanel : XDataNGUIBasePanel
{

	/// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {
    }
}
