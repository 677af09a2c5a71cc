/*
 * Batch gem fusion panel holding an array of type objects; bound in Awake.
 */
using UnityEngine;

public class XDataGemBatchFusionPanel : XDataNGUIBasePanel
{
    public GameObject[] validType;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
