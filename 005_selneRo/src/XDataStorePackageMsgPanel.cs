/*
 * Package message panel with title and tips labels, a scroll view, price and own objects, a return
 * button and an unactiveReason label. Bound on Awake.
 */
using UnityEngine;

public class XDataStorePackageMsgPanel : XDataNGUIBasePanel
{
    public UILabel title;
    public UILabel tips;
    public UIScrollView scrollView;
    public GameObject price;
    public GameObject own;
    public GameObject returnBtn;
    public UILabel unactiveReason;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
