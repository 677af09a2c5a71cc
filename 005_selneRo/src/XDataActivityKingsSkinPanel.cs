/*
 * A panel with no fields that only registers its GameObject with CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataActivityKingsSkinPanel : XDataNGUIBasePanel
{
    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
