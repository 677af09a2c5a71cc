/*
 * Keeps references for a polish-attribute confirmation panel; Awake hands the class name and
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataConfirmPolishAttrPanel : XDataNGUIBasePanel
{
    public UITexture frame;

    public UITexture icon;

    public UILabel name;

    public UILabel attr;

    public GameObject okBtn;

    public GameObject cancelBtn;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
