using UnityEngine;

/// <summary>
/// Holds a price object, a return button and a content label, and binds to CodeUpdateManager by
/// type name on Awake.
/// </summary>
public class XDataBuyMessagePanel : XDataNGUIBasePanel
{
    public GameObject price;
    public GameObject returnBtn;
    public UILabel content;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
