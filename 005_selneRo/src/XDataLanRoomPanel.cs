/*
 * Keeps a scroll view reference and binds its GameObject to CodeUpdateManager in Awake under its
 * runtime type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;

public class XDataLanRoomPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
