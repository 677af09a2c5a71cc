/*
 * Panel with a scroll view and a separate myHero object outside the list. Awake binds it under its
 * type name.
 */
using UnityEngine;

public class XDataHeroFightRankPanel : XDataNGUIBasePanel
{
	public UIScrollView scrollView;
	public GameObject myHero;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
