/*
 * Holds a gem type, Attack unless a serialized value overrides it, and an item prefab; bound in
 * Awake.
 */
using UnityEngine;

public class XDataGemTypeController : MonoBehaviour
{
    public GemType CurrentGemType = GemType.Attack;

    public GameObject GemItemPrefab;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
