/*
 * Holds a cooldown label, a cooldown sprite and a microphone button object for the Inspector. In
 * Awake it passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataBanPickVoice : MonoBehaviour
{
	public UILabel voiceCDTimeLabel;
	public UISprite voiceCDTimeSprite;
	public GameObject objMicPhoneButton;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
