/*
 * No fields of its own; Awake hands its type name and object to CodeUpdateManager's bind.
 */
using UnityEngine;

public class XDataLoadingPanel : XDataNGUIBasePanel
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }
}
