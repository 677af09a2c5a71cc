/*
 * Holds a root object and, in Awake, passes its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataCorpsInviteMessage : MonoBehaviour
{
	public GameObject root;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
