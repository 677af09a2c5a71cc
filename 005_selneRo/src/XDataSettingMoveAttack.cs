/*
 * Setting component holding a moveAttack object, whose own Awake passes its class name and
 * GameObject to bind.
 */
using UnityEngine;

public class XDataSettingMoveAttack : XDataBaseSystemSetting
{
	public GameObject moveAttack;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
