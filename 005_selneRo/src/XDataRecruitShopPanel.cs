/*
 * Recruit shop panel with a scroll view and a popup object. Awake binds it under its type name.
 */
using UnityEngine;

public class XDataRecruitShopPanel : XDataNGUIBasePanel
{
	
	public UIScrollView scrollView;
	public GameObject popup;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
	
}
