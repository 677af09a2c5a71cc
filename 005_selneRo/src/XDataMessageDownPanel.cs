using UnityEngine;

/// <summary>
/// Holds cancel and down buttons, a checkbox with its mark, and a description label, and binds to
/// CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataMessageDownPanel : XDataNGUIBasePanel
{
    public GameObject ButtonCancel;
    public GameObject ButtonDown;
    public GameObject checkBox;
    public GameObject checkMark;
    public UILabel desc;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
