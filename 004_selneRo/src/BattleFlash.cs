/*
 * Runs the battle flash button. Each frame it counts down a cooldown, dimming and labelling the
 * button while it runs, then plays the button animation and refills the charges when it ends.
 * COMBAT_FLASH_CD level events reach SetCoolDown, which starts cooldowns and spends charges. A
 * press with the cooldown finished hands aiming to joystick "2", and EasyTouch events hide the
 * button while that joystick is held and restore it on release. Once the battle starts, the
 * player's active hero is bound, and its skill-state and Alive notifiers drive a silence overlay.
 * Awake subscribes everything and OnDestroy unsubscribes it.
 */
using System;
using UnityEngine;
using evvaRa;
using cybeZo;

public class BattleFlash : UnityEngine.MonoBehaviour
{
    #region Attachment Fields
    /// <summary>
    /// Assigned in _Init, so it refers to the most recently awakened button; OnDestroy does not
    /// clear it.
    /// </summary>
    public static BattleFlash Instance;
    #endregion

    private UISprite uiTouchSprite;
    private UISprite uiSprite;
    private UILabel uiUseCountLabel;
    /// <summary>
    /// Local position captured at startup; On_TouchUp puts the button back here when the dial is
    /// released.
    /// </summary>
    private Vector3 vecEyeInitPositon;
    /// <summary>
    /// Remaining flash charges: UseCountMax with DoubleFlash and 1 without it at startup. After
    /// that it changes only in SetUseCount, which leaves it untouched when there is no count label.
    /// </summary>
    private int UseCount;
    private int UseCountMax = 2;
    selneRo.Project.Assets.Scripts.Utility.SliderControl CDSlider;
    private selneRo.Project.UIScript.ButtonClickAnim bAnim;
    /// <summary>
    /// Seconds of cooldown left. Update subtracts the frame time, so the value keeps falling below
    /// zero while the flash is ready; every test compares it with &lt;= 0.
    /// </summary>
    private float cdtime;
     selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor m_actor;
    private selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor mActor;
    private static Transform _CameraCacheTransform;
    /// <summary>
    /// Set once the ready animation and charge refill have run for the current cooldown.
    /// SetCoolDown clears it for countop 0 and 1, while countop -1 leaves it as it is.
    /// </summary>
    bool hasPlay = false;
    /// <summary>
    /// Last skill-usable state applied to the silence overlay. Because it starts at true, a first
    /// false notification counts as a change and shows the overlay.
    /// </summary>
    bool lastState = true;
    GameObject silenceBG = null;

    private void Awake()
    {
        // Copies the enabled flag from an XDataBattleFlash component on the same object when one
        // exists, then registers the instance, caches children and subscribes to events.
        XDataBattleFlash mXDataBattleFlash = this.GetComponent<XDataBattleFlash>();
        if (mXDataBattleFlash != null)
        {
            this.enabled = mXDataBattleFlash.enabled;
        }
        _Init();
    }

    private void OnDestroy()
	{
		_RemoveListener();
	}

	private void Update()
    {
        // The cooldown ticks only while this object is active. On_TouchDown deactivates it and
        // Unity does not call Update on inactive objects, so time spent aiming is not counted.
        cdtime -= Time.deltaTime;
        if (cdtime <= 0)
        {
            CDSlider.DisplayText = false;
            CDSlider.Power = 0;
            uiSprite.alpha = 1.0f;
            // hasPlay makes this block run once per cooldown. Example: SetCoolDown with countop 0
            // clears hasPlay and sets cdtime to 30; after 30 s the animation plays and the charges
            // are set to UseCountMax (2). Without a ButtonClickAnim on the object, neither
            // happens.
            if(bAnim != null && hasPlay == false)
            {
                hasPlay = true;
                bAnim.PlayAnim();
                SetUseCount(UseCountMax);
            }
        }
        else      
        {
            CDSlider.DisplayText = true;
            // The slider shows the remaining seconds through the "{0}" format set in
            // _InitCompoent, and the icon drops to half alpha.
            CDSlider.Power = cdtime;
            uiSprite.alpha = 0.5f;
        }
    }
	private void _Init()
	{
        BattleFlash.Instance = this;
		_InitCompoent();
		_InitListener();

	}

