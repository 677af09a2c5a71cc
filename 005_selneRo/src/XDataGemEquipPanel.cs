/*
 * Gem equip panel exposing a slot array; bound in Awake by class name.
 */
using UnityEngine;

public class XDataGemEquipPanel : XDataNGUIBasePanel
{
    public GameObject[] slots;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
