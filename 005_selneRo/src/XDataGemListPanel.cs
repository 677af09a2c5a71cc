/*
 * Gem list panel holding an array of type objects; bound in Awake.
 */
using UnityEngine;

public class XDataGemListPanel : XDataNGUIBasePanel
{
    public GameObject[] GemTypes;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
