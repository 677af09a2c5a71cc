using UnityEngine;

/// <summary>
/// Scene values of the hidden GM button: the button held to open the GM panel and the one tapped before. It registers under its class name.
/// </summary>
public class XDataGMButton : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public GameObject btn;
    public GameObject btn2;
}
