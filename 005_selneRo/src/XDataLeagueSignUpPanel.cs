/*
 * Keeps a scroll view reference and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueSignUpPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
