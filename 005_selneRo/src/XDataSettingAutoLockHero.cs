/*
 * Adds a lock-hero button to the inherited type and key; Awake runs base.Awake before its own bind
 * call.
 */
using UnityEngine;
using selneRo;


public class XDataSettingAutoLockHero : XDataBaseSystemSetting
{
	public GameObject lockHeroButton;
	
	
	protected override void Awake ()
	{
		base.Awake ();
		
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
