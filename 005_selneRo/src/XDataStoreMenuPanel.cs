/*
 * Derives from XDataBaseMenuPanel and holds the menu items, a popup object and a panel root. Bound
 * on Awake.
 */
using UnityEngine;


public class XDataStoreMenuPanel : XDataBaseMenuPanel
{
    public GameObject[] menuItems;
    public GameObject popupObj;
    public GameObject panelRoot;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
