/*
 * Recommendation panel with a hero list and a content root; bound in Awake.
 */
using UnityEngine;

public class XDataGemRecommendPanel : XDataNGUIBasePanel
{
    public GameObject heroList;

    public GameObject root;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
