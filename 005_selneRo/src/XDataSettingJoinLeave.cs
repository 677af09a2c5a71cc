/*
 * Setting component with a button root. Its Awake override runs base.Awake first, then calls
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataSettingJoinLeave : XDataBaseSystemSetting
{
	public GameObject btnRoot;

	protected override void Awake()
	{
		base.Awake();
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
