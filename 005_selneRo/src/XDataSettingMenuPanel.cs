/*
 * Derives from XDataBaseMenuPanel. It holds page and menu roots, the menu items, a return button,
 * a replay red point, a contact object and up and down tags. Bound on Awake.
 */
using UnityEngine;


public class XDataSettingMenuPanel : XDataBaseMenuPanel
{
    public GameObject pageRoot;
    public GameObject[] menuItems;
    public GameObject menuRoot;
    public GameObject returnBtn;
    public GameObject replayRedPoint;
    public GameObject contact;
    public GameObject upTag;
    public GameObject downTag;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
