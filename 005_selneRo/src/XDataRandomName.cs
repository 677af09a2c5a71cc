using UnityEngine;

/// <summary>
/// Scene values of the random-name button: the name input it fills. It registers under its class name.
/// </summary>
public class XDataRandomName : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public UIInput _nameInput;
}
