/*
 * Holds a scroll view, a root transform and an own-rank object, and binds its GameObject to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueRankPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;
    public Transform root;
    public GameObject myRank;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
