/*
 * New-gem list panel with an OK button and a scroll view; bound in Awake.
 */
using UnityEngine;

public class XDataGemNewListPanel : XDataNGUIBasePanel
{
    public GameObject okBtn;

    public UIScrollView scrollView;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
