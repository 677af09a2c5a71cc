/*
 * Declares no fields and only binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLanMode : XDataNGUIBasePanel
{
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
