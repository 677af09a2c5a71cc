/*
 * Setting component holding an array of UIToggles. Its Awake override runs base.Awake first, then
 * calls bind.
 */
using UnityEngine;

public class XDataToggleGroupSetting : XDataBaseSystemSetting
{
	public UIToggle[] toggleGroups;

	protected override void Awake()
	{
		base.Awake();
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
