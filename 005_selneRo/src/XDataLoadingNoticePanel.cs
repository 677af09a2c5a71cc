/*
 * Panel holding a background widget and a content label; Awake passes its type name and object to
 * CodeUpdateManager's bind.
 */
using UnityEngine;

//之前状态的进入下一个状态的界面-持续显示
//分为两个部分：
//当前在做的事情
//提示提示
public class XDataLoadingNoticePanel : XDataNGUIBasePanel
{
    public UIWidget background;//动态调整长度
    public UILabel content;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
    
}
