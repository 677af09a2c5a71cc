/*
 * Setting component holding an intelligent button, a prior button and a hero cover object. Its
 * Awake override runs base.Awake first, then calls bind.
 */
using UnityEngine;

public class XDataSettingIntelligentUseSkill : XDataBaseSystemSetting
{
	public GameObject IntelligentButton;
	public GameObject IntelligentPriorButton;
	public GameObject SkillPriorHeroCover;

	protected override void Awake()
	{
		base.Awake();
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
