/*
 * Gem main panel holding its menu item array; bound in Awake.
 */
using UnityEngine;

public class XDataGemMainPanel : XDataNGUIBasePanel
{

    public GameObject[] MenuItemsList;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
