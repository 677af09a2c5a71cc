/*
 * Drives one battle skill button. It binds to the player's hero when the level reports an
 * active-actor change, reads that hero's skill model for this button's slot, and turns taps,
 * presses, long swipes and scripted controller events into skill requests or on-screen aiming
 * sticks. Awake copies settings from an optional XDataSkillButtonOperate and then InitSkill
 * registers the level listeners. _OnActiveActorChanged sets relatedHero and mCurSkillModel and
 * builds the button state controller once. OnClick and OnPress route by release and operation type
 * to the ReqUseSkill_* methods, which check usability through UseHeroSkillHelper and then send a
 * SkillParam or print an error tip. OnDestroy removes the listeners that InitSkill and the
 * tunnel-direction path add.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using evvaRa.Charactor;
using evvaRa.Skill;
using EACTORROLETYPE = evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE;

using selneRo.Project.Assets.Scripts.DataManager;

using selneRo.Project.Assets.Scripts.DataManager.Combat;

using selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj;
using SkillButtonState = selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj.SkillButtonState;

using selneRo.GameLogic.Others;
using cybeZo;
using cybeZo.Helper;
using galvaTra.Audio;
using selneRo.Project.Assets.Scripts.UIDataManager;
using galvaTra.Charactor;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Expects a NormalSkillButton and a BoxCollider on the same GameObject: skillIndex reads the
    /// first, and the stick-showing methods cast transform.collider to the second.
    /// </summary>
    public class SkillButtonOperate : MonoBehaviour
    {
        /// <summary>
        /// Alignment value passed to JoystickListener.ShowSkillStick; Awake overwrites it when
        /// XDataSkillButtonOperate is present.
        /// </summary>
        public int joyAlign = 0;
        /// <summary>
        /// Optional visual root that Show and Hide toggle together with the collider.
        /// </summary>
        public GameObject hideNode;
        /// <summary>
        /// Root of the auto-target widget; InitSkill requires a "HeadIcon/Icon" child sprite under
        /// it and routes its click to OnClickAuto.
        /// </summary>
        public GameObject autoUseObj;
        /// <summary>
        /// Target chosen by CheckAutoUse and applied by OnClickAuto.
        /// </summary>
        private DynamicCharactor CurTarget = null;
        private UISprite AutoTargetIcon;
        /// <summary>
        /// Last visibility given to the auto-use widget, so ShowAutoUseIncon only calls SetActive
        /// on a change.
        /// </summary>
        private bool ShowAutoUse = false;
        /// <summary>
        /// Set only by _OnActiveActorChanged, to a player-team actor whose ShowRoleType is HERO;
        /// other actor changes leave the previous hero bound.
        /// </summary>
        DynamicCharactor relatedHero = null;
        public DynamicCharactor RelatedHero
        {
            get
            {
                return relatedHero;
            }
        }

         /// <summary>
         /// Skill model at this button's slot on relatedHero; replaced on every hero switch and on
         /// skill-bar changes for the bound hero.
         /// </summary>
         HeroSkillModel mCurSkillModel = null;
        
        public HeroSkillModel CurSkillModel
        {
            get
            {
                return mCurSkillModel;
            }
        }

        /// <summary>
        /// Caches the NormalSkillButton lazily; without that component the slot reads as 0, so the
        /// slot-3 swipe hookup in InitSkill and OnDestroy is skipped.
        /// </summary>
        public int skillIndex
        {
            get
            {
                if (mSkillButton == null)
                {
                    mSkillButton = GetComponent<NormalSkillButton>();
                }
                if(mSkillButton != null)
                {
                    return mSkillButton.SkillIndex;
                }
                return 0;
            }
        }

        /// <summary>
        /// One MovingJoystick reused for every synthetic message to joystick "1"; its axis, value
        /// and joystick fields are overwritten before each SendMessage.
        /// </summary>
        MovingJoystick move = new MovingJoystick();

        private NormalSkillButton mSkillButton = null;

        /// <summary>
        /// Holds Buttoncontroller once it is added; Update ticks it every frame after that.
        /// </summary>
        TControllerManager<SkillButtonOperate> m_controllerMgr = new TControllerManager<SkillButtonOperate>();

        /// <summary>
        /// Stays null until the first accepted hero switch, and Update does nothing while it is
        /// null.
        /// </summary>
        TBSkillButtonController Buttoncontroller = null;

        /// <summary>
        /// True while OnPress has registered the tunnel-direction listeners; OnRelease resets it to
        /// false.
        /// </summary>
        private bool m_bAddListner = false;

        /// <summary>
        /// Heroes that already received a skill-bar listener; HashSet.Add returns false for a
        /// repeat, so each hero is hooked at most once.
        /// </summary>
        private HashSet<DynamicCharactor> mSkillBarHeroes = new HashSet<DynamicCharactor>();

        /// <summary>
        /// Re-enables touch input on the collider and shows the optional visual root; Hide reverses
        /// both.
        /// </summary>
        public void Show()
        {
            collider.enabled = true;
            if(hideNode != null)
            {
                hideNode.SetActive(true);
            }
        }

        public void Hide()
        {
            collider.enabled = false;
            if(hideNode != null)
            {
                hideNode.SetActive(false);
            }
        }

        void Awake()
        {
            // Values from XDataSkillButtonOperate, including enabled, replace the serialized
            // fields before InitSkill runs, so InitSkill already sees the final autoUseObj.
            XDataSkillButtonOperate dataSkillButton = gameObject.GetComponent<XDataSkillButtonOperate>();
            if(dataSkillButton != null)
            {
                enabled = dataSkillButton.enabled;
                joyAlign = dataSkillButton.joyAlign;
                hideNode = dataSkillButton.hideNode;
                autoUseObj = dataSkillButton.AutoUseObj;
            }
            InitSkill();
        }

        /// <summary>
        /// Both level listeners are removed before they are added, so calling InitSkill again
        /// re-registers the handler instead of adding a second copy, as long as RemoveEventListener
        /// drops an existing entry.
        /// </summary>
        public void InitSkill()
        {
            move.joystickName = "1";
            mSkillButton = GetComponent<NormalSkillButton>();
            UIHelper.CheckComponent(mSkillButton);
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(OnBattleStartStateChanged);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.eJoystickMoveByDir, _OnInputControllEvent);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.eJoystickMoveByDir, _OnInputControllEvent);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.AftActiveActorChanged, _OnActiveActorChanged);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.AftActiveActorChanged, _OnActiveActorChanged);
            // The swipe shortcut is wired only in the three map modes listed and only for slot 3.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.GS_MODE
                || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.DARE_MODE
                || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.LIMITFIGHT_MODE )
            {
                if (skillIndex == 3)
                {
                    EasyTouch.On_SwipeEnd += On_SwipeEnd;
                }
            }
            if (autoUseObj != null)
            {
                // The sprite gets the battle dynamic atlas up front; _SetHeroIcon later only sets
                // the sprite name, and re-applies the atlas if it has gone missing.
                AutoTargetIcon = autoUseObj.transform.Find("HeadIcon/Icon").GetComponent<UISprite>();
                AutoTargetIcon.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
                UIEventListener.Get(autoUseObj).onClick = OnClickAuto;
            }
        }

        /// <summary>
        /// Does nothing when the stored target is already the hero's current enemy; otherwise it
        /// switches the enemy and sends the request through ReqUseSkillProiorHero. RelatedHero must
        /// be set before the widget is clicked.
        /// </summary>
        private void OnClickAuto(GameObject go)
        {
            if (CurTarget == RelatedHero.CurrentEnemy)
            {
                return;
            }
            RelatedHero.ChangeCurrentEnemy(CurTarget, false, false);
            ReqUseSkillProiorHero();
        }

        /// <summary>
        /// A long swipe on the right side of the screen counts as a click. Example on a 1920x1080
        /// screen: the swipe must satisfy IsInRect for the right half (x from 960), must not start
        /// inside the rectangle at x 1440–1920, y 540–1080, and |swipeLength| must exceed 540
        /// pixels.
        /// </summary>
        void On_SwipeEnd(Gesture gesture)
        {
            // Any deflected joystick among "0", "1" and "2" means a stick is in use, so the swipe
            // is ignored.
            if (EasyJoystickNGUI.Instance("0").JoystickAxis != Vector2.zero
                || EasyJoystickNGUI.Instance("1").JoystickAxis != Vector2.zero
                || EasyJoystickNGUI.Instance("2").JoystickAxis != Vector2.zero)
            {
                return;
            }
            if (!EasyJoystickNGUI.Instance("0").enabled)
            {
                return;
            }
            if (!gesture.IsInRect(new Rect(Screen.width / 2.0f, 0, Screen.width / 2.0f, Screen.height), true)
                || gesture.IsPostionInRect(new Rect(Screen.width * 0.75f, Screen.height / 2.0f, Screen.width * 0.25f, Screen.height / 2.0f), gesture.startPosition, true))
            {
                return;
            }
            if (Mathf.Abs(gesture.swipeLength) > (Screen.height / 2.0f))
            {
                OnClick();
                TSingleton<SystemSettingManager>.GetInstance().CancelBackHomeTeach();
            }
        }

        /// <summary>
        /// Accepts only ActiveActorChangeArgs for the player's team with a non-negative instance ID
        /// whose actor has static data with ShowRoleType HERO; anything else leaves the current
        /// binding unchanged.
        /// </summary>
        private void _OnActiveActorChanged(object raiser, EventArgs e)
        {
            ActiveActorChangeArgs arg = e as ActiveActorChangeArgs;
            if (arg == null)
                return;
            if (arg.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                return;
            if (arg.ActorInstID < 0)
                return;
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(arg.ActorInstID);
            if (actor != null && actor.staticData != null && actor.staticData.ShowRoleType == EACTORROLETYPE.HERO)
            {
                relatedHero = actor;
                if (relatedHero != null)
                {
                    int skillIdx = 0;
                    // The slot comes from the GameObject name. A name of "2" gives slot 2, while a
                    // non-numeric name such as "Skill2" fails TryParse and leaves slot 0.
                    int.TryParse(this.gameObject.name, out skillIdx);
                    mCurSkillModel = relatedHero.GetSkillModelByIndex(skillIdx);
                    // The controller and its states are built only once, on the first hero switch.
                    // Each hero's skill-bar listener is registered once and acts only while that
                    // hero is the bound one.
                    DynamicCharactor boundHero = relatedHero;
                    if (mSkillBarHeroes.Add(relatedHero))
                    {
                        relatedHero.AddSkillBarListener(skillIdx, idx => { if (boundHero == relatedHero) OnSkillIdxChanged(idx); });
                    }
                    if(Buttoncontroller == null)
                    {
                        // Both states are added only when AddController returns true. If it
                        // returns false, Buttoncontroller stays non-null without states and this
                        // block does not run again.
                        m_controllerMgr.Context = this;
                        Buttoncontroller = new TBSkillButtonController();
                        Buttoncontroller.Context = this;
                        if(AddController(Buttoncontroller))
                        {
                            SkillButtonState.SkillButtonNormalState SkillNormalState = new SkillButtonState.SkillButtonNormalState(this);
                            Buttoncontroller.AddState((int)TBSkillButtonController.SkillButtonStateID.SKILL_BUTTON_NORMAL, SkillNormalState);
                            SkillButtonState.SkillJoyStickstate SkillJoyStick = new SkillButtonState.SkillJoyStickstate(this);
                            Buttoncontroller.AddState((int)TBSkillButtonController.SkillButtonStateID.SKILL_BUTTON_JOYSTICK, SkillJoyStick);
                        }
                    }   
                }
            }
        }

        /// <summary>
        /// Handles scripted button events. The sender must be the active hero, and the event's
        /// SkillIndex must equal the model's index. Every match first runs OnClick, and then the
        /// operation type picks a touch sequence that is fed to JoystickListener and joystick "1".
        /// </summary>
        private void _OnInputControllEvent(object sender, EventArgs param)
        {
            if (CurSkillModel == null || BvEventProcess.Instance.CurActiveHero == null)
                return;
            DynamicCharactor actor = sender as DynamicCharactor;
            if (actor == null)
                return;
            if (actor.InstanceID != BvEventProcess.Instance.CurActiveHero.InstanceID)
                return;
            ButtonControllEvent evt = param as ButtonControllEvent;
            if (evt == null)
                return;
            if (evt.SkillIndex == CurSkillModel.index)
            {
                OnClick();
                if (evt.OperationType == ButtonControllEvent.ButtonControllEnum.Released)
                {
                    // Pooled gesture at a fixed screen position (300,100) on finger 1. It goes
                    // back to the pool at the end of this block, so JoystickListener must not hold
                    // it after the call.
                    Gesture gesture = TPoolClass<Gesture>.AutoCreate();
                    gesture.fingerIndex = 1;
                    gesture.position = new Vector2(300, 100);
                    JoystickListener.On_TouchDown(gesture);
                    // The synthetic touch-down comes before the release so the press path runs its
                    // release, and then the slot's stick is hidden.
                    OnPress(false);
                    JoystickListener.HideSkillJoy(evt.SkillIndex);
                    TPoolClass<Gesture>.Recycle(gesture);
                }
                else if (evt.OperationType == ButtonControllEvent.ButtonControllEnum.Pressed_Tgt_Immediatly)
                {
                    Gesture gesture = TPoolClass<Gesture>.AutoCreate();
                    gesture.fingerIndex = 1;
                    gesture.position = new Vector2(300, 100);
                    JoystickListener.On_TouchDown(gesture);
                    OnPress(true);
                    float angle = 0;
                    // Angle 0 gives axis (sin 0, cos 0) = (0,1). With value 0.1 this is a short
                    // stick push straight along the axis's second component.
                    move.joystickAxis = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
                    move.joystickValue = new Vector2(0.1f, 0);
                    move.joystick = null;
                    EasyJoystickNGUI.Instance("1").receiverGameObject.SendMessage("On_JoystickMove", move);
                    TPoolClass<Gesture>.Recycle(gesture);
                }
                else if (evt.OperationType == ButtonControllEvent.ButtonControllEnum.Pressed)
                {
                    SkillButtonPressEffect.Instance.SetColor(false, true);
                }
                else if (evt.OperationType == ButtonControllEvent.ButtonControllEnum.Joystick_Move)
                {
                    // Degrees are converted to radians, and the axis is (sin, cos), so 0° maps to
                    // (0,1) and 90° to (1,0). Value 0.5 is sent for both move and touch-up.
                    float angle = evt.Angle * 3.1415926f / 180;
                    move.joystickAxis = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
                    move.joystickValue = new Vector2(0.5f, 0);
                    move.joystick = null;
                    EasyJoystickNGUI.Instance("1").receiverGameObject.SendMessage("On_JoystickMove", move);
                }
                else if (evt.OperationType == ButtonControllEvent.ButtonControllEnum.Joystick_Up)
                {
                    float angle = evt.Angle * 3.1415926f / 180;
                    move.joystickAxis = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
                    move.joystickValue = new Vector2(0.5f, 0);
                    move.joystick = null;
                    EasyJoystickNGUI.Instance("1").receiverGameObject.SendMessage("On_JoystickTouchUp", move);
                }
            }
        }

        /// <summary>
        /// Runs only from the skill-bar lambda while its hero is still bound, so relatedHero is
        /// non-null here. The model is refreshed only when the NormalSkillButton was found.
        /// </summary>
        void OnSkillIdxChanged(int idx)
        {
            if (mSkillButton != null)
            {
                mCurSkillModel = relatedHero.GetSkillModelByIndex(idx);
            }
        }

        void OnBattleStartStateChanged(bool cur, bool last)
        {
        }

        /// <summary>
        /// Hides the auto-use widget when there is no model, the skill cannot be used, or its
        /// cooldown is above zero. It also hides the widget when the helper's pick is already the
        /// current enemy. Otherwise it stores the pick and shows its head icon, and it hides a
        /// visible widget when the pick cannot be found.
        /// </summary>
        void CheckAutoUse()
        {
            if (CurSkillModel == null || !CurSkillModel.IsCanUse.Value || CurSkillModel.cdTime > 0)
            {
                ShowAutoUseIncon(false);
                return;
            }
            int targetInstanceID = SelectTargetHelper.GetChangeTarget(CurSkillModel.ID, 0, RelatedHero);
            if (RelatedHero.CurrentEnemy != null && targetInstanceID == RelatedHero.CurrentEnemy.InstanceID)
            {
                ShowAutoUseIncon(false);
                return;
            }
            CurTarget = DynamicCharactorMgr.GetInstance().FindCharactor(targetInstanceID);
            if (CurTarget != null)
            {
                ShowAutoUseIncon(true);
                _SetHeroIcon(AutoTargetIcon, _GetHeadIconByInstanceID(CurTarget));
            }
            else if (ShowAutoUse)
            {
                ShowAutoUseIncon(false);
            }
        }

        /// <summary>
        /// The flag is updated even when autoUseObj is null, so later calls with the same state
        /// still return early.
        /// </summary>
        void ShowAutoUseIncon(bool state)
        {
            if (state == ShowAutoUse)
            {
                return;
            }
            if (autoUseObj != null)
            {
                autoUseObj.SetActive(state);
            }
            ShowAutoUse = state;
        }

        /// <summary>
        /// Returns an empty name for null actors and for actors whose RoleType is not HERO. It uses
        /// the skin head from combat data when available, and otherwise builds the name from the
        /// role, for example RoleID 1005 gives "Head1005". staticData must be non-null for any
        /// non-null actor.
        /// </summary>
        string _GetHeadIconByInstanceID(DynamicCharactor actor)
        {
            string iconHeadName = string.Empty;
            if (actor != null && actor.staticData.RoleType == EACTORROLETYPE.HERO)
            {
                CombatCharInfo charInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatCharByHeroInstanceID(actor.InstanceID);
                if (charInfo != null)
                {
                    iconHeadName = HeroPictureManager.GetSkinHeadName(charInfo.combatHero.heroSkin_id);
                }
                else
                {
                    iconHeadName = "Head" + actor.staticData.RoleID;
                }
            }
            return iconHeadName;
        }

        void _SetHeroIcon(UISprite spr, string sprName)
        {
            // UnityEngine.Object's bool conversion also treats a destroyed sprite as false.
            if (spr)
            {
                if (null == spr.atlas)
                {
                    spr.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
                }
                spr.spriteName = string.Format("{0}", sprName);
            }
        }

        /// <summary>
        /// The controller manager is ticked only after the first hero switch has created
        /// Buttoncontroller.
        /// </summary>
        void Update()
        {
            if(Buttoncontroller != null)
            {
                m_controllerMgr.Update(Time.deltaTime);
            }
        }
 
        /// <summary>
        /// Undoes the swipe hookup for slot 3, the auto-use click handler, all three InitSkill
        /// registrations, and the tunnel-direction listeners.
        /// </summary>
        void OnDestroy()
        {
            if (skillIndex == 3)
            {
                EasyTouch.On_SwipeEnd -= On_SwipeEnd;
            }
            if (autoUseObj != null)
            {
                UIEventListener.Get(autoUseObj).onClick = null;
            }
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.eJoystickMoveByDir, _OnInputControllEvent);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.AftActiveActorChanged, _OnActiveActorChanged);
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(OnBattleStartStateChanged);
            onRemoveListnerTunnelDic();
        }

        /// <summary>
        /// Returns whatever the controller manager's AddController returns.
        /// </summary>
        private bool AddController(IController<SkillButtonOperate> controller)
        {
            if (!m_controllerMgr.AddController(controller))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set to true when UseSkillSuccess arrives while the tunnel listeners are registered; from
        /// then on _OnJoystickMoveByDir stops rotating the hero. A press on the success path and
        /// OnRelease reset it.
        /// </summary>
        bool m_bTunnelDirc = false;

        /// <summary>
        /// A press needs a model and an active hero. When the usability check fails, the method
        /// routes by release type and then shows feedback for self and singletarget skills. When it
        /// succeeds, it routes by release and operation type. On success it always runs the
        /// tunnel-listener bookkeeping at the end.
        /// </summary>
        private void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                if (mCurSkillModel == null)
                {
                    return;
                }
                if (BvEventProcess.Instance.CurActiveHero == null)
                {
                    return;
                }

                // The maximum-distance display is shown only for models that have level data.
                if (mCurSkillModel.LevelModel != null)
                {
                    SkillButtonPressEffect.Instance.ShowMaxDis(mCurSkillModel.ID);
                }
              
                // The third argument is the inverse of LessHpSelectMode, the same setting that
                // decides between an immediate cast and a target stick for singletarget skills.
                UseHeroSkillHelper.UseSkillCheck res = UseHeroSkillHelper.CheckCanUseSkill(mCurSkillModel.ID, BvEventProcess.Instance.CurActiveHero, !DefaultSettingDefine.LessHpSelectMode, true);
                if (res != UseHeroSkillHelper.UseSkillCheck.SUCCESS)
                {
                    // An Invatiable skill that has been learned (level above 0) but cannot be used
                    // now switches the button controller to its joystick state. Buttoncontroller
                    // exists only after a hero switch.
                    if (mCurSkillModel.level.Value > 0 && mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.Invatiable)
                    {
                        Buttoncontroller.ChangeState((int)TBSkillButtonController.SkillButtonStateID.SKILL_BUTTON_JOYSTICK);
                    }
                    else if(mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.Toggle && mCurSkillModel.IsCanCancel.Value)
                    {
                        if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.tunnel_dir ||
                            mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.pass_direction)
                        {
                            ReqUseSkill_Immediately();
                        }
                        else
                        {
                            ReqUseSkill_Immediately();
                        }
                        
                    }

                    if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.self)
                    {
                        if (mCurSkillModel.LevelModel == null)
                        {
                            return;
                        }
                        SkillButtonPressEffect.Instance.ShowEffect(mCurSkillModel.ID);
                        SkillButtonPressEffect.Instance.SetColor(true, true);
                    }

                    else if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.singletarget)
                    {
                        if (mCurSkillModel.LevelModel == null)
                        {
                            return;
                        }
                        SkillButtonPressEffect.Instance.ShowEffect(mCurSkillModel.ID);
                        SkillButtonPressEffect.Instance.SetColor(true, true);
                        ReqUseSkill_WithSearchTarget();
                    }
                }
                else
                {
                    // ClickMove skills only get press feedback while inactive; the cast or cancel
                    // itself happens in OnClick.
                    if (mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.ClickMove)
                    {
                        //移动技能，点击释放
                        if (!mCurSkillModel.Active)
                        {
                            SkillButtonPressEffect.Instance.ShowEffect(mCurSkillModel.ID);
                            SkillButtonPressEffect.Instance.SetColor(true, true);
                            
                        }
                    }
                    else if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.self)
                    {
                        SkillButtonPressEffect.Instance.ShowEffect(mCurSkillModel.ID);
                        SkillButtonPressEffect.Instance.SetColor(true, true);
                    }

                    else if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.singletarget)
                    {
                        SkillButtonPressEffect.Instance.ShowEffect(mCurSkillModel.ID);
                        SkillButtonPressEffect.Instance.SetColor(true, true);
                        ReqUseSkill_WithSearchTarget();

                    }
                    else if(mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.tunnel_dir 
                        || mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.pass_direction)
                    {
                        // Direction and pass-direction skills open the aiming stick sized from
                        // this button's collider.
                        ReqUseSkill_WithChooseDirection();
                    }
                    else if(mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.group)
                    {
                        ReqUseSkill_WithChooseArea();
                    }

                    // Cleared before each successful press, so a new tunnel cast starts with
                    // joystick rotation enabled again.
                    m_bTunnelDirc = false;
        
                    // A tunnel_dir press shows the direction stick above and also requests the
                    // skill at once. The listeners are added once per press while the flag is
                    // false. Any other operation type removes them, but only if the flag is still
                    // set.
                    if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.tunnel_dir)
                    {
                        ReqUseSkill_Immediately();

                        if (!m_bAddListner)
                        {
                            OnAddListnerTunnelDic();
                            m_bAddListner = true;
                        }

                    }
                    else
                    {
                        if (m_bAddListner)
                        {
                            onRemoveListnerTunnelDic();
                            m_bAddListner = false;
                        }                      
                    }
                }

            }
            else
            {
                // On release, the press effect is hidden and the flags are reset; the skill is not
                // requested here.
                OnRelease();
                
            }
        }

        /// <summary>
        /// The flags are reset but the tunnel listeners stay registered. With m_bAddListner now
        /// false, a later non-tunnel press leaves them alone. They are removed on the next tunnel
        /// press, which removes before re-adding, or in OnDestroy.
        /// </summary>
        private void OnRelease()
        {
            SkillButtonPressEffect.Instance.HideEffect();
            this.m_bAddListner = false;
            this.m_bTunnelDirc = false;
        }

        /// <summary>
        /// A click acts only for ClickMove, self and singletarget skills; other operation types
        /// work through the sticks that OnPress opens. A ClickMove skill alternates between cast
        /// and cancel depending on whether it is Active.
        /// </summary>
        private void OnClick()
        {
            if (mCurSkillModel == null)
            {
                return;
            }

            if (mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.ClickMove)
            {
                //移动技能，点击释放
                if (!mCurSkillModel.Active)
                {
                    ReqUseSkill_Immediately();
                }
                else
                {
                    CancelInvokeSkill();
                }
            }
            else if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.self)
            {
                //对自身，直接释放
                ReqUseSkill_Immediately();
            }
            else if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.singletarget)
            {
                //如果摇杆技能
                if (!DefaultSettingDefine.LessHpSelectMode)
                {
                    ReqUseSkill_Immediately();
                }
            }
        }

        /// <summary>
        /// Returns false, without turning, when the active hero has no enemy. The direction is
        /// flattened to the ground plane so only yaw changes. Example: hero at (0,0,0) and enemy at
        /// (3,5,4) give dir (3,0,4), a rotation of about 36.9° from +Z toward +X.
        /// </summary>
        bool SkillOp()
        {
            if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
            {
                return false;
            }
            Vector3 dir = BvEventProcess.Instance.CurActiveHero.CurrentEnemy.transform.position - BvEventProcess.Instance.CurActiveHero.transform.position;
            dir = new Vector3(dir.x, 0, dir.z);

            Quaternion enemyRotate = Quaternion.FromToRotation(Vector3.forward, dir);

            BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = enemyRotate;

            return true;
        }


        #region 技能操作(目前的技能操作都是点完技能之后，会转向敌人，释放技能)
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the mode-0 retarget runs when there is no
        /// enemy, or when prior-hero mode is on and the enemy is an elite monster, captain or boss.
        /// With ISOpenNewSkillOP, modes 1 and then 2 are tried while the hero still has no enemy.
        /// Then it faces the enemy and moves Skilltransform to the helper's maximum position.
        /// </summary>
        private void MouseSkillOp()
        {
            var enemy = BvEventProcess.Instance.CurActiveHero.CurrentEnemy;

            if (enemy == null || GlobalDefine.IntelligentUseSkillPriorHero && enemy.staticData != null &&
                (enemy.staticData.RoleType == EACTORROLETYPE.ELITEMONSTER ||
                 enemy.staticData.RoleType == EACTORROLETYPE.CAPTAIN ||
                 enemy.staticData.RoleType == EACTORROLETYPE.BOSS))
            {
                SelectTargetHelper.TryChangeTarget(CurSkillModel.ID, 0, BvEventProcess.Instance.CurActiveHero);
            }

            if (TSingleton<LevelInfoManager>.GetInstance().ISOpenNewSkillOP)
            {
                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(CurSkillModel.ID, 1, BvEventProcess.Instance.CurActiveHero);
                }
                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(CurSkillModel.ID, 2, BvEventProcess.Instance.CurActiveHero);
                }
            }

            if(!SkillOp())
            {
                
            }

            if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy != null)
            {
                BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SelectTargetHelper.GetMaxPos(CurSkillModel.ID, BvEventProcess.Instance.CurActiveHero);
            }
            
        }

        /// <summary>
        /// Uses the same target selection as MouseSkillOp, but only rotates Skilltransform toward
        /// the enemy and leaves its position unchanged.
        /// </summary>
        private void DirSkillOp()
        {
            var enemy = BvEventProcess.Instance.CurActiveHero.CurrentEnemy;

            if (enemy == null || GlobalDefine.IntelligentUseSkillPriorHero && enemy.staticData != null &&
                (enemy.staticData.RoleType == EACTORROLETYPE.ELITEMONSTER ||
                 enemy.staticData.RoleType == EACTORROLETYPE.CAPTAIN ||
                 enemy.staticData.RoleType == EACTORROLETYPE.BOSS))
            {
                SelectTargetHelper.TryChangeTarget(CurSkillModel.ID, 0, BvEventProcess.Instance.CurActiveHero);
            }

            if (TSingleton<LevelInfoManager>.GetInstance().ISOpenNewSkillOP)
            {
                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(CurSkillModel.ID, 1, BvEventProcess.Instance.CurActiveHero);
                }
                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(CurSkillModel.ID, 2, BvEventProcess.Instance.CurActiveHero);
                }
            }
            SkillOp();
        }
        #endregion

        /// <summary>
        /// Used by the auto-target click. With IntelligentUseSkill on, the check is followed by
        /// target selection for singletarget, pass_direction and group skills. Both branches run
        /// the same check.
        /// </summary>
        private void ReqUseSkillProiorHero()
        {
            if (mCurSkillModel == null || mCurSkillModel.Model == null || relatedHero == null || !TSingleton<LevelInfoManager>.GetInstance().BattleOpened)
            {
                return;
            }
            UseHeroSkillHelper.UseSkillCheck result;
            if (GlobalDefine.IntelligentUseSkill)
			{
                result = UseHeroSkillHelper.CheckCanUseSkill(mCurSkillModel.ID, relatedHero, true, true);
                if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.singletarget)
				{
					TargetSkillOp(mCurSkillModel.ID, relatedHero);
				}
				else if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.pass_direction)
				{
					DirSkillOp();
				}
				else if(mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.group)
				{
					MouseSkillOp();
				}
			}
			else
			{

                result = UseHeroSkillHelper.CheckCanUseSkill(mCurSkillModel.ID, relatedHero,true,true);
            }

            // Toggle skills are sent whatever the check result; any other skill is sent only on
            // SUCCESS.
            if (result == UseHeroSkillHelper.UseSkillCheck.SUCCESS || (mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.Toggle
                && result != UseHeroSkillHelper.UseSkillCheck.SUCCESS))
            {
                SkillParam param = new SkillParam();
                param.loc = relatedHero.transform.position;
                param.raiser = relatedHero;
                param.listTarget.Add(relatedHero);
                param.Targetloc = relatedHero.transform.position;
                // Self and singletarget casts reset Skilltransform to the hero's own position and
                // rotation. Other types keep the placement that MouseSkillOp or DirSkillOp set.
                if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.self || mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.singletarget)
                {
                    relatedHero.Skilltransform.position = relatedHero.transform.position;
                    relatedHero.Skilltransform.rotation = relatedHero.CRotation;
                }
                UseHeroSkillHelper.RequestUseSkill(relatedHero.TeamID, mCurSkillModel.ID, param);
                // Slot-3 casts raise OnCameraNotAutoMove after the request.
                if (mCurSkillModel.index == 3)
                {
                    TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.OnCameraNotAutoMove, null, null);
                }
            }
            else
            {
                // No tip is shown when there is no BattleViewTips instance. Results other than the
                // four listed give no tip.
                if (BattleViewTips.Instance == null)
                {
                    return;
                }
                if (result == UseHeroSkillHelper.UseSkillCheck.NOT_ACTIVE)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(258), Color.red);
                }
                else if (result == UseHeroSkillHelper.UseSkillCheck.NOT_CD)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(259), Color.red);
                }
                else if (result == UseHeroSkillHelper.UseSkillCheck.LACK_OF_ENERGY)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(260), Color.red);
                }
                else if (result == UseHeroSkillHelper.UseSkillCheck.IN_MOVE)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(261), Color.red);
                }
            }
        }

        /// <summary>
        /// The general cast path for the clicks, presses and toggles above. With
        /// IntelligentUseSkill on, only singletarget skills get target selection here.
        /// </summary>
        private void ReqUseSkill_Immediately()
        {
            if (mCurSkillModel == null || mCurSkillModel.Model == null || relatedHero == null || !TSingleton<LevelInfoManager>.GetInstance().BattleOpened)
            {
                return;
            }
            UseHeroSkillHelper.UseSkillCheck result;
            if (GlobalDefine.IntelligentUseSkill)
            {
                result = UseHeroSkillHelper.CheckCanUseSkill(mCurSkillModel.ID, relatedHero, true, true);
                
                if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.singletarget)
                {
                    TargetSkillOp(mCurSkillModel.ID, relatedHero);
                }
            }
            else
            {

                result = UseHeroSkillHelper.CheckCanUseSkill(mCurSkillModel.ID, relatedHero, true, true);
            }

            // Slot 4 has a separate success path: the active hero is the raiser and its
            // CurrentTransmits is the only target, and the method returns afterwards. On failure
            // it plays audio 1122 and falls through, so a Toggle skill is still sent and other
            // skills get the tip. Example: slot 4, NOT_CD, non-Toggle plays the sound and then
            // shows the cooldown tip.
            if (mCurSkillModel.index == 4)//隧道技能
            {
                if (result == UseHeroSkillHelper.UseSkillCheck.SUCCESS)
                {
                    SkillParam param = SkillParam.AutoCreate();
                    param.raiser = BvEventProcess.Instance.CurActiveHero;
                    param.listTarget.Add(BvEventProcess.Instance.CurActiveHero.CurrentTransmits);
                    UseHeroSkillHelper.RequestUseSkill(BvEventProcess.Instance.CurActiveHero.TeamID, mCurSkillModel.ID, param);
                    return;
                }else
				{
					TSingleton<AudioController>.GetInstance().PlayAudio(1122);
                }
            }

            if (result == UseHeroSkillHelper.UseSkillCheck.SUCCESS || (mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.Toggle
                && result != UseHeroSkillHelper.UseSkillCheck.SUCCESS))
            {
                SkillParam param = new SkillParam();
                param.loc = relatedHero.transform.position; 
                param.raiser = relatedHero;
                param.listTarget.Add(relatedHero);
                param.Targetloc = relatedHero.transform.position;
                if (mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.self 
                    || mCurSkillModel.Model.OprationType == SkillModelDefine.ESkillOperationType.singletarget ) 
                {
                    relatedHero.Skilltransform.position = relatedHero.transform.position;
                    relatedHero.Skilltransform.rotation = relatedHero.CRotation;
                }
                UseHeroSkillHelper.RequestUseSkill(relatedHero.TeamID, mCurSkillModel.ID, param);
                if (mCurSkillModel.index == 3)
                {
                    TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.OnCameraNotAutoMove, null, null);
                }
            }
            else
            {
                if (BattleViewTips.Instance == null)
                {
                    return;
                }
                if (result == UseHeroSkillHelper.UseSkillCheck.NOT_ACTIVE)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(258), Color.red);
                }
                else if (result == UseHeroSkillHelper.UseSkillCheck.NOT_CD)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(259), Color.red);
                }
                else if (result == UseHeroSkillHelper.UseSkillCheck.LACK_OF_ENERGY)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(260), Color.red);
                }
                else if (result == UseHeroSkillHelper.UseSkillCheck.IN_MOVE)
                {
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(261), Color.red);
                }
            }
        }

        /// <summary>
        /// Acts only for skills that SelectTargetHelper treats as intelligent, and only with
        /// auto-lock on. It retargets only when prior-hero mode is on and the current enemy is an
        /// ELITEMONSTER; a hero with no enemy is left unchanged.
        /// </summary>
        private void TargetSkillOp(int id, DynamicCharactor actor)
        {
            if (actor == null || actor.staticData == null)
                return;
            if (!SelectTargetHelper.IsIntelligentSkill(id))
                return;
            if (!DefaultSettingDefine.IsAutoLockHero)
            {
                return;
            }
            if (GlobalDefine.IntelligentUseSkillPriorHero && actor.CurrentEnemy != null 
                && actor.CurrentEnemy.staticData != null && actor.CurrentEnemy.staticData.RoleType == EACTORROLETYPE.ELITEMONSTER)
            {
                SelectTargetHelper.TryChangeTarget(id, 0, actor);
            }
        }

        /// <summary>
        /// The stick size is the box collider's local size scaled by the world scale. Example: size
        /// (120,120,1) with lossyScale (0.5,0.5,1) gives (60,60,1).
        /// </summary>
        private void ReqUseSkill_WithChooseDirection()
        {
            if (mCurSkillModel == null)
                return;
            Vector3 displayS = Vector3.Scale((transform.collider as BoxCollider).size, transform.lossyScale);
            JoystickListener.ShowSkillStick(mCurSkillModel.ID, transform.position, displayS, joyAlign, this.gameObject);
        }

        /// <summary>
        /// Opens the same stick call as the direction path; only the skill ID passed in differs
        /// between skills.
        /// </summary>
        private void ReqUseSkill_WithChooseArea()
        {
            if (mCurSkillModel == null)
                return;
            Vector3 displayS = Vector3.Scale((transform.collider as BoxCollider).size, transform.lossyScale);
            JoystickListener.ShowSkillStick(mCurSkillModel.ID, transform.position, displayS, joyAlign, this.gameObject);
        }

        /// <summary>
        /// Opens the target stick only when LessHpSelectMode is on, the counterpart to OnClick
        /// casting singletarget skills at once only when it is off.
        /// </summary>
        private void ReqUseSkill_WithSearchTarget()
        {
            if (!DefaultSettingDefine.LessHpSelectMode)
                return;
            if (mCurSkillModel == null)
                return;
            Vector3 displayS = Vector3.Scale((transform.collider as BoxCollider).size, transform.lossyScale);
            JoystickListener.ShowSkillStick(mCurSkillModel.ID, transform.position, displayS, joyAlign, this.gameObject);
        }

        /// <summary>
        /// Called from OnClick when a ClickMove skill is already Active; it needs both a bound hero
        /// and a model.
        /// </summary>
        private void CancelInvokeSkill()
        {
            if (relatedHero == null || mCurSkillModel == null)
                return;

            UseHeroSkillHelper.RequestCancleSkill(relatedHero, mCurSkillModel.ID,false);
        }

        /// <summary>
        /// Receives OnMoveByDir only while the tunnel listeners are registered. Each event lerps
        /// the hero's rotation toward the given yaw with t = deltaTime × 10. Example: at 60 fps, t
        /// ≈ 0.167, so each event covers about a sixth of the remaining angle. Quaternion.Lerp
        /// clamps t to at most 1.
        /// </summary>
        private void _OnJoystickMoveByDir(object sender, EventArgs param)
        {
            if (m_bTunnelDirc)
            {
                return;
            }
            JoystickMoveArgs evt = param as JoystickMoveArgs;
            if (evt == null)
                return;

            if (relatedHero != null)
            {
                relatedHero.RotateMove(Quaternion.Lerp(relatedHero.CRotation, Quaternion.Euler(new Vector3(0,evt.angle,0)),Time.deltaTime * 10f),true);
            }
        }

        /// <summary>
        /// Reacts to any UseSkillSuccess raised while registered, without reading the raiser or the
        /// arguments. It stops further rotation and clears JoystickListener's touches.
        /// </summary>
        void _OnUseSkillSuccessByTunnelDir(object raiser, EventArgs e)
        {
            m_bTunnelDirc = true;
            JoystickListener.Touch_Clear();
        }

        /// <summary>
        /// Removing first keeps a repeated call from stacking a second copy of each handler,
        /// provided RemoveEventListener drops an existing entry.
        /// </summary>
        void OnAddListnerTunnelDic()
        {
            onRemoveListnerTunnelDic();
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.UseSkillSuccess, _OnUseSkillSuccessByTunnelDir);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.OnMoveByDir, _OnJoystickMoveByDir);
        }

        /// <summary>
        /// Called from OnPress, OnDestroy, and as the first step of OnAddListnerTunnelDic.
        /// </summary>
        void onRemoveListnerTunnelDic()
        {
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.UseSkillSuccess, _OnUseSkillSuccessByTunnelDir);
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.OnMoveByDir, _OnJoystickMoveByDir);
        }
    }
}
