/*
 * Holds a red-point object and, in Awake, passes its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataUserSuggestBtn : MonoBehaviour
{
    public GameObject objRedPoint;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
