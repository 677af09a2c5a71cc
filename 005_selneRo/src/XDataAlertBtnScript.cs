using UnityEngine;

/// <summary>
/// Scene values of an alert's button: whether it is the yes button. It registers under its class name.
/// </summary>
public class XDataAlertBtnScript : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public bool isYes;
}
