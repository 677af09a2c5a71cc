/*
 * Mission panel with a scroll view and an Animation reference. Awake binds it under its type name.
 */
using UnityEngine;

public class XDataRecruitMissionPanel : XDataNGUIBasePanel
{
	public UIScrollView mScrollView;

	public Animation mAnim;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
