/*
 * Shows the battle settings panel, loads stored settings into its switch and slider widgets, and
 * writes them back when the panel closes. Awake copies widget GameObject references from a sibling
 * XDataBattleViewSettingPanel. The first Show starts InitComponent, which waits one frame,
 * resolves the widget components, hooks the return button and the BATTLE_END event, then runs
 * InitData; later shows call InitData directly. InitData reads every value from
 * SystemSettingManager into the fields and pushes them to the widgets. Hide saves the general
 * settings, and OnDestroy also saves quality. A quality change is only applied through a
 * confirmation dialog that saves it and quits the application.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.UILogic;
using galvaTra.FX;
using selneRo.GameLogic.Others;

public class BattleViewSettingPanel : NGUIBasePanel {

	/// <summary>
	/// Both flags are overwritten by _ReadSetting before the widgets show them; the second one is a
	/// sub-option stored under its own settings key.
	/// </summary>
	private bool isIntelligentUseSkill = true, isIntelligentUseSkillPriorHero;

	//private
	private GameObject objEffectSetting;
	private SettingEffectController mEffectSetting;

	private GameObject objAutoLearnSkill;
	private SettingAutoLearnSkill mAutoLearnSkill;

	private GameObject objAutoBuyEquip;
	private SettingAutoBuyEquip mAutoBuyEquip;

	private GameObject objExactJoyStick;
	private SettingExactJoystick mExactJoyStick;
	private bool isExactJoyStick = false;

	private GameObject objMoveAttack;
	private SettingMoveAttack mMoveAttack;

	private GameObject objVibrancy;
	private SettingVibrancy mVibrancy;

	private GameObject objSkillCancel;
	private SettingSkillCancelRange mSkillCancel;

	private GameObject objViewSens;
	private SettingViewSens mViewSens;

	private GameObject objDirectionTouch;
	private SettingHideDirectionTouch mDirectionTouch;

	private GameObject objAutoLockHero;
	private SettingAutoLockHero mAutoLockHero;

	private GameObject objIntelligentUseSkill;
	private SettingIntelligentUseSkill mIntelligentUseSkill;

	private GameObject objLessHpSelectMode;
	private SettingLessHpSelectMode mLessHpSelectMode;

	//private data

	private bool mInit = false;

	private GameObject objReturn;

	//default setting data
	private SetterEnum effectQuality = SetterEnum.MIDDLE;
	private bool isAutoLearnSkill = true;
	private bool isAutoBuyEquip = true;
	private bool hitAndRunIsOpen = true;
	private bool vibrancyIsOpen = false;
	private float cancelAValue = 1f;
	private float viewsensAValue = 1f;
	private bool isDirectionTouch = false;
	private bool isAutoLockHero = false;
	private bool isLessHpSelectMode = false;

	/// <summary>
	/// Without the data component every obj field stays null, so every widget lookup in
	/// InitComponent and every setter is skipped.
	/// </summary>
	private void Awake()
	{
		XDataBattleViewSettingPanel mPanel = this.GetComponent<XDataBattleViewSettingPanel>();
		if (null != mPanel)
		{
			this.enabled = mPanel.enabled;
			this.objAutoBuyEquip = mPanel.objAutoBuyEquip;
			this.objAutoLearnSkill = mPanel.objAutoLearnSkill;
			this.objEffectSetting = mPanel.objEffectSetting;
			this.objVibrancy = mPanel.objVibrancy;
			this.objMoveAttack = mPanel.objMoveAttack;
			this.objSkillCancel = mPanel.objSkillCancel;
			this.objDirectionTouch = mPanel.objDirectionTouch;
			this.objAutoLockHero = mPanel.objAutoLockHero;
			this.objViewSens = mPanel.objViewSens;
			this.objIntelligentUseSkill = mPanel.objIntelligentUseSkill;
			this.objExactJoyStick = mPanel.objExactJoyStick;
		}
	}

	/// <summary>
	/// Joystick "0" stays disabled while the panel is open and is re-enabled in Hide; the back-key
	/// registration is keyed by instance ID and name so Hide can release the same entry.
	/// </summary>
	public override void Show()
	{
		base.Show();

		EasyJoystickNGUI.Instance("0").enable = false;

		InitWhenShow();
		ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
	}

	/// <summary>
	/// Escape acts only when the platform manager reports back-key support for this instance, and
	/// goes through ReturnClick so the close path also saves.
	/// </summary>
	void Update()
	{
		if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
		{
			ReturnClick(null);
		}
	}

	/// <summary>
	/// Settings are saved before the joystick is re-enabled, so the values it reads on return are
	/// already written.
	/// </summary>
	public override bool Hide()
	{
		this._SaveSetting();

		EasyJoystickNGUI.Instance("0").enable = true;
		ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
		return base.Hide();
	}

	void OnDestroy()
	{
		// A new delegate over the same instance and method compares equal, so this removes the
		// handler added in InitComponent.
		LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, new System.EventHandler<System.EventArgs>(OnCombatEndReport));
		// Before initialization the fields hold only defaults, so nothing is saved.
		if (mInit)
		{
			this._SaveSetting();
			this._SaveQualitySetting();
		}

		base.OnDestroy();
	}

	private void InitWhenShow()
	{
		if (!mInit)
		{
			// The coroutine is started by its name string, so renaming InitComponent breaks this
			// call without a compile error.
			StartCoroutine("InitComponent");
		}
		else
		{
			this.InitData();
		}
	}

	private IEnumerator InitComponent()
	{
		// Component lookup is deferred to the end of the frame; InitData runs only after this
		// wait.
		yield return new WaitForEndOfFrame();

		mInit = true;

		if (objAutoBuyEquip)
		{
			mAutoBuyEquip = objAutoBuyEquip.GetComponent<SettingAutoBuyEquip>();
		}

		if (objAutoLearnSkill)
		{
			mAutoLearnSkill = objAutoLearnSkill.GetComponent<SettingAutoLearnSkill>();
		}

		if (objEffectSetting)
		{
			mEffectSetting = objEffectSetting.GetComponent<SettingEffectController>();
			// A quality click goes to QulityCallBack, which asks for confirmation instead of
			// applying the new level at once.
			mEffectSetting.clickCallBack = QulityCallBack;
		}

		if (objMoveAttack)
		{
			mMoveAttack = objMoveAttack.GetComponent<SettingMoveAttack>();
		}

		if (objSkillCancel)
		{
			mSkillCancel = objSkillCancel.GetComponent<SettingSkillCancelRange>();
		}

		if (objViewSens)
		{
			mViewSens = objViewSens.GetComponent<SettingViewSens>();
		}

		if (objVibrancy)
		{
			mVibrancy = objVibrancy.GetComponent<SettingVibrancy>();
		}

		if (objDirectionTouch)
		{
			mDirectionTouch = objDirectionTouch.GetComponent<SettingHideDirectionTouch>();
		}

		if (objAutoLockHero)
		{
			mAutoLockHero = objAutoLockHero.GetComponent<SettingAutoLockHero>();
		}

		if (objIntelligentUseSkill)
		{
			mIntelligentUseSkill = objIntelligentUseSkill.GetComponent<SettingIntelligentUseSkill>();
		}

		if (objLessHpSelectMode)
		{
			mLessHpSelectMode = objLessHpSelectMode.GetComponent<SettingLessHpSelectMode>();
		}

		if (objExactJoyStick)
		{
			mExactJoyStick = objExactJoyStick.GetComponent<SettingExactJoystick>();
		}

		// If the button is not found at this path, no click handler is attached, but Escape still
		// closes the panel.
		Transform trans = this.transform.FindChild("TopRight/Btn_Return");
		if (trans != null)
		{
			objReturn = trans.gameObject;
		}

		if (objReturn)
		{
			UIEventListener.Get(objReturn).onClick = ReturnClick;
		}
		// When the battle ends, the panel hides itself, which also saves the settings.
		LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, new System.EventHandler<System.EventArgs>(OnCombatEndReport));
		this.InitData();
	}

	/// <summary>
	/// Reading must come first so that every setter below receives stored values rather than the
	/// field defaults.
	/// </summary>
	private void InitData()
	{
		_ReadSetting();
		
		_SetVibrancy(vibrancyIsOpen);
		_SetMoveAttack(hitAndRunIsOpen);
		_SetEffectQuality(effectQuality);
		SetAutoLearnSkill(isAutoLearnSkill);
		SetAutoBuyEquip(isAutoBuyEquip);
		SetExactJoystick(isExactJoyStick);
		_SetSkillCancelRanage(cancelAValue);
		_SetViewSensRanage(viewsensAValue);
		_SetDriection(isDirectionTouch);
		_SetAutoLockHero(isAutoLockHero);
		_SetIntelligentUseSkill(isIntelligentUseSkill, isIntelligentUseSkillPriorHero);
		_SetLessHpSelectMode(isLessHpSelectMode);
	}

	#region 设置初始化显示
	/// <summary>
	/// 设置自动购买装备为开/关
	/// </summary>
	/// <param name="bOpen">如果为true，则为开，否则为关</param>
	private void SetAutoBuyEquip(bool bOpen)
	{
		if (mAutoBuyEquip != null)
		{
			mAutoBuyEquip.SetState(bOpen, false);
		}
	}

	private void SetExactJoystick(bool bOpen)
	{
		if (mExactJoyStick != null)
		{
			mExactJoyStick.SetState(bOpen, false);
		}
	}

	/// <summary>
	/// 设置自动学习技能为开/关
	/// </summary>
	/// <param name="bOpen">如果为true，则为开，否则为关</param>
	private void SetAutoLearnSkill(bool bOpen)
	{
		if (mAutoLearnSkill != null)
		{
			mAutoLearnSkill.SetState(bOpen, false);
		}
	}

	/// <summary>
	/// 设置读取后的游戏画面设置等级
	/// </summary>
	/// <param name="quality">设置等级描述</param>
	private void _SetEffectQuality(SetterEnum quality)
	{
		if (mEffectSetting != null)
		{
			mEffectSetting.UpdateInfoShow(quality);
		}
	}
	/// <summary>
	/// 设置 强制走位开启/关闭
	/// </summary>
	private void _SetMoveAttack(bool bOpen)
	{
		if (mMoveAttack != null)
		{
			// In trial tower combat with the EASTWOOD attack state, move-attack is forced off in
			// both DefaultSettingDefine and the widget, whatever bOpen says.
			if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.TRIALTOWERCOMBAT && DefaultSettingDefine.AttackStateType == ATTACK_ST.ATTACK_ST_EASTWOOD)
			{ // 新手指引不开启强制走位
				DefaultSettingDefine.DefaultSetting_IsMoveAttack = false;
				mMoveAttack.SetState(false, false);
			}
			else
			{
				mMoveAttack.SetState(bOpen, false);
			}
		}
	}

	/// <summary>
	/// 设置 震动 开启/关闭
	/// </summary>
	private void _SetVibrancy(bool bOpen)
	{
		if (mVibrancy != null)
		{
			mVibrancy.SetState(bOpen, false);
		}
	}

	private void _SetSkillCancelRanage(float ranageNum)
	{
		if (mSkillCancel != null)
		{
			mSkillCancel._SetCancelAUIInfo(ranageNum);
		}
	}

	/// <summary>
	/// 设置摇杆显示灵敏度
	/// </summary>
	private void _SetViewSensRanage(float ranageNum)
	{
		if (mViewSens != null)
		{
			mViewSens.SetViewSensAUIInfo(ranageNum);
		}
	}

	/// <summary>
	/// 设置 隐藏方向轮盘 开启/关闭
	/// </summary>
	private void _SetDriection(bool bOpen)
	{
		if (mDirectionTouch != null)
		{
			mDirectionTouch.SetState(bOpen, false);
		}
	}

	/// <summary>
	/// 设置 自动锁定英雄 开启/关闭
	/// </summary>
	private void _SetAutoLockHero(bool bOpen)
	{
		if (mAutoLockHero != null)
		{
			mAutoLockHero.SetState(bOpen, false);
		}
	}
	/// <summary>
	/// The first flag drives the main switch and the second the prior-hero sub-option.
	/// </summary>
	private void _SetIntelligentUseSkill(bool bOpen, bool bOPen2)
	{
		if (mIntelligentUseSkill != null)
		{
			mIntelligentUseSkill.SetState(bOpen, false);
			mIntelligentUseSkill.SetPriorHeroState(bOPen2, false, false);
		}
	}

	private void _SetLessHpSelectMode(bool bOpen)
	{
		if (mLessHpSelectMode != null)
		{
			mLessHpSelectMode.SetState(bOpen, false);
		}
	}
	#endregion

	/// <summary>
	/// The button argument is unused; Update passes null.
	/// </summary>
	private void ReturnClick(GameObject go)
	{
		Hide();
	}

	/// <summary>
	/// The parameter shadows the field and is not used; the chosen level is read later from
	/// mEffectSetting.CurrentEffectQuality in _SaveQualitySetting. The three messages come from UI
	/// string ids.
	/// </summary>
	public void QulityCallBack(SetterEnum effectQuality)
	{
		PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(896), UIStringHelper.GetUIStringInfo(897), UIStringHelper.GetUIStringInfo(898), new BaseMessage.OnClickHandler(OnClickOK), new BaseMessage.OnClickHandler(OnClickCancel), MessageTipType.Default);
	}

	/// <summary>
	/// Confirming persists the chosen quality, marks the game as quitting and exits the
	/// application.
	/// </summary>
	private void OnClickOK()
	{
		this._SaveQualitySetting();

		GameLogicMain.Quited = true;

		Application.Quit();
	}

	/// <summary>
	/// Cancelling redraws the widget with the field value, which still holds the last read or saved
	/// quality.
	/// </summary>
	private void OnClickCancel()
	{
		this._SetEffectQuality(effectQuality);
	}

	#region 设置读取
	/// <summary>
	/// Values are stored as floats; any switch above zero reads as on, so 0 or a negative value
	/// means off. Quality goes float to int to enum, so a stored 2.0 becomes enum value 2.
	/// Vibration is also pushed to UIHelper.isVibrate here, on every read.
	/// </summary>
	private void _ReadSetting()
	{
		this.effectQuality = (SetterEnum)((int)SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.EffectQuality));

		float vibrancyValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.VibrancySwitch);
		this.vibrancyIsOpen = vibrancyValue > 0 ? true : false;
		UIHelper.isVibrate = this.vibrancyIsOpen;

		float moveAttackValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.HitAndRunSwitch);
		this.hitAndRunIsOpen = moveAttackValue > 0 ? true : false;

		float autoLearnSkillValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.AutoLearnSkill);
		this.isAutoLearnSkill = autoLearnSkillValue > 0 ? true : false;

		float autoBuyEquipValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.AutoBuyEquip);
		this.isAutoBuyEquip = autoBuyEquipValue > 0 ? true : false;

		float exactJoyStickValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.ExactJoystick);
		this.isExactJoyStick = exactJoyStickValue > 0 ? true : false;

		this.cancelAValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.SkillCancelArea);

		this.viewsensAValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.ViewSensValue);

		float autoDriectionValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.DirectionTouch);
		this.isDirectionTouch = autoDriectionValue > 0 ? true : false;

		float autoLockHeroValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.AutoLockHero);
		this.isAutoLockHero = autoLockHeroValue > 0 ? true : false;

		float intelligentUseSkillValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.IntelligentUseSkill);
		this.isIntelligentUseSkill = intelligentUseSkillValue > 0 ? true : false;

		float intelligentUseSkillPriorHeroValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.IntelligentUseSkillPriorHero);
		this.isIntelligentUseSkillPriorHero = intelligentUseSkillPriorHeroValue > 0 ? true : false;
        
		float lessHpSelectModeValue = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.LessHpSelectMode);
		this.isLessHpSelectMode = lessHpSelectModeValue > 0 ? true : false;
	}
	#endregion

	#region 设置保存
	/// <summary>
	/// For each setting the widget state wins when its component was resolved; otherwise the field
	/// value is written. Switches are saved as 1 or 0, the two ranges as raw floats.
	/// </summary>
	private void _SaveSetting()
	{
		if (mVibrancy)
		{
			this.vibrancyIsOpen = mVibrancy.isVibrancy;
		}
		float vibrancyV = this.vibrancyIsOpen ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.VibrancySwitch, vibrancyV);

		if (mMoveAttack)
		{
			hitAndRunIsOpen = mMoveAttack.isMoveAttackSkill;
		}
		float moveAttackV = this.hitAndRunIsOpen ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.HitAndRunSwitch, moveAttackV);

		if (mAutoLearnSkill != null)
		{
			isAutoLearnSkill = mAutoLearnSkill.isAutoLearnSkill;
		}
		float autoLearnSkillV = this.isAutoLearnSkill ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoLearnSkill, autoLearnSkillV);

		if (mAutoBuyEquip != null)
		{
			isAutoBuyEquip = mAutoBuyEquip.isAutoBuyEquip;
		}
		float autoBuyEquipV = this.isAutoBuyEquip ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoBuyEquip, autoBuyEquipV);

		if (mExactJoyStick != null)
		{
			isExactJoyStick = mExactJoyStick.isExactJoyStick;
		}
		float exactjoyStickV = this.isExactJoyStick ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.ExactJoystick, exactjoyStickV);
		
		if (mSkillCancel != null)
		{
			cancelAValue = mSkillCancel.cancelValueNum;
		}
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.SkillCancelArea, cancelAValue);

		if (mViewSens != null)
		{
			viewsensAValue = mViewSens.viewsensValueNum;
		}
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.ViewSensValue, viewsensAValue);

		if (mDirectionTouch)
		{
			isDirectionTouch = mDirectionTouch.isHideDirectionTouch;
		}
		float driectionTouchV = this.isDirectionTouch ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.DirectionTouch, driectionTouchV);

		if (mAutoLockHero)
		{
			isAutoLockHero = mAutoLockHero.isAutoLockHero;
		}
		float autoLockHeroV = this.isAutoLockHero ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoLockHero, autoLockHeroV);

		if (mIntelligentUseSkill)
		{
			isIntelligentUseSkill = mIntelligentUseSkill.isIntelligentUseSkill;
		}
		float intelligentUseSkillV = this.isIntelligentUseSkill ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.IntelligentUseSkill, intelligentUseSkillV);

		if (mIntelligentUseSkill)
		{
			isIntelligentUseSkillPriorHero = mIntelligentUseSkill.isIntelligentPriorHeroUseSkill;
		}
		float intelligentUseSkillPriorHeroV = this.isIntelligentUseSkillPriorHero ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.IntelligentUseSkillPriorHero, intelligentUseSkillPriorHeroV);

		if (mLessHpSelectMode)
		{
			isLessHpSelectMode = mLessHpSelectMode.isLessHpSelectMode;
		}
		float lessHpSelectModeV = this.isLessHpSelectMode ? 1 : 0;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.LessHpSelectMode, lessHpSelectModeV);

		// After all values are written, the defaults are refreshed and the skill joysticks "1" and
		// "2" get an outer value of SkillCancelArea * 2 + 1, for example 0.5 gives 2.0 and 1 gives
		// 3.0. A missing joystick is skipped.
		DefaultSettingDefine.SystemDefaultSetting();
		if(EasyJoystickNGUI.Instance("1") != null)
		{
			EasyJoystickNGUI.Instance("1").OutValue = DefaultSettingDefine.SkillCancelArea * 2f + 1f;
		}
		if(EasyJoystickNGUI.Instance("2") != null)
		{
			EasyJoystickNGUI.Instance("2").OutValue = DefaultSettingDefine.SkillCancelArea * 2f + 1f;
		}
	}

	/// <summary>
	/// One quality level is applied to model, effect and scene quality in QualityManager and
	/// persisted under three keys; the casts map SetterEnum to EffectQuality by numeric value.
	/// </summary>
	private void _SaveQualitySetting()
	{
		if (mEffectSetting != null)
		{
			this.effectQuality = mEffectSetting.CurrentEffectQuality;
		}

		QualityManager.GetInstance().QualityModel = (EffectQuality)this.effectQuality;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.ModelQuality, (int)effectQuality);

		QualityManager.GetInstance().QualitySetter = (EffectQuality)this.effectQuality;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.EffectQuality, (int)effectQuality);

		QualityManager.GetInstance().QualityScene = (EffectQuality)this.effectQuality;
		SystemSettingManager.GetInstance().SaveSetting(SettingDefine.SceneQuality, (int)effectQuality);
	}
	#endregion

	/// <summary>
	/// Hiding here also saves the settings.
	/// </summary>
	private void OnCombatEndReport(object raiser, System.EventArgs e)
	{
		Hide();
	}
}
