/*
 * Keeps a scroll view reference and binds its GameObject to CodeUpdateManager when Awake runs.
 */
using UnityEngine;
using selneRo;

public class XDataLeaguePublishedCorpsPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
