using UnityEngine;

/// <summary>
/// Holds roots for the target button, mask, arrow and frame, plus tip and frame labels for a
/// newcomer guide overlay. On Awake it passes its runtime type name and GameObject to
/// CodeUpdateManager's bind.
/// </summary>
public class XDataNewComerTeachPanel : XDataNGUIBasePanel
{
    public GameObject TargetButtonRoot;
    public GameObject MaskRoot;
    public GameObject ArrowRoot;
    public GameObject Arrow;
    public GameObject Tips;
    public UILabel TipsLabel;
    public GameObject FrameRoot;
    public GameObject TopFrame;
    public GameObject ButFrame;
    public UILabel TopLabel;
    public UILabel ButLabel;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
