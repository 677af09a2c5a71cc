/*
 * Slot state panel showing a slot icon and name; bound to CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataGemPageSlotStatePanel : XDataNGUIBasePanel
{

    public UITexture slotIcon;

    public UILabel slotName;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
