/*
 * Weekly award message panel with title, tips, scroll view and OK button; bound in Awake.
 */
using UnityEngine;

public class XDataWeekAwardMsgPanel : XDataNGUIBasePanel
{
    public UILabel title;
    public UILabel tips;
    public UIScrollView scrollView;
    public GameObject okBtn;

    private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
