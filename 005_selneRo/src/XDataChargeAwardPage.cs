/*
 * A page with no fields that binds its GameObject to CodeUpdateManager when Awake runs.
 */
using UnityEngine;

public class XDataChargeAwardPage : XDataNGUIBasePanel
{

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
