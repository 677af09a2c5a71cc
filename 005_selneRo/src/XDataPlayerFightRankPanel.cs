/*
 * Panel with a scroll view and a separate myFight object outside the list. Awake binds it under
 * its type name.
 */
using UnityEngine;

public class XDataPlayerFightRankPanel : XDataNGUIBasePanel
{
	public UIScrollView scrollView;
	public GameObject myFight;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
