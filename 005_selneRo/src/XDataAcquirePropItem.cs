/*
 * Holds an item's name label and root object, and in Awake hands its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataAcquirePropItem : MonoBehaviour
{
	public UILabel name;
	public GameObject root;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
