/*
 * Gem result panel with an icon position and prefab plus name and description labels; bound in
 * Awake.
 */
using UnityEngine;

public class XDataGemResultPanel : XDataNGUIBasePanel
{
    public Transform IconPosition;

    public UILabel Name;

    public UILabel Desc;

    public GameObject IconPrefab;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
