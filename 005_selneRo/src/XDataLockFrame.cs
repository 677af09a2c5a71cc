/*
 * Holds a lock frame object; its Awake binds the GameObject itself and does not call base.Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLockFrame : XDataBaseSystemSetting
{
	public GameObject lockFrame;
	
	
	protected override void Awake ()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
