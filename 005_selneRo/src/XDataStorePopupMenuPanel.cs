/*
 * Two string arrays of hero and gem store types and an XDataPopupMenuPanel reference. Bound on
 * Awake.
 */
using UnityEngine;

public class XDataStorePopupMenuPanel : XDataNGUIBasePanel
{
    public string[] StoreHeroType;
    public string[] StoreGemType;
    public XDataPopupMenuPanel popupMenu;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
