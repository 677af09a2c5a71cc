/*
 * Holds one button reference; its Awake override binds the GameObject itself and does not call
 * base.Awake.
 */
using UnityEngine;
using selneRo;


public class XDataSettingAutoLearnSkill : XDataBaseSystemSetting
{
	public GameObject autoLearnSkillBtn;
	
	
	protected override void Awake ()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
