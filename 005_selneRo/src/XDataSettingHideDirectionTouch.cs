/*
 * Setting component holding a direction-touch button, whose own Awake passes its class name and
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataSettingHideDirectionTouch : XDataBaseSystemSetting
{
	public GameObject directionTouchButton;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
