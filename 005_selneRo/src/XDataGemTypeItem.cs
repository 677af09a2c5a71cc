/*
 * Gem type entry, Attack by default unless serialized otherwise; bound in Awake.
 */
using UnityEngine;

public class XDataGemTypeItem : MonoBehaviour
{
    public GemType type = GemType.Attack;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
