using UnityEngine;
using selneRo;

///<summary>
///for script generate ingore
///</summary>
public class XDataChipExchangePanel : XDataNGUIBasePanel
{
    /// <summary>
    /// Popup is a separate object inside this panel, toggled by bound logic.
    /// </summary>
    public UIScrollView scrollView;                 //滚动视图
    public GameObject popup;                        //弹窗
    public GameObject returnBtn;                    //返回
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
