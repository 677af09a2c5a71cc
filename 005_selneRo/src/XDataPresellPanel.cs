/*
 * Holds tip and time labels and a scroll view, and binds them to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataPresellPanel : XDataNGUIBasePanel
{
    public UILabel tip;
    public UILabel time;

    public UIScrollView scrollView;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
