/*
 * Decompose panel holding level and color popups and a content root; registered with
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataGemDecomposePanel : XDataNGUIBasePanel
{

    public GameObject levelPopup;

    public GameObject colorPopup;

    public GameObject root;
    

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
