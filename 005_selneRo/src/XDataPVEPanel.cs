/*
 * A panel that binds its GameObject to CodeUpdateManager in Awake; its Start has no body.
 */
using UnityEngine;

public class XDataPVEPanel : XDataNGUIBasePanel
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

    void Start()
    {

    }
}
