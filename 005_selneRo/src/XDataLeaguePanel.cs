/*
 * Derives from XDataBaseMenuPanel, holds menu item objects and a panel root, and binds to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeaguePanel : XDataBaseMenuPanel
{
    public GameObject[] menuItems;
    public GameObject mPanelRoot;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
