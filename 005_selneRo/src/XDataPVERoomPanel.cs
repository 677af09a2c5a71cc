/*
 * A room panel that binds its GameObject to CodeUpdateManager in Awake; its Start has no body.
 */
using UnityEngine;

public class XDataPVERoomPanel : XDataNGUIBasePanel
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

    void Start()
    {

    }
}
