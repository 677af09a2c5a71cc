/*
 * Panel holding background and loading object references; Awake passes its type name and object to
 * CodeUpdateManager's bind.
 */
using UnityEngine;

//寻宝加载界面
public class XDataLoadingGrayPanel : XDataNGUIBasePanel
{
    public GameObject Background;
    public GameObject Loading;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
