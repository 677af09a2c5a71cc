/*
 * Has no fields; Awake passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataWeChatShareItem_UI : MonoBehaviour
{
	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
