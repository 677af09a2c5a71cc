/*
 * Rank panel holding a list of XDataCommonHighLight menu items. Awake binds it under its type
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

using selneRo.Project.UIScript;

public class XDataRankMainPanel : XDataNGUIBasePanel
{
	public List<XDataCommonHighLight> MenuItemsList;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