    private void _InitCompoent()
    {
        Transform t = transform;

        vecEyeInitPositon = t.localPosition;
        CDSlider = t.GetComponentInChildren<selneRo.Project.Assets.Scripts.Utility.SliderControl>();
        // Child objects holding a SliderControl and a "Flash" UISprite are needed. The
        // "UseableCount" label and the "SilenceCD" overlay are optional, and every later use
        // checks for them.
        uiSprite = t.Find("Flash").GetComponent<UISprite>();
        if(t.Find("UseableCount") != null)
        {
            uiUseCountLabel = t.Find("UseableCount").GetComponent<UILabel>();
        }
        
        cdtime = 0;
        CDSlider.DisplayText = false;

        // With DoubleFlash the button starts with UseCountMax charges and shows the count label;
        // otherwise it has a single charge and the label stays hidden.
        if (selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().DoubleFlash)
        {
            if(uiUseCountLabel)
            {
                uiUseCountLabel.gameObject.SetActive(true);
            }
            
            UseCount = UseCountMax;
        }
        else
        {
            if(uiUseCountLabel != null)
            {
                uiUseCountLabel.gameObject.SetActive(false);
            }       
            UseCount = 1;
        }
        
		// The slider maximum depends on map mode: 5V5 and 5V5Rank share Flash5V5CD, 5V5DLD and
		// 5V5Croquet each have their own value, and all other modes use FlashCD. SetCoolDown
		// repeats this mapping for its default duration, so the two must change together.
		if(selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode
            == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5
            || selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode
            == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5Rank)
		{
			CDSlider.SetMaxPower(selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().Flash5V5CD);
		}
        else if (selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode
            == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5DLD)
        {
            CDSlider.SetMaxPower(selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().FlashDLD5V5CD);
        }
        else if (selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode
            == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5Croquet)
        {
            CDSlider.SetMaxPower(selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().FlashRELAX5V5CD);
        }
		else
		{
			CDSlider.SetMaxPower(selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().FlashCD);
		}
        CDSlider.Format = "{0}";

        bAnim = base.GetComponent<selneRo.Project.UIScript.ButtonClickAnim>();

        Transform SilenceBGTran = base.transform.FindChild("SilenceCD");

        if (SilenceBGTran != null)
        {
            silenceBG = SilenceBGTran.gameObject;
        }

        // The silence overlay starts hidden and is shown only from OnSkillCanUseStateChange.
        if(silenceBG)
        {
            silenceBG.SetActive(false);
        }
    }
    
