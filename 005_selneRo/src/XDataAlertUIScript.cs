using UnityEngine;

/// <summary>
/// Scene values of the alert dialog: its labels, buttons and background. It registers under its class name.
/// </summary>
public class XDataAlertUIScript : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public UILabel titleLabel;
    public UILabel textLabel;
    public UIButton sureBtn;
    public UIButton canceBtn;
    public UISprite bg;
}
