/*
 * Holds a voice-flag UISprite and, in Awake, hands its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataBattleMateVoice : MonoBehaviour
{
	public UISprite voiceFlagSprite;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
