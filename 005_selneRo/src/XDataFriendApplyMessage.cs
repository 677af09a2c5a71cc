/*
 * Holds a root Transform and, in Awake, passes its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataFriendApplyMessage : MonoBehaviour
{
	public Transform root;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
