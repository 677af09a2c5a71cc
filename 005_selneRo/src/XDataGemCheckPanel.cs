/*
 * Gem check panel keeping a page attribute total and two prefabs; bound in Awake.
 */
using UnityEngine;

public class XDataGemCheckPanel : XDataNGUIBasePanel
{
    /// <summary>
    /// Fully qualified because this file imports only UnityEngine.
    /// </summary>
    public selneRo.Project.UIScript.XDataInscriptionPageAttrTotal PageAttrTotal;
    public GameObject GemPageItemPrefab;
    public GameObject NewPageItemPrefab;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
