using UnityEngine;

/// <summary>
/// Holds a content label, a UIToggle and three buttons for a disclaimer dialog, and binds to
/// CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataMessageDisclaimerPanel : XDataNGUIBasePanel
{
    public UILabel content;
    public UIToggle toggle;
    public GameObject OkButton;
    public GameObject OkButton2;
    public GameObject CancelButton;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
