/*
 * Gem upgrade panel without fields of its own; Awake binds it by class name.
 */
using UnityEngine;

public class XDataGemUpgradePanel : XDataNGUIBasePanel
{
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
