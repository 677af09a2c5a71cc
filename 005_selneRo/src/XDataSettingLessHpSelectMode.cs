/*
 * Setting component holding one mode button. Its Awake override runs base.Awake before the
 * CodeUpdateManager.bind call.
 */
using UnityEngine;

public class XDataSettingLessHpSelectMode : XDataBaseSystemSetting
{
	public GameObject LessHpSelectModeButton;

	protected override void Awake()
	{
		base.Awake();
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
