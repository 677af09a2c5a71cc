/*
 * Store card panel with a scroll view. Awake binds it under its type name.
 */
using UnityEngine;

public class XDataStoreCardPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
