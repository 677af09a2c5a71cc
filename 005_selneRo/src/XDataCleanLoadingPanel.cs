/*
 * Panel with two label references; Awake passes its type name and game object to
 * CodeUpdateManager's bind.
 */
using UnityEngine;

//清理加载界面
public class XDataCleanLoadingPanel : XDataNGUIBasePanel
{
    public UILabel labelPercent;
    public UILabel labelInfo;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }
}
