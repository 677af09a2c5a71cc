/*
 * Shows a slotted gem's icon, frame and name; Awake binds it to CodeUpdateManager.
 */
using UnityEngine;

public class XDataGemInfoOfSlotPanel : XDataNGUIBasePanel
{
    public UITexture icon;

    public UITexture frame;

    public UILabel name;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
