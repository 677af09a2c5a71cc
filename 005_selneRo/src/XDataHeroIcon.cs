using UnityEngine;

/// <summary>
/// Scene values of a hero icon on the create-master screen. It registers under its class name.
/// </summary>
public class XDataHeroIcon : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public UISprite icon;
    public GameObject normalObject;
    public GameObject lightObject;
}
