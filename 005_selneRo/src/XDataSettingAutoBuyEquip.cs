/*
 * Adds a button root to the inherited type and key; Awake runs base.Awake before its own bind
 * call.
 */
using UnityEngine;
using selneRo;

public class XDataSettingAutoBuyEquip : XDataBaseSystemSetting
{
	public GameObject btnRoot;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
