/*
 * Package list panel with a single root transform. Awake binds it under its type name.
 */
using UnityEngine;

public class XDataPackageListPanel : XDataNGUIBasePanel
{
    public Transform root;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
