/*
 * Holds a scroll view and a grid and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueAwardPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;
    public UIGrid grid;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