    private void _InitListener()
    {
        // These EasyTouch events are static, so the handlers stay subscribed while the object is
        // inactive; this is what lets On_TouchUp reactivate it.
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager.GetInstance().AddEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.COMBAT_FLASH_CD, SetCoolDown);
		// The hero is not known yet at this point; m_BattleStarted triggers the lookup that binds
		// m_actor.
		selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
    }
    
    private void _RemoveListener()
    {
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager.GetInstance().RemoveEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.COMBAT_FLASH_CD, SetCoolDown);

		selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);

		// Actor listeners are removed only if a hero was bound, and m_actor is cleared afterwards.
		if(m_actor != null)
		{
			m_actor.RemoveStateChangeListener(
				(int)(ulong)evvaRa.Charactor.CharactorDataDefine.ATTRIBUTEFLAG.NORMAL_SKILL_LOGIC_STATE,
				OnSkillCanUseStateChange);
			m_actor.Alive.RemoveListener(_OnMyHeroAliveState);
			m_actor = null;
		}
    }

    private void OnPress(bool bPress)
    {
		// NGUI calls OnPress on this button's collider. A press only opens the dial when it is a
		// press-down, a living active hero exists, the cooldown has finished and joystick "2" is
		// not already enabled. Releases do nothing here.
		if(BvEventProcess.Instance.CurActiveHero == null || BvEventProcess.Instance.CurActiveHero.Alive.Value == false)
			return;
        if ( bPress )
        {
            if (cdtime <= 0.0f)
            {
                if (!EasyJoystickNGUI.Instance("2").enabled)
                {
					selneRo.Project.UIScript.JoystickListener.CurrentJoyStickType = selneRo.Project.UIScript.JoystickListener.JoyStickType.Flash;
		
                    _ShowJoyDial();
                }
            }
        }
	}

	private void _ShowJoyDial()
	{
		// Shows the press effect with a maximum distance of 4. When a selection effect exists, the
		// hero's Skilltransform is snapped to its rotation and position before the joystick takes
		// over.
		SkillButtonPressEffect.Instance.ShowMaxDis(4);
		SkillButtonPressEffect.Instance.ShowEffect(SkillPressEffect.PRESS_RECT);
		SkillButtonPressEffect.Instance.SetColor(true);

		if(SkillButtonPressEffect.Instance.m_skillSelEffect != null) {
			BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation;
			BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.position;
		}
		
        EasyJoystickNGUI.Instance("2").enabled = true;
        EasyJoystickNGUI.Instance("2").isActivated = true;

		// The dial is sized from the button: the BoxCollider size multiplied per axis by the world
		// scale. For example, a 100×100×0 collider under a lossyScale of 0.0025 gives 0.25×0.25×0.
		Vector3 btnScale = Vector3.Scale( ( collider as BoxCollider ).size, transform.lossyScale );
		UIAtlas atlas = selneRo.Project.UIScript.DynamicAtlas.GetInstance().GetAtlas(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
        EasyJoystickNGUI.Instance("2").SetCenterPosition( this.transform.position, btnScale, 0, "Flash" , atlas);
		
        selneRo.Project.UIScript.JoystickListener.SetFreezenScript();
		// The joystick's touch sprite is looked up once and cached, then given the "Flash" sprite
		// each time the dial opens.
		if(uiTouchSprite == null)
		{
			uiTouchSprite = EasyJoystickNGUI.Instance("2").touchTransform.GetComponent<UISprite>();
		}
		if(uiTouchSprite != null)
		{
			uiTouchSprite.spriteName = "Flash";
		}
	}
    private void On_TouchDown(Gesture gesture)
    {
		if(BvEventProcess.Instance.CurActiveHero == null || BvEventProcess.Instance.CurActiveHero.Alive.Value == false)
			return;
        // When the finger driving joystick "2" touches down while the joystick type is Flash, the
        // button hides itself so only the dial is visible.
        if ((EasyJoystickNGUI.Instance("2").joystickIndex == gesture.fingerIndex) && ((int)selneRo.Project.UIScript.JoystickListener.CurrentJoyStickType == (int)selneRo.Project.UIScript.JoystickListener.JoyStickType.Flash))
        {
            this.gameObject.SetActive(false);
        }
    }

    private void On_TouchUp(Gesture gesture)
    {
        // A release counts only if the finger was not on movement joysticks "0" or "1". With the
        // joystick type still Flash, the button returns to its starting local position and
        // reappears. There is no hero check here, so the button comes back even after the hero has
        // died.
        bool bMoveControl = ((EasyJoystickNGUI.Instance("0").joystickIndex == gesture.fingerIndex) 
			|| (EasyJoystickNGUI.Instance("1").joystickIndex == gesture.fingerIndex));
		if(!bMoveControl && ((int)selneRo.Project.UIScript.JoystickListener.CurrentJoyStickType == (int)selneRo.Project.UIScript.JoystickListener.JoyStickType.Flash))
		{
			Transform t = transform;
	        t.localPosition = vecEyeInitPositon;
	        this.gameObject.SetActive(true);
		}
    }

	private void _OnMyHeroAliveState(bool cur, bool last)
	{
	    // On death the overlay is hidden and lastState is reset to true. The next "skill unusable"
	    // notice after revival then counts as a change and shows the overlay again.
	    if(cur == false)
		{
            if (silenceBG)
            {
                silenceBG.SetActive(false);
            }
            lastState = true;
		}
	}

	private void _OnBattleStartStateChanged(bool cur, bool last)
	{
		// Only the change to started matters. The player's team active hero ID is resolved to a
		// character, and its skill-state flag and Alive notifier are hooked; _RemoveListener
		// undoes both.
		if(cur == false) return;
		int heroID = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().GetTeamActiveHeroID(selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().PlayerTeamID);
		m_actor = selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FindCharactor(heroID);

		if(m_actor != null)
		{
			m_actor.AddStateChangeListener(
				(int)(ulong)evvaRa.Charactor.CharactorDataDefine.ATTRIBUTEFLAG.NORMAL_SKILL_LOGIC_STATE,
				OnSkillCanUseStateChange);
			m_actor.Alive.AddListener(_OnMyHeroAliveState);
		}
	}

	private void OnSkillCanUseStateChange(bool cur, bool last)
	{
		//Invalid step.
		if(m_actor == null) return;

		// Changes apply only while the hero is alive and the state differs from lastState.
		// Example: lastState true and cur false shows the overlay and sets lastState to false; a
		// repeated false then does nothing.
		if( m_actor.Alive.Value == true && lastState != cur)
        {
            if (silenceBG)
            {
                silenceBG.SetActive(!cur);
            }
            lastState = cur;
        }
	}

    private void SetUseCount(int count)
    {
        if(uiUseCountLabel == null)
            return;

        // -1 spends one charge and any other value replaces the count. Example with DoubleFlash: 2
        // becomes 1 after SetUseCount(-1) and the label reads "1"; a second call gives 0 and hides
        // the label. SetUseCount(2) sets the text to "2" and shows the label again.
        if(count == -1)
        {
            UseCount -= 1;
        }
        else
        {
            UseCount = count;
        }

        if(UseCount <= 0)
        {
            if(uiUseCountLabel != null)
            {
                uiUseCountLabel.gameObject.SetActive(false);
            }
            return;
        }

        
        if(uiUseCountLabel == null)
            return;

        uiUseCountLabel.text = this.UseCount.ToString();

        if(count == UseCountMax)
        {
            if (selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().DoubleFlash)
            {
                uiUseCountLabel.gameObject.SetActive(true);
            }
        }
    }
    
    public void SetCoolDown(object sender = null, EventArgs param = null)
    {
        // Only TimeArgs payloads are handled. countop selects the operation, and values other than
        // 0, 1 and -1 are ignored.
        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.TimeArgs mTimeArgs = param as selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.TimeArgs;

        if (mTimeArgs == null) return;
        // countop 0 starts a full cooldown, using the given time when it is positive and otherwise
        // the map-mode default that also sets the slider maximum. SetUseCount(0) then zeroes the
        // charges and hides the label until Update refills them at the end of the cooldown.
        if (mTimeArgs.countop == 0)
        {
            hasPlay = false;
            if (mTimeArgs.time > 0)
                cdtime = mTimeArgs.time;
            else
            {
                if (selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5
                    || selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5Rank)
                {
                    cdtime = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().Flash5V5CD;
                }
                else if (selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5DLD)
                {
                    cdtime = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().FlashDLD5V5CD;
                }
                else if (selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_5V5Croquet)
                {
                    cdtime = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().FlashRELAX5V5CD;
                }
                else
                {
                    cdtime = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().FlashCD;
                }
            }
                
            //可使用次数还原
            SetUseCount(0);
               
        }
        else if (mTimeArgs.countop == 1)
        {
            // countop 1 restarts the cooldown only when a positive time is given; otherwise
            // nothing changes.
            if (mTimeArgs.time > 0)
            {
                cdtime = mTimeArgs.time;
                hasPlay = false;
                SetUseCount(0);
            }
        }
        //可使用次数减少
        else if (mTimeArgs.countop == -1)
        {
            // countop -1 spends a charge and takes the given time as is, so a time of zero or less
            // leaves the button ready. hasPlay keeps its value; if it is already set, the end of
            // this cooldown plays nothing and refills nothing.
            SetUseCount(-1);
            cdtime = mTimeArgs.time;
        }
        
    }
    
}
