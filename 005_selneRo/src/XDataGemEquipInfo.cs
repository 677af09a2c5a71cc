/*
 * Holds a single gem root Transform; bound to CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataGemEquipInfo : MonoBehaviour
{
    public Transform GemRoot;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
