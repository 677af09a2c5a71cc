/*
 * Gem page item with no fields; its Awake only calls CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataGemPageItem : MonoBehaviour
{
	void Awake() {
		
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
