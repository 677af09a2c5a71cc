/*
 * Fusion panel holding icon positions, an icon prefab, a batch button, and links to an
 * XDataGemResultPanel and an XDataGemListPanel; bound in Awake.
 */
using UnityEngine;

public class XDataGemFusionPanel : XDataNGUIBasePanel
{
    public Transform[] IconPositions;

    public GameObject IconPrefab;

    public XDataGemResultPanel ResultPanel;

    public XDataGemListPanel xGemListPanel;

    public GameObject batchBtn;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
