/*
 * Recruit menu panel with three GameObject lists: the menu buttons and their on and off flag
 * objects. Awake binds it under its type name.
 */
using System.Collections.Generic;
using UnityEngine;

public class XDataRecruitMenuPanel : XDataNGUIBasePanel
{
	public List<GameObject> obj_RecruitMenuButtonList;

	public List<GameObject> obj_RecruitMenuButtonOnFlagList;

	public List<GameObject> obj_RecruitMenuButtonOffFlagList;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
