/*
 * Settings panel holding one GameObject per battle option, such as effects, auto skill learning,
 * auto buying, joystick and audio devices, bound by type name on Awake.
 */
using UnityEngine;

public class XDataBattleViewSettingPanel : XDataNGUIBasePanel
{
	public	GameObject		objEffectSetting;
	public	GameObject		objAutoLearnSkill;		// 自动学习技能选项
	public	GameObject		objAutoBuyEquip;		// 自动购买装备选项
	public	GameObject		objMoveAttack;
	/// <summary>
	/// Each option entry is a GameObject reference that must be assigned in the Inspector.
	/// </summary>
	public GameObject objVibrancy;
	public GameObject objSkillCancel;
	public GameObject objDirectionTouch;
	public GameObject objAutoLockHero;
	
	public GameObject objViewSens;
	
	public GameObject objMicrophone;		// 麦克风设置
	public GameObject objSpeaker;			// 喇叭设置
	public	GameObject objIntelligentUseSkill;
	public	GameObject	  objExactJoyStick;
	// Use this for initialization
	void Awake () {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
}
