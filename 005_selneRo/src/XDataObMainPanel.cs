/*
 * Holds the panel root and menu objects, and registers them with CodeUpdateManager under the type
 * name on Awake.
 */
using UnityEngine;

public class XDataObMainPanel : XDataNGUIBasePanel
{
    public Transform panelRoot;
    public GameObject[] menus;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
