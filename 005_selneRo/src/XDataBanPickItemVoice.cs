/*
 * Holds one voice-flag object and, in Awake, hands its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataBanPickItemVoice : MonoBehaviour
{
	public GameObject objVoiceFlag;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
