using UnityEngine;

/// <summary>
/// Extends XDataBaseMessage with a cancel button, its label and an icon root, and binds to
/// CodeUpdateManager by type name.
/// </summary>
public class XDataMessageCheckPanel : XDataBaseMessage
{
    public GameObject ButtonCancel;
    public UILabel CancelLabel;

    public GameObject objIconRoot;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
