using UnityEngine;

/// <summary>
/// Extends XDataBaseMessage with a cancel button and label, two button icons and a cooldown label,
/// and binds to CodeUpdateManager by type name.
/// </summary>
public class XDataMessageSwapCheckPanel : XDataBaseMessage
{
    public GameObject ButtonCancel;
    public UILabel CancelLabel;

    public UISprite buttonOKIcon;
    public UISprite buttonCancelIcon;
    public UILabel lbCancelCD;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
