/*
 * Panel holding a Transform for item placement, with Awake passing its class name and GameObject
 * to bind.
 */
using UnityEngine;

public class XDataSettingLanguagePanel : XDataNGUIBasePanel
{
	public Transform itemRoot;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
