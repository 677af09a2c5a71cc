/*
 * Slot item with four tag objects for gem, honor, money and lock; bound in Awake.
 */
using UnityEngine;

public class XDataGemPageSlotItem : MonoBehaviour
{
    public GameObject gemTag;

    public GameObject honorTag;

    public GameObject moneyTag;

    public GameObject lockTag;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
