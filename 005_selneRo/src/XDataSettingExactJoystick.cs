/*
 * Setting component with a button root. In its Awake override, base.Awake runs first and only then
 * is the bind call made.
 */
using UnityEngine;

public class XDataSettingExactJoystick : XDataBaseSystemSetting
{
	public GameObject btnRoot;

	protected override void Awake()
	{
		base.Awake();
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
