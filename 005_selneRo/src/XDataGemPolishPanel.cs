/*
 * Polish panel with one icon position and prefab, single and many-polish price objects, an intro
 * button, and links to result and list panels; bound in Awake.
 */
using UnityEngine;

public class XDataGemPolishPanel : XDataNGUIBasePanel
{

    public Transform IconPosition;

    public GameObject IconPrefab;

    public XDataGemResultPanel ResultPanel;

    public XDataGemListPanel xGemListPanel;

    public GameObject price;

    public GameObject manyPolishPrice;

    public GameObject introBtn;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
