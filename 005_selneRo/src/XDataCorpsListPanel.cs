using UnityEngine;
using selneRo;

///<summary>
///for script generate ingore
///</summary>
public class XDataCorpsListPanel : XDataNGUIBasePanel
{
    /// <summary>
    /// Only a logo object and icon texture.
    /// </summary>
    public GameObject logo;
    public UITexture icon;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
