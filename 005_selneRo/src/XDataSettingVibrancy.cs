/*
 * Setting component holding a vibrancy button, whose own Awake passes its class name and
 * GameObject to bind.
 */
using UnityEngine;

public class XDataSettingVibrancy : XDataBaseSystemSetting
{
	public GameObject vibrancyButton;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
