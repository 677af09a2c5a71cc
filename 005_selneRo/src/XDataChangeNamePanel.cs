using UnityEngine;
using selneRo;

///<summary>
///for script generate ingore
///</summary>
public class XDataChangeNamePanel : XDataNGUIBasePanel
{
    /// <summary>
    /// Exposes no fields; all behaviour comes from whatever the update manager binds.
    /// </summary>
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }
}
