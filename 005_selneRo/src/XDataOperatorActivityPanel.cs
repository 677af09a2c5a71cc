/*
 * A panel with no fields that binds to CodeUpdateManager under its type name on Awake.
 */
using UnityEngine;

public class XDataOperatorActivityPanel : XDataNGUIBasePanel
{
    
    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
