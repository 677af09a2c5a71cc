/*
 * Turns touch and virtual-stick input into battle actions: stick "0" steers the active hero, stick
 * "1" aims a skill picked from a skill button, and stick "2" runs the alarm dial, ward placement,
 * flash or a free camera, chosen by CurrentJoyStickType. A skill button calls ShowSkillJoy or
 * ShowSkillStick. These store the SkillModel and the calling button in static fields, and then
 * replay the finger's last touch-down into stick "1" so that finger takes over the stick.
 * ShowSkillStick can also pre-aim at the current enemy. The On_JoystickMove* callbacks turn the
 * aiming indicator held by SkillButtonPressEffect, copy its pose into the hero's Skilltransform
 * and raise LevelEventManager events. On_JoystickTouchUp sends the button ReqUseSkill_Immediately,
 * shows the button again and clears the static drag flags, while the tap, drag-end and pinch
 * handlers retarget, request a summoner effect or change camera distance.
 */
using System;
using UnityEngine;
using evvaRa.Skill;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using galvaTra.Charactor;
using selneRo;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Most drag and skill state is static, so every instance and the static entry points share it.
    /// Instance fields hold only the pinch start distance, the flash fields, the dead-position
    /// flag, the first-move samples and the first-move thresholds.
    /// </summary>
    public class JoystickListener : MonoBehaviour
    {
        /// <summary>
        /// Finger spread recorded by On_TouchStart2Fingers. On_TouchUp2Fingers compares the final
        /// spread with it to pick a camera distance.
        /// </summary>
        float twofingerDragStartDist;
        float lastTouchOutTime;
        /// <summary>
        /// Skill being aimed with stick "1". It is set by ShowSkillJoy and ShowSkillStick, and it
        /// is read by the move handler, the targeting helpers and _CheckPos. Touch_Clear and
        /// touch-up don't null it, so it keeps the last skill until another one is shown.
        /// </summary>
        private static SkillModel curSkillModel = null;
        /// <summary>
        /// Skill button that opened stick "1". ShowSkillStick sends it Hide, and release or
        /// Touch_Clear send it Show, and on a valid release also ReqUseSkill_Immediately.
        /// </summary>
        private static GameObject curUseSkillButton = null;
        /// <summary>
        /// Main-camera transform, filled lazily by several methods. UnsubscribeEvent nulls it, so
        /// the next scene's camera is looked up again.
        /// </summary>
        static private Transform _CameraCacheTransform;
        static private Transform _playerCacheTransform;
        /// <summary>
        /// Last touch-down of the finger that owns stick "1", kept by On_TouchDown and replayed
        /// into that stick when a skill stick opens. Awake resets it to null.
        /// </summary>
        private static Gesture _lastGesture = null;

        /// <summary>
        /// Overwritten in Awake from XDataJoystickListener when that component is present;
        /// otherwise the inspector value stays.
        /// </summary>
        public float SkillMoveFirstMinAngle;
        /// <summary>
        /// How far the stick magnitude must move from the first sample of a drag before the drag
        /// counts as moving. MoveFlash also compares against this value, using lastflashdis as its
        /// reference.
        /// </summary>
        public float SkillMoveFirstMinDist;

        /// <summary>
        /// Two-step drag state shared by sticks "1" and "2". bSetedFirst becomes true on the first
        /// move callback, once the first sample is stored. bSkillMoving becomes true once the
        /// magnitude has moved SkillMoveFirstMinDist away from that sample. Touch_Clear and
        /// releases clear both, and on a ward release bSkillMoving chooses between the automatic
        /// and the aimed position.
        /// </summary>
        private static bool bSkillMoving = false;
        private static bool bSetedFirst = false;
        private float SkillMoveFirstAngle;
        private float SkillMoveFirstDist;

        /// <summary>
        /// RotationFreezePos on the aiming indicator. It is kept while enabled with the hero's aim
        /// rotation, and nulled when a drag switches it off.
        /// </summary>
        static private RotationFreezePos SkillEffectScript = null;
        /// <summary>
        /// Flash drag fields: lastflashdis holds the stick magnitude at drag start and
        /// startflashtime holds the Time.time of the first flash move. A Flash-mode release of
        /// stick "2" zeroes them together with tatalflashdis.
        /// </summary>
        float tatalflashdis;
        float startflashtime;
        float lastflashdis;

        public static Transform CameraCacheTransform
        {
            get
            {
                return _CameraCacheTransform;
            }
        }

        private float flashtime = 0.6f;

        /// <summary>
        /// Set by _CheckPos when the indicator's first child lies inside a wall. While it is true,
        /// releasing stick "1" sends no cast request and the indicator is coloured invalid.
        /// </summary>
        private bool IsDeadPos = false;
        private float fmovetime;
        /// <summary>
        /// Chooses what stick "2" does; its move-start, move and touch-up handlers all branch on
        /// it.
        /// </summary>
        public static JoyStickType CurrentJoyStickType;
        /// <summary>
        /// Magnitude limit for the alarm dial. Above it the warning sight shows during the drag and
        /// no alarm is sent on release. Awake restores 0.98 outside the "Teaching" level, and only
        /// that level lets ChangeSkillDeadDistance change it.
        /// </summary>
        static float deadDistance = 0.98f;

        static float cancelSkillTime = 1.0f;

        /// <summary>
        /// Disables the stick named by the decimal text of Num, so 1 disables stick "1".
        /// </summary>
        public static void HideSkillJoy(int Num)
        {
            EasyJoystickNGUI.Instance(Num.ToString()).enabled = false;
        }

        /// <summary>
        /// Opens stick "1" for a skill without the indicator and targeting work of ShowSkillStick.
        /// It returns early when the stick is already enabled, there is no active hero or the skill
        /// ID is unknown, so an open stick keeps its current skill and button.
        /// </summary>
        public static void ShowSkillJoy(int skillID, Vector3 position, Vector3 scale, int align, GameObject callButton)
        {
            if (EasyJoystickNGUI.Instance("1").enabled)
            {
                return;
            }

            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }

            SkillModel skill = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillID);
            if (skill == null)
            {
                return;
            }

            curSkillModel = skill;
            curUseSkillButton = callButton;

            EasyJoystickNGUI.Instance("1").enabled = true;

            // The stick's icon comes from the battle dynamic atlas. SetCenterPosition puts the
            // stick at the button's position and scale with the given alignment.
            UIAtlas atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);

            EasyJoystickNGUI.Instance("1").SetCenterPosition(position, scale, align, curSkillModel.Icon, atlas);

            if (_CameraCacheTransform == null)
            {
                _CameraCacheTransform = Camera.main.transform;
            }

            Vector3 temForward = _CameraCacheTransform.forward;
            temForward.y = 0;
            temForward.z = -temForward.z;

            // Replaying the stored touch-down lets the finger that pressed the button drive the
            // stick without lifting.
            EasyJoystickNGUI.Instance("1").On_TouchStart(_lastGesture);
            EasyJoystickNGUI.Instance("1").On_TouchDown(_lastGesture);

        }

        /// <summary>
        /// Indicator-based version of ShowSkillJoy, with the same three early returns. It shows the
        /// indicator, snaps the hero's Skilltransform to it, optionally pre-aims at an enemy, opens
        /// stick "1" and hides the calling button.
        /// </summary>
        public static void ShowSkillStick(int skillID, Vector3 position, Vector3 scale, int align, GameObject callButton)
        {
            if (EasyJoystickNGUI.Instance("1").enabled)
            {
                return;
            }

            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }

            SkillModel skill = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillID);
            if (skill == null)
            {
                return;
            }

            curSkillModel = skill;
            curUseSkillButton = callButton;

            // The indicator is shown and coloured valid first, then the Skilltransform takes its
            // pose, so later aiming starts from where the indicator is.
            SkillButtonPressEffect.Instance.ShowEffect(skillID);
            SkillButtonPressEffect.Instance.SetColor(true, true);
            if (SkillButtonPressEffect.Instance.m_skillSelEffect != null)
            {
                BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation;
                BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.position;
            }


            // With intelligent use on and a non-Normal operation type, IntelligentUseSkill may
            // retarget and face the enemy; both branches call it. If no enemy remains afterwards,
            // the indicator's freeze is enabled with the current aim. With intelligent use off,
            // the freeze is enabled directly. Normal-type skills with intelligent use on get
            // neither step.
            if (GlobalDefine.IntelligentUseSkill &&  curSkillModel.OprationType != SkillModelDefine.ESkillOperationType.ESOT_Normal)
            {
                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy != null)
                {
                    IntelligentUseSkill(curSkillModel.ID);
                }
                else
                {

                    IntelligentUseSkill(curSkillModel.ID);

                    if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null && SkillButtonPressEffect.Instance.m_skillSelEffect != null)
                    {
                        SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();
                        if (SkillEffectScript != null)
                        {
                            SkillEffectScript.enabled = true;
                            SkillEffectScript.m_rotation = BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation;
                        }
                    }

                }
            }
            else if (!GlobalDefine.IntelligentUseSkill && SkillButtonPressEffect.Instance.m_skillSelEffect != null)
            {
                SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();
                if (SkillEffectScript != null)
                {
                    SkillEffectScript.enabled = true;
                    SkillEffectScript.m_rotation = BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation;
                }
            }

            EasyJoystickNGUI.Instance("1").enabled = true;

            UIAtlas atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);

            EasyJoystickNGUI.Instance("1").SetCenterPosition(position, scale, align, curSkillModel.Icon, atlas);

            if (_CameraCacheTransform == null)
            {
                _CameraCacheTransform = Camera.main.transform;
            }
            // Fetched once through the team's active hero ID and kept until UnsubscribeEvent
            // clears it.
            if (_playerCacheTransform == null)
            {
                int id = TSingleton<LevelInfoManager>.GetInstance().GetTeamActiveHeroID(TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID);
                DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(id);
                _playerCacheTransform = actor.transform;
            }


            Vector3 temForward = _CameraCacheTransform.forward;
            temForward.y = 0;
            temForward.z = -temForward.z;

            if (_lastGesture != null)
            {
                EasyJoystickNGUI.Instance("1").On_TouchStart(_lastGesture);
                EasyJoystickNGUI.Instance("1").On_TouchDown(_lastGesture);
            }

            // The button hides while its stick is out. DontRequireReceiver avoids an error when
            // the object has no Hide handler.
            if (callButton != null)
            {
                callButton.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Hooked to DefaultSettingDefine.ExactJoyStickFuncs while the listener is enabled. It does
        /// nothing when stick "0" can't be found.
        /// </summary>
        public static void SetJoystickMoveType(int ty)
        {
            if (EasyJoystickNGUI.Instance("0") == null)
                return;
            EasyJoystickNGUI.Instance("0").JoyStickMoveType = ty;
        }

        #region 摇杆选中技能，更换目标
        /// <summary>
        /// Dispatches on operation type. Mouse-aimed skills go to MouseSkillOp, and direction and
        /// hidden-direction skills go to DirSkillOp. Non-intelligent skills and every other type
        /// only face the current enemy through SkillOp. It reads curSkillModel, so that must be set
        /// first.
        /// </summary>
        static void IntelligentUseSkill(int id)
        {
            if (SelectTargetHelper.IsIntelligentSkill(id) == false)
            {
                SkillOp();
                return;
            }

            if (curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_MOUSE )
            {
                MouseSkillOp(id);
            }
            else if (curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_DIR || curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_HIDE)
            {
                DirSkillOp(id);
            }
            else
            {
                SkillOp();
            }
        }

        /// <summary>
        /// Returns 0 for a missing actor or static data, a non-intelligent skill, or auto-lock off.
        /// Otherwise it returns the result of GetChangeTarget in mode 0.
        /// </summary>
        static private int TargetSkillOp( int id, DynamicCharactor actor)
        {
            if (actor == null || actor.staticData == null)
            {
                return 0;
            }

            if (SelectTargetHelper.IsIntelligentSkill(id) == false)
            {
                return 0;
            }

            if (DefaultSettingDefine.IsAutoLockHero == false)
            {
                return 0;
            }

            return SelectTargetHelper.GetChangeTarget(id, 0, actor);
        }

        /// <summary>
        /// Turns the aim toward the current enemy on the ground plane, syncs the indicator, enables
        /// its freeze and returns true. It returns false without changes when there is no enemy.
        /// Example: hero at (0,0,0) and enemy at (3,5,4) give realdir (3,0,4), which turns the aim
        /// about 36.9 degrees right of world forward.
        /// </summary>
        static private bool SkillOp()
        {
            if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null )
            {
                return false;
            }

            Vector3 realdir = BvEventProcess.Instance.CurActiveHero.CurrentEnemy.transform.position - BvEventProcess.Instance.CurActiveHero.transform.position;
            // Dropping y keeps height differences from tilting the aim.
            realdir = new Vector3(realdir.x, 0, realdir.z);
            Quaternion temRotation = Quaternion.FromToRotation(Vector3.forward, realdir);
            BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = temRotation;
            SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = temRotation;

            SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();

            if (SkillEffectScript != null)
            {
                SkillEffectScript.enabled = true;
                SkillEffectScript.m_rotation = BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation;
            }

            return true;
        }

        /// <summary>
        /// Same facing and freeze steps as SkillOp, but aimed along a given direction instead of at
        /// the enemy.
        /// </summary>
        static private bool SkillSaKaOP(Vector3 dir)
        {
            dir = new Vector3(dir.x, 0, dir.z);
            Quaternion temRotation = Quaternion.FromToRotation(Vector3.forward, dir);
            BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = temRotation;
            SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = temRotation;

            SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();

            if (SkillEffectScript != null)
            {
                SkillEffectScript.enabled = true;
                SkillEffectScript.m_rotation = BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation;
            }

            return true;
        }

        /// <summary>
        /// Picks a target, then faces it. TryChangeTarget mode 0 runs when there is no enemy, or
        /// when hero priority is on and the enemy is a hero, healer or tank. With the new skill
        /// operation on, modes 1 and then 2 are tried while CurrentEnemy is still null, so an
        /// earlier success skips the later modes.
        /// </summary>
        static private void MouseSkillOp(int id)
        {
            DynamicCharactor target = BvEventProcess.Instance.CurActiveHero.CurrentEnemy;

            if ((target == null) || (GlobalDefine.IntelligentUseSkillPriorHero && target.staticData != null && (target.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HERO || target.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HEALER || target.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.TANK)))
            {
                SelectTargetHelper.TryChangeTarget(id, 0, BvEventProcess.Instance.CurActiveHero);
            }

            if (TSingleton<LevelInfoManager>.GetInstance().ISOpenNewSkillOP)
            {
                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(id, 1, BvEventProcess.Instance.CurActiveHero);
                }

                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(id, 2, BvEventProcess.Instance.CurActiveHero);
                }
            }

            SkillOp();

            // Mouse-aimed skills also slide the indicator by GetSkillShowRate. The Skilltransform
            // then takes the world position of the indicator's first child.
            if (curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_MOUSE)
            {
                SkillButtonPressEffect.Instance.ChangePostion(SelectTargetHelper.GetSkillShowRate(id, BvEventProcess.Instance.CurActiveHero));
            }

            BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.GetChild(0).position;
        }

        /// <summary>
        /// Same targeting fallbacks as MouseSkillOp, ending in SkillOp, but the indicator's length
        /// and the Skilltransform position are left alone.
        /// </summary>
        static private void DirSkillOp(int id)
        {
            DynamicCharactor target = BvEventProcess.Instance.CurActiveHero.CurrentEnemy;

            if ((target == null) || (GlobalDefine.IntelligentUseSkillPriorHero && target.staticData != null && (target.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HERO || target.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HEALER || target.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.TANK)))
            {
                SelectTargetHelper.TryChangeTarget(id, 0, BvEventProcess.Instance.CurActiveHero);
            }


            if (TSingleton<LevelInfoManager>.GetInstance().ISOpenNewSkillOP)
            {
                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(id, 1, BvEventProcess.Instance.CurActiveHero);
                }

                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
                {
                    SelectTargetHelper.TryChangeTarget(id, 2, BvEventProcess.Instance.CurActiveHero);
                }
            }

            SkillOp();
        }
        #endregion
        /// <summary>
        /// These handlers are removed again in UnsubscribeEvent. A disable followed by a destroy
        /// removes them twice, which C# events accept without error.
        /// </summary>
        void OnEnable()
        {
            //handlers
            EasyTouch.On_SimpleTap += new EasyTouch.SimpleTapHandler(On_SimpleTap);
            EasyTouch.On_TouchDown += On_TouchDown;
            EasyTouch.On_DragEnd += On_DragEnd;

            DefaultSettingDefine.ExactJoyStickFuncs += SetJoystickMoveType;
        }


        void OnDisable()
        {
            UnsubscribeEvent();
        }

        void OnDestroy()
        {
            UnsubscribeEvent();
        }

        /// <summary>
        /// ロビーでイベントを漏らさないで逸脱ため
        /// </summary>
        void UnsubscribeEvent()
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            EasyTouch.On_SimpleTap -= new EasyTouch.SimpleTapHandler(On_SimpleTap);
            EasyTouch.On_TouchDown -= On_TouchDown;
            EasyTouch.On_DragEnd -= On_DragEnd;

            DefaultSettingDefine.ExactJoyStickFuncs -= SetJoystickMoveType;

            // The cached transforms are static, so clearing them makes the next listener look up
            // the camera and player again.
            _CameraCacheTransform = null;
            _playerCacheTransform = null;
        }

        void On_Swipe(Gesture gesture)
        {

        }

        /// <summary>
        /// Static and subscribed to EasyTouch.On_TouchDown. It keeps only gestures whose finger
        /// owns stick "1", for ShowSkillJoy and ShowSkillStick to replay.
        /// </summary>
        public static void On_TouchDown(Gesture gesture)
        {
            if (EasyJoystickNGUI.Instance("1").joystickIndex == gesture.fingerIndex)
            {
                _lastGesture = gesture;
            }
        }


        /// <summary>
        /// Dragging stick "1" or "2" out of its area colours the indicator invalid, shows an error
        /// tip and raises EVENT_USESKILLCANCLE. The second SetColor argument is always true here,
        /// because the outer test already holds.
        /// </summary>
        void On_JoystickMoveOut(MovingJoystick move)
        {
            if (move.joystickName == "1" || move.joystickName == "2")
            {
                SkillButtonPressEffect.Instance.SetColor(false, move.joystickName == "1" || move.joystickName == "2");
                BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(1144), Color.red);

                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_USESKILLCANCLE, null, null);
            }
        }

        /// <summary>
        /// Public form of the freeze step used by SkillOp and the show functions. It requires
        /// SkillButtonPressEffect to hold a non-null indicator.
        /// </summary>
        public static void SetFreezenScript()
        {
            SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();

            if (SkillEffectScript != null)
            {
                SkillEffectScript.enabled = true;
                SkillEffectScript.m_rotation = BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation;
            }
        }

        /// <summary>
        /// EVENT_USE_EQUIP_SKILL is raised for every stick before any per-stick work. A ward drag
        /// resets the indicator's rotation and switches its freeze off so the drag can aim it. A
        /// flash drag records the starting magnitude for MoveFlash. Stick "0" tries to lock the
        /// free camera with PlayerState.Max.
        /// </summary>
        void On_JoystickMoveStart(MovingJoystick move)
        {
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_USE_EQUIP_SKILL, null, null);

            if (move.joystickName == "2")
            {
                if (CurrentJoyStickType == JoyStickType.Eye)
                {
                    SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();
                    if (SkillEffectScript != null)
                    {
                        SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        SkillEffectScript.enabled = false;
                        SkillEffectScript = null;
                    }
                }
                else if (CurrentJoyStickType == JoyStickType.Flash)
                {
                    lastflashdis = move.joystickValue.magnitude;
                }
            }


            if (move.joystickName == "0")
            {
                if (FreeMoveCameraController.Instance)
                {
                    FreeMoveCameraController.Instance.TryOnLockCamera(FreeMoveCameraController.PlayerState.Max);
                }
            }
        }

        /// <summary>
        /// Main drag handler for all three sticks, called with the stick's current axis and
        /// magnitude.
        /// </summary>
        void On_JoystickMove(MovingJoystick move)
        {
            // The cache can be empty after UnsubscribeEvent. With no main camera, the whole
            // callback is skipped.
            if (_CameraCacheTransform == null)
            {
                if (Camera.main)
                {
                    _CameraCacheTransform = Camera.main.transform;
                }
                else
                {
                    return;
                }
            }

            // Stick input is turned from camera space into a world yaw on the ground plane.
            // Example: camera looking along world +x, stick pushed straight up (axis 0,1).
            // temRotation turns 90 degrees about y, Dir becomes (1,0,0), and Atan2(1,0) gives 90
            // degrees, so up on screen means ahead of the camera.
            Vector3 temForward = _CameraCacheTransform.forward;
            temForward.y = 0;
            Quaternion temRotation = Quaternion.FromToRotation(Vector3.forward, temForward);

            Vector3 inputDir = new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y);
            Vector3 Dir = temRotation * inputDir;
            float TargetAngle = Mathf.Atan2(Dir.x, Dir.z);
            TargetAngle *= Mathf.Rad2Deg;

            if (move.joystickName == "2")
            {
                if (CurrentJoyStickType == JoyStickType.Alarm)
                {
                    Vector2 joy2Dir = new Vector2(move.joystickAxis.x, move.joystickAxis.y);
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.IS_MESSAGE_SEND_MINIMAP_ALARM_POINT, joy2Dir);
                    // With the default 0.98, magnitude 1.0 shows the warning sight and 0.5 hides
                    // it. The direction is sent to the minimap on every call either way. Alarm
                    // mode returns below, so no hero events follow.
                    if (move.joystickValue.magnitude > deadDistance)
                    {
                        if (BattleBigMap_3V3.Instance != null)
                        {
                            BattleBigMap_3V3.Instance.WarningSight(true);
                        }
                    }
                    else
                    {
                        if (BattleBigMap_3V3.Instance != null)
                        {
                            BattleBigMap_3V3.Instance.WarningSight(false);
                        }
                    }
                    return;
                }
                else if (CurrentJoyStickType == JoyStickType.Move)
                {
                    // Move mode pans the free camera along the camera-relative direction;
                    // releasing stick "2" relocks it through OnLockCamera.
                    Vector3 temForward1 = _CameraCacheTransform.forward;
                    temForward1.y = 0;
                    Quaternion temRotation1 = Quaternion.FromToRotation(Vector3.forward, temForward1);

                    Vector3 inputDir1 = new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y);
                    // In these map modes, forward input is stretched: axis (0,1) becomes z 1.4
                    // before rotation, while backward input stays unchanged.
                    if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Skirmish || 
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.ClusterWar || 
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.ChallengeBossHighWay || 
                        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.NewDemoCombatMode)
                    {
                        if (inputDir1.z > 0)
                            inputDir1.z *= 1.4f;
                    }

                    Vector3 Dir1 = temRotation1 * inputDir1;
                    FreeMoveCameraController.Instance.SetCamera(Dir1);
                }
                else
                {
                    // Eye and Flash modes recolour the indicator valid while the finger is inside
                    // the stick area.
                    if (SkillButtonPressEffect.Instance.m_skillSelEffect != null && SkillButtonPressEffect.Instance.m_skillSelEffect.activeSelf)
                    {
                        if (move.joystickNGUI != null && move.joystickNGUI.TouchIn)
                        {
                            SkillButtonPressEffect.Instance.SetColor(true, true);
                        }
                    }

                    if (CurrentJoyStickType == JoyStickType.Flash)
                    {
                        MoveFlash(move);
                    }
                    else
                    {
                        // Ward aiming uses the same two-step start as stick "1": the first
                        // callback only records and returns, then movement is held back until the
                        // magnitude changes by SkillMoveFirstMinDist. Example with 0.2 and a first
                        // magnitude of 0.1: 0.25 stays idle, and 0.35 hands control to MoveEye.
                        if (!bSetedFirst)
                        {
                            SkillMoveFirstAngle = TargetAngle;
                            SkillMoveFirstDist = move.joystickValue.magnitude;
                            bSetedFirst = true;
                            return;
                        }
                        else if (!bSkillMoving)
                        {
                            if (Mathf.Abs(move.joystickValue.magnitude - SkillMoveFirstDist) >= SkillMoveFirstMinDist)
                            {
                                bSkillMoving = true;
                            }
                        }
                        else
                        {
                            MoveEye(move);
                        }
                    }
                }
            }

            // With move-attack on, stick "0" input is dropped while MoveAttackRule says moving
            // can't interrupt the current attack.
            if (move.joystickName == "0" && !MoveAttackRule.MoveCanInterruptAttack(BvEventProcess.Instance.CurActiveHero) && DefaultSettingDefine.DefaultSetting_IsMoveAttack)
            {
                return;
            }

            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }

            // EVENT_JOYSTICKMOVESTART is raised on every move callback, not only the first, for
            // stick "0" and for stick "1" skills released by moving. joystickNum comes from
            // parsing the stick name, and joysticktype carries the skill ID for stick "1".
            if (move.joystickName == "0" || (move.joystickName == "1" && curSkillModel != null && curSkillModel.ReleaseType == SkillModelDefine.ESkillReleaseType.ESRT_NEEDTOUCHMOVING))
            {
                JoystickMoveArgs tJoystickMoveArgs = TEventArgs<JoystickMoveArgs>.AutoCreate();
                tJoystickMoveArgs.angle = TargetAngle;
                if (move.joystickName == "1" && curSkillModel != null)
                {
                    tJoystickMoveArgs.joysticktype = curSkillModel.ID;
                }
                Int32.TryParse(move.joystickName, out tJoystickMoveArgs.joystickNum);
                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVESTART, null, tJoystickMoveArgs);
            }

            // Stick "1" records its first sample and returns, so no aiming happens on the first
            // callback.
            if (move.joystickName == "1")
            {
                if (!bSetedFirst)
                {
                    SkillMoveFirstAngle = TargetAngle;
                    SkillMoveFirstDist = move.joystickValue.magnitude;
                    bSetedFirst = true;
                    return;
                }

                // Direction, hidden-direction and mouse skills wait until the magnitude has
                // changed by SkillMoveFirstMinDist; every other type starts moving at once. On the
                // switch, the indicator's freeze is switched off and its rotation reset, so the
                // drag angle takes over.
                if (!bSkillMoving)
                {
                    if (Mathf.Abs(move.joystickValue.magnitude - SkillMoveFirstDist) >= SkillMoveFirstMinDist ||
                        (curSkillModel != null && (curSkillModel.OprationType != SkillModelDefine.ESkillOperationType.ESOT_DIRECT_DIR &&
                     curSkillModel.OprationType != SkillModelDefine.ESkillOperationType.ESOT_DIRECT_HIDE &&
                     curSkillModel.OprationType != SkillModelDefine.ESkillOperationType.ESOT_DIRECT_MOUSE))                     
                          )

                    {
                        if (SkillEffectScript != null)
                        {
                            SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();
                        }
                        if (SkillEffectScript != null)
                        {
                            SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            SkillEffectScript.enabled = false;
                            SkillEffectScript = null;
                        }

                        bSkillMoving = true;
                    }
                    else
                    {
                        // While still under the threshold, intelligent use with DirSkillAuto
                        // reruns targeting on each callback, so the aim keeps following an enemy.
                        if (GlobalDefine.IntelligentUseSkill && TSingleton<LevelInfoManager>.GetInstance().DirSkillAuto)
                        {
                            _IntelligentUseSkill();
                        }
                        return;
                    }

                }
                else
                {
                    // Once moving, hidden-direction skills also report their angle through
                    // SKILL_JOYSTICKMOVE on every call.
                    if (curSkillModel != null && curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_HIDE)
                    {
                        JoystickMoveArgs tJoystickMoveArgs = TEventArgs<JoystickMoveArgs>.AutoCreate();
                        tJoystickMoveArgs.angle = TargetAngle;
                        if (move.joystickName == "1" && curSkillModel != null)
                        {
                            tJoystickMoveArgs.joysticktype = curSkillModel.ID;
                        }
                        Int32.TryParse(move.joystickName, out tJoystickMoveArgs.joystickNum);
                        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.SKILL_JOYSTICKMOVE, null, tJoystickMoveArgs);
                    }
                }

                // IsDeadPos is cleared on each call and set again only by _CheckPos, so it stays
                // false for skills that _CheckPos doesn't test.
                if (SkillButtonPressEffect.Instance.m_skillSelEffect != null && SkillButtonPressEffect.Instance.m_skillSelEffect.activeSelf)
                {
                    IsDeadPos = false;

                    if (move.joystickNGUI != null && move.joystickNGUI.TouchIn)
                    {
                        _CheckPos(SkillButtonPressEffect.Instance.m_skillSelEffect.transform.GetChild(0).position);
                        if (!IsDeadPos)
                        {
                            SkillButtonPressEffect.Instance.SetColor(true, true);
                        }
                        else
                        {
                            SkillButtonPressEffect.Instance.SetColor(false, true);
                        }
                    }

                    // TargetAngle is the world yaw, so only the y rotation is set.
                    SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = Quaternion.Euler(new Vector3(0, TargetAngle, 0));

                    //美国队长放大招的显示圆圈和小地图完全匹配需要写在这里
                    if (SkillButtonPressEffect.Instance.IsShowOnMiniMap(curSkillModel.ID))
                    {
                        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.IS_MESSAGE_SET_ADD_CIRCLE_FAN, TargetAngle);
                    }

                    // Indicator length follows stick magnitude for mouse skills and for the one
                    // listed direction skill ID; other skills don't move it here.
                    if (curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_MOUSE 
                        || ((curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_DIR 
                        || curSkillModel.OprationType == SkillModelDefine.ESkillOperationType.ESOT_DIRECT_HIDE) 
                        && curSkillModel.ID == 21404 ))
                    {
                        SkillButtonPressEffect.Instance.ChangePostion(move.joystickValue.magnitude);
                    }



                    // The hero's Skilltransform copies the indicator's rotation and the world
                    // position of its first child.
                    BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation;
                    BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.GetChild(0).position;
                }
            }
        }

        /// <summary>
        /// Instance form of the intelligent branch in ShowSkillStick, run while a direction drag is
        /// under the threshold. It needs curSkillModel set.
        /// </summary>
        void _IntelligentUseSkill()
        {
            if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy != null)
            {
                IntelligentUseSkill(curSkillModel.ID);
            }
            else
            {

                IntelligentUseSkill(curSkillModel.ID);

                if (BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null )
                {
                    SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();
                    if (SkillEffectScript != null)
                    {
                        SkillEffectScript.enabled = true;
                        SkillEffectScript.m_rotation = BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation;
                    }
                }

            }
    
        }

        /// <summary>
        /// Only the three listed skill IDs are tested against walls. For other skills and for a
        /// null skill, IsDeadPos keeps its current value.
        /// </summary>
        void _CheckPos(Vector3 pos)
        {
            if(curSkillModel == null)
            {
                return;
            }

            if ((curSkillModel.ID == 41904 || curSkillModel.ID == 42904 || curSkillModel.ID == 44504))
            {
                IsDeadPos = Pathfinder.Instance.CheckPositionInWall(pos);
            }
        }

        /// <summary>
        /// Raises EVENT_JOYSTICKMOVEEND with the parsed stick number, and nothing without an active
        /// hero. Touch-up of stick "1" also calls it.
        /// </summary>
        void On_JoystickMoveEnd(MovingJoystick move)
        {
            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }


            JoystickMoveArgs tJoystickMoveArgs = TEventArgs<JoystickMoveArgs>.AutoCreate();
            Int32.TryParse(move.joystickName, out tJoystickMoveArgs.joystickNum);
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_JOYSTICKMOVEEND, null, tJoystickMoveArgs);
        }
        /// <summary>
        /// Taps that NGUI used on a selected object are ignored, so UI presses don't retarget.
        /// </summary>
        void On_SimpleTap(Gesture gesture)
        {
            if (UICamera.UsedTouch && UICamera.selectedObject != null)
            {
                return;
            }

            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }


            if (gesture.pickObject != null)
            {
                string[] names;
                // The instance ID is the second '_'-separated part of the picked object's name, so
                // a name like "Actor_25" gives 25. A name with no underscore leaves 0, which is
                // ignored. A second part that isn't a number is logged and also leaves 0.
                names = gesture.pickObject.name.Split('_');
                int instanceID = 0;

                if (names.Length > 1)
                {
                    if (!Int32.TryParse(names[1], out instanceID))
                    {
                        Debug.Log("UICamera.selectedObject.name== " +  names[1]);
                    }
                }

                // Taps on the active hero itself do nothing.
                if (instanceID > 0 && instanceID != BvEventProcess.Instance.CurActiveHero.InstanceID)
                {
                    CharactorTargetArg tCharactorTargetArg = new CharactorTargetArg();
                    tCharactorTargetArg.TargetInstanceID = instanceID;

                    // In the TeachAdvance level, tap targeting stays locked until the teaching
                    // step reaches 5.
                    if (Application.loadedLevelName == "TeachAdvance")
                    {
                        if (BattleTeachAdvanceTipsManager.Instance == null || BattleTeachAdvanceTipsManager.Instance.CurrTeachStep() < 5)
                        {
                            return;
                        }

                    }
                    TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_ACTOR_NEWCURRENTTARGET, BvEventProcess.Instance.CurActiveHero, tCharactorTargetArg);
                    TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_ACTOR_TRYAUTOADDTARGET, BvEventProcess.Instance.CurActiveHero, tCharactorTargetArg);
                }
            }
        }
        #region 点击技能按钮出现摇杆
        /// <summary>
        /// Resets the skill stick from outside: it hides the indicator, shows the button again,
        /// disables stick "1" and clears the drag flags. curSkillModel and curUseSkillButton keep
        /// their values.
        /// </summary>
        static public void Touch_Clear()
        {
            SkillButtonPressEffect.Instance.HideSkillEffect();
            if (curUseSkillButton != null)
            {
                curUseSkillButton.SendMessage("Show", SendMessageOptions.DontRequireReceiver);
            }

            EasyJoystickNGUI.Instance("1").enabled = false;

            bSkillMoving = false;
            bSetedFirst = false;

        }
        #endregion

        #region 没有释放瞄准式技能，直接抬起手指
        void On_JoystickTouchUp(MovingJoystick move)
        {
            if (move.joystickName == "1")
            {
                if (curUseSkillButton != null)
                {
                    // A cast is requested only when the end point isn't in a wall and the finger
                    // lifts inside the stick area, or in the tutorial map wherever it lifts. The
                    // button is shown again whether or not a cast was sent.
                    if (IsDeadPos == false)
                    {
                        if (move.joystickNGUI != null && move.joystickNGUI.TouchIn)
                        {
                            curUseSkillButton.SendMessage("ReqUseSkill_Immediately", SendMessageOptions.DontRequireReceiver);
                        }
                        else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.NewGuide_PVE  && Application.loadedLevelName == "Tutorial")
                        {
                            curUseSkillButton.SendMessage("ReqUseSkill_Immediately", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    curUseSkillButton.SendMessage("Show", SendMessageOptions.DontRequireReceiver);
                }

                HideSkillStick();
                SkillButtonPressEffect.Instance.HideEffect();

                On_JoystickMoveEnd(move);

                bSkillMoving = false;
                bSetedFirst = false;
            }

            // Stick "2" release branches on CurrentJoyStickType, and the stick disables itself
            // afterwards in every mode.
            if (move.joystickName == "2")
            {
                if (CurrentJoyStickType == JoyStickType.Alarm)
                {
                    if (BattleAlarm.bSendAlarm && move.joystickValue.magnitude <= deadDistance)
                    {
                        // The alarm is sent only when BattleAlarm.bSendAlarm is set and the
                        // release is within deadDistance. The raw stick axis and the current alarm
                        // type go into the minimap warning.
                        Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData tempMiniMapWarnData = new Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData(move.joystickAxis.x, move.joystickAxis.y, (int)BattleAlarm.CurrrentAlarmType);
                        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.IS_MESSAGE_INFORM_MINIMAP_ALARM_POINT, tempMiniMapWarnData);
                    }
                }
                else if (CurrentJoyStickType == JoyStickType.Move)
                {
                    FreeMoveCameraController.Instance.OnLockCamera();
                }
                else
                {

                    // Eye and Flash act only when the finger lifts inside the stick area.
                    if (move.joystickNGUI != null && move.joystickNGUI.TouchIn)
                    {
                        if (CurrentJoyStickType == JoyStickType.Eye)
                        {
                            RequestSkilleffectEvent eventdata = TEventArgs<RequestSkilleffectEvent>.AutoCreate();
                            eventdata.RasierID = BvEventProcess.Instance.CurActiveHero.InstanceID;
                            eventdata.TargetActorID = eventdata.RasierID;
                            eventdata.OpIndex = (int)CurrentJoyStickType;
                            eventdata.skilleffect = 6100401;//抬起摇杆的时候使用眼睛要去显示paopao
                            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_SHOW_SKILLEFFECT, BvEventProcess.Instance.CurActiveHero, eventdata);

                            // Without a drag past the threshold, EyeAiInfoManager picks a position
                            // from the aim point, with 8 as its second argument. Otherwise the
                            // aimed Skilltransform position is used. Coordinates are sent as
                            // hundredths in shorts, so x 12.345 becomes 1234, and only values
                            // within about ±327.67 fit.
                            if (BvEventProcess.Instance.CurActiveHero != null && BvEventProcess.Instance.CurActiveHero.Alive.Value)
                            {
                                short x = 0;
                                short y = 0;
                                if (!bSkillMoving)
                                {
                                    Vector2 autoEyePos = TSingleton<EyeAiInfoManager>.GetInstance().GetAutoEyePos(new Vector2(BvEventProcess.Instance.CurActiveHero.Skilltransform.position.x, BvEventProcess.Instance.CurActiveHero.Skilltransform.position.z), 8);
                                    x = (short)(autoEyePos.x * 100 );
                                    y = (short)(autoEyePos.y * 100 );
                                }
                                else
                                {
                                    x = (short)(BvEventProcess.Instance.CurActiveHero.Skilltransform.position.x * 100);
                                    y = (short)(BvEventProcess.Instance.CurActiveHero.Skilltransform.position.z * 100);
                                }
                                // The request passes 5 and BattleEye.EyeIndex along with the
                                // scaled coordinates.
                                TSingleton<CombatStrategy>.GetInstance().EventProcesser.RequestUseItem(BvEventProcess.Instance.CurActiveHero, 5, BattleEye.EyeIndex, x, y);
                            }

                            // Ward drag flags are cleared here only on an Eye release inside the
                            // area.
                            bSkillMoving = false;
                            bSetedFirst = false;
                        }
                        else if (CurrentJoyStickType == JoyStickType.Flash)
                        {
                            // The flash effect is raised only when _CheckCanFlash passes for the
                            // active hero.
                            if (_CheckCanFlash(BvEventProcess.Instance.CurActiveHero))
                            {
                                RequestSkilleffectEvent eventdata = TEventArgs<RequestSkilleffectEvent>.AutoCreate();
                                eventdata.RasierID = BvEventProcess.Instance.CurActiveHero.InstanceID;
                                eventdata.TargetActorID = eventdata.RasierID;
                                eventdata.OpIndex = (int)CurrentJoyStickType;
                                eventdata.skilleffect = 1501;
                                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_SHOW_SKILLEFFECT, BvEventProcess.Instance.CurActiveHero, eventdata);
                            }
                        }
                    }

                    // Flash fields are cleared on every Flash release, inside the area or not, so
                    // the next drag starts timing afresh.
                    if (CurrentJoyStickType == JoyStickType.Flash)
                    {
                        tatalflashdis = 0;
                        lastflashdis = 0;
                        startflashtime = 0;
                    }
                }

                SkillButtonPressEffect.Instance.HideEffect();



                EasyJoystickNGUI.Instance("2").enabled = false;
            }
        }
        #endregion

        void On_DragStart(Gesture gesture)
        {

        }

        /// <summary>
        /// A downward swipe longer than 300, made by a finger that owns neither stick "0" nor stick
        /// "1", requests the summoner effect. The active hero is both its raiser and its only
        /// target.
        /// </summary>
        void On_DragEnd(Gesture gesture)
        {
            if (gesture.swipeLength > 300
                && gesture.fingerIndex != EasyJoystickNGUI.Instance("0").joystickIndex
                && gesture.fingerIndex != EasyJoystickNGUI.Instance("1").joystickIndex
                && gesture.swipe == EasyTouch.SwipeType.Down)
            {

                int currentHeroId = TSingleton<LevelInfoManager>.GetInstance().GetTeamActiveHeroID(TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID);
                var actor = DynamicCharactorMgr.GetInstance().FindCharactor(currentHeroId);
                SkillParam param = SkillParam.AutoCreate();
                param.raiser = actor;
                param.listTarget.Add(actor);
                UseHeroSkillHelper.RequestUseSummonerEffect(2, 1030000, param);
            }
        }

        /// <summary>
        /// Stores the starting spread for On_TouchUp2Fingers.
        /// </summary>
        void On_TouchStart2Fingers(Gesture gesture)
        {
            twofingerDragStartDist = gesture.twoFingerDistance;
        }
        /// <summary>
        /// Returns early when the tested sticks report a virtual joystick, so a pinch made while
        /// steering doesn't move the camera.
        /// </summary>
        void On_TouchUp2Fingers(Gesture gesture)
        {
            if ((EasyJoystickNGUI.Instance("1") != null && EasyJoystickNGUI.Instance("0").virtualJoystick)
                || (EasyJoystickNGUI.Instance("2") != null && EasyJoystickNGUI.Instance("2").virtualJoystick)
                || (EasyJoystickNGUI.Instance("2") != null && EasyJoystickNGUI.Instance("2").virtualJoystick))
                return;

            // Only spread changes over 100 count. Example: from 200 to 350 raises
            // EVENT_IO_CAMERA_MID, from 350 to 200 raises EVENT_IO_CAMERA_FAR, and from 200 to 280
            // does nothing.
            if (Mathf.Abs(gesture.twoFingerDistance - twofingerDragStartDist) > 100)
            {
                if (gesture.twoFingerDistance > twofingerDragStartDist)
                {
                    TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_IO_CAMERA_MID, null, null);
                }
                else
                {
                    TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_IO_CAMERA_FAR, null, null);
                }
            }
        }

        /// <summary>
        /// Raises ON_ACTOR_ACTIONCHANGE with the IDLE status for the actor, and nothing for a null
        /// actor.
        /// </summary>
        void _ActorChangeState(DynamicCharactor actor, int state)
        {
            if (actor == null)
            {
                return;
            }

            ChangeActionArgs tChangeActionArgs = TEventArgs<ChangeActionArgs>.AutoCreate();
            tChangeActionArgs.actionStatus = (int)ACTION_STATUS.IDLE;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ON_ACTOR_ACTIONCHANGE, actor, tChangeActionArgs);
        }

        /// <summary>
        /// Flash is allowed only when the active hero is alive and the actor's can-move, can-skill
        /// and can-be-targeted states are all true. A false return from GetState fails the check
        /// just as a false value does.
        /// </summary>
        bool _CheckCanFlash(DynamicCharactor actor)
        {
            if (actor == null)
            {
                return false;
            }
            if (!(BvEventProcess.Instance.CurActiveHero.Alive.Value))
            {
                return false;
            }
            bool value = false;
            if (!(actor.GetState((int)AttributeDefine.eAttributeType.SYS_CANMOVE, ref value)) || !value)
            {
                return false;
            }
            if (!(actor.GetState((int)AttributeDefine.eAttributeType.SYS_CANSKILL, ref value)) || !value)
            {
                return false;
            }
            if (!(actor.GetState((int)AttributeDefine.eAttributeType.SYS_CANTARGETED, ref value)) || !value)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ward aiming: the same camera-relative yaw as On_JoystickMove turns the indicator and the
        /// Skilltransform, and the stick magnitude is passed to ChangeEyePostion.
        /// </summary>
        private void MoveEye(MovingJoystick move)
        {
            if (_CameraCacheTransform == null)
            {
                _CameraCacheTransform = Camera.main.transform;
            }

            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }

            Vector3 temForward = _CameraCacheTransform.forward;
            temForward.y = 0;
            Quaternion temRotation = Quaternion.FromToRotation(Vector3.forward, temForward);

            Vector3 inputDir = new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y);
            Vector3 Dir = temRotation * inputDir;
            float TargetAngle = Mathf.Atan2(Dir.x, Dir.z);
            TargetAngle *= Mathf.Rad2Deg;

            if (SkillButtonPressEffect.Instance.m_skillSelEffect != null && SkillButtonPressEffect.Instance.m_skillSelEffect.activeSelf)
            {
                SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = Quaternion.Euler(new Vector3(0, TargetAngle, 0));
                BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation;
                BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.GetChild(0).position;
                SkillButtonPressEffect.Instance.ChangeEyePostion(move.joystickValue.magnitude);
            }
        }

        /// <summary>
        /// Flash aiming. While the magnitude stays within SkillMoveFirstMinDist of the drag's
        /// starting magnitude, the freeze is dropped and the indicator and Skilltransform copy the
        /// hero's own pose. Past that, the camera-relative yaw steers the indicator, as in MoveEye.
        /// </summary>
        private void MoveFlash(MovingJoystick move)
        {
            if (_CameraCacheTransform == null)
            {
                _CameraCacheTransform = Camera.main.transform;
            }

            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }

            // startflashtime is 0 after a release, so this stamps the first flash move of each
            // drag.
            if (startflashtime < float.Epsilon)
            {
                startflashtime = Time.time;
            }

            // Example with 0.2 and a start magnitude of 0.1: 0.25 still follows the hero's facing,
            // and 0.4 switches to stick aiming.
            if (Mathf.Abs(move.joystickValue.magnitude - lastflashdis) < SkillMoveFirstMinDist)
            {
                if (SkillEffectScript == null)
                {
                    SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();
                }
                if (SkillEffectScript != null)
                {
                    SkillEffectScript.enabled = false;
                    SkillEffectScript = null;
                }

                SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = BvEventProcess.Instance.CurActiveHero.transform.rotation ;

                BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = BvEventProcess.Instance.CurActiveHero.transform.rotation;
                BvEventProcess.Instance.CurActiveHero.Skilltransform.position = BvEventProcess.Instance.CurActiveHero.transform.position;
                return;
            }

            Vector3 temForward = _CameraCacheTransform.forward;
            temForward.y = 0;
            Quaternion temRotation = Quaternion.FromToRotation(Vector3.forward, temForward);

            Vector3 inputDir = new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y);
            Vector3 Dir = temRotation * inputDir;
            float TargetAngle = Mathf.Atan2(Dir.x, Dir.z);

            TargetAngle *= Mathf.Rad2Deg;

            if (SkillButtonPressEffect.Instance.m_skillSelEffect != null && SkillButtonPressEffect.Instance.m_skillSelEffect.activeSelf)
            {

                if (SkillEffectScript != null)
                {
                    SkillEffectScript = SkillButtonPressEffect.Instance.m_skillSelEffect.GetComponent<RotationFreezePos>();
                }
                if (SkillEffectScript != null)
                {
                    SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    SkillEffectScript.enabled = false;
                    SkillEffectScript = null;
                }

                SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation = Quaternion.Euler(new Vector3(0, TargetAngle, 0));

                BvEventProcess.Instance.CurActiveHero.Skilltransform.rotation = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.rotation;

                BvEventProcess.Instance.CurActiveHero.Skilltransform.position = SkillButtonPressEffect.Instance.m_skillSelEffect.transform.GetChild(0).position;

            }
        }

        void HideSkillStick()
        {
            EasyJoystickNGUI.Instance("1").enabled = false;
        }

        /// <summary>
        /// Works only inside the Teaching level, and Awake restores 0.98 when another level loads.
        /// </summary>
        public static void ChangeSkillDeadDistance(float dis)
        {
            if (Application.loadedLevelName == "Teaching")
            {
                deadDistance = dis;
            }
        }
        /// <summary>
        /// An XDataJoystickListener on the same object overrides the enabled state and the
        /// first-move thresholds. Without it, the inspector values stay.
        /// </summary>
        void Awake()
        {
            XDataJoystickListener xdata = GetComponent<XDataJoystickListener>();
            if (xdata != null)
            {
                this.enabled = xdata.enabled;
                SkillMoveFirstMinAngle = xdata.SkillMoveFirstMinAngle;
                SkillMoveFirstMinDist = xdata.SkillMoveFirstMinDist;
            }

            if (Application.loadedLevelName != "Teaching")
            {
                deadDistance = 0.98f;
            }
            // _lastGesture is static, so a gesture left from the previous scene is dropped here.
            _lastGesture = null;
        }
        /// <summary>
        /// The sticks by their EasyJoystickNGUI names: "0" moves, "1" aims skills, "2" is the
        /// special stick, the dial a ward (BattleEye) is placed with, as the flash and the alarm are.
        /// </summary>
        public enum JoyStickIndex
        {
            Normal = 0,
            Auto = 1,
            Skill = 2,
        }
        /// <summary>
        /// Mode of stick "2", held in CurrentJoyStickType. The declaration order gives Eye the
        /// value 1 and Flash the value 2, which the ward and flash releases send as OpIndex.
        /// </summary>
        public enum JoyStickType
        {
            /// <summary>
            /// 报警
            /// </summary>
            Alarm,
            /// <summary>
            /// 使用眼睛
            /// </summary>
            Eye,
            /// <summary>
            /// 闪现
            /// </summary>
            Flash,
            /// <summary>
            /// 虚拟摇杆
            /// </summary>
            Move,
        }
    }
}
