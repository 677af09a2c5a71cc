/*
 * Drives the state machine of one skill button, built on TCharactorFSMController with
 * SkillButtonOperate as its context. Attaching a context enables the controller, which requests
 * the NORMAL state. It also subscribes to JOYSTICK_MOVE_END, so the end of joystick 1's move
 * returns the button to NORMAL. Update falls back to NORMAL whenever no state is active.
 * ChangeState and _OnReqChangeState are guarded entry points for other state changes, and
 * detaching a context disables the controller and removes the subscription.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.FSMController;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj.SkillButtonState;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;


namespace selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj
{
    class TBSkillButtonController : TCharactorFSMController<SkillButtonOperate>
    {
        /// <summary>
        /// Maps this controller's names onto the shared button state ids; the joystick state uses
        /// the PRESSED id.
        /// </summary>
        public enum SkillButtonStateID
        {
            SKILL_BUTTON_NORMAL = SkillButtonStateMcDefine.SKILL_BUTTON_STATE.NORMAL,
            SKILL_BUTTON_JOYSTICK = SkillButtonStateMcDefine.SKILL_BUTTON_STATE.PRESSED,
        }

        public TBSkillButtonController()
            : base()
        {
            
        }

        public override void Dispose(bool bShouldRecycle)
        {
            // Always passes false to the base, whatever the caller asked for.
            base.Dispose(false);
        }

        public override int Update(float fElpaseTime)
        {
            base.Update(fElpaseTime);
            // A negative CurrentState means no state is active, so NORMAL is requested. The method
            // returns 0 in every case.
            if (CurrentState < 0 && _ChangeState((int)SkillButtonStateMcDefine.SKILL_BUTTON_STATE.NORMAL, false, false))
            {
                return 0;
            }
            return 0;
        }

       

        public bool ChangeState(int type)
        {
            if (null == Context)
            {
                return false;
            }
            // State ids above 8 are rejected, and a null Context also fails the call.
            if (type > 8)
            {
                return false;
            }
            return _ChangeState(type, true, false);
        }

        public override bool Enable
        {
            get
            {
                return base.Enable;
            }
            // Turning the controller on always requests NORMAL, after the base has stored the
            // flag.
            set
            {
                base.Enable = value;
                if (Enable)
                {
                    _ChangeState((int)SkillButtonStateMcDefine.SKILL_BUTTON_STATE.NORMAL, false, false);
                }
            }
        }

        protected override void _OnRemoveContext(SkillButtonOperate context)
        {
            if (null == context)
            {
                return;
            }
            // The controller is disabled before unsubscribing and before the base detach runs.
            Enable = false;
            LevelEventManager.GetInstance().RemoveEventListener((LevelEventDefine)LevelEventID.JOYSTICK_MOVE_END, _OnJoystickMoveEnd);
            base._OnRemoveContext(context);
        }

        protected override void _OnSetContext(SkillButtonOperate context)
        {
            if (null == context)
            {
                return;
            }
            // This is set before the skill model check. A context without a skill model therefore
            // still leaves the controller enabled and in NORMAL, but neither the listener nor the
            // base context setup runs.
            Enable = true;
            if (context.CurSkillModel == null)
            {
                Debug.LogError("skillmodel id error "+context.skillIndex);
                return;
            }
            
            LevelEventManager.GetInstance().AddEventListener((LevelEventDefine)LevelEventID.JOYSTICK_MOVE_END, _OnJoystickMoveEnd);
            base._OnSetContext(context);
            
        }

        private void _OnJoystickMoveEnd(object sender, System.EventArgs param)
        {
            // The args are used without a null check, so this event is expected to carry
            // JoystickMoveArgs; only joystick number 1 ends the pressed state.
            JoystickMoveArgs joyArgs = param as JoystickMoveArgs;
            if (joyArgs.joystickNum != 1)
            {
                return;
            }

           ChangeState((int)SkillButtonStateMcDefine.SKILL_BUTTON_STATE.NORMAL);
        }

        /// <summary>
        /// Ignored while disabled, before the battle starts, for skill indexes above 8, or when the
        /// args are not ChangeActionArgs; otherwise the requested actionStatus is entered.
        /// </summary>
        protected void _OnReqChangeState(object sender, System.EventArgs e)
        {
            if (!Enable)
            {
                return;
            }
            if (!LevelInfoManager.GetInstance().m_BattleStarted.Value)
            {
                return;
            }
            SkillButtonOperate skillCtrl = sender as SkillButtonOperate;
            if (skillCtrl.skillIndex > 8)
            {
                return;
            }
            ChangeActionArgs args = e as ChangeActionArgs;
            if (null == args)
            {
                return;
            }
            _ChangeState(args.actionStatus, false, false);
        }

        private void OnSkillStateChange(int cur, int last)
        {
            // Acts only when the new value is 1 and a skill model exists. It then opens the skill
            // joystick with the same layout as SkillJoyStickstate.OnEnter.
            if (null == Context.CurSkillModel || cur != 1)
                return;
            Vector3 scale = Vector3.Scale((Context.transform.collider as BoxCollider).size, Context.transform.lossyScale);
            JoystickListener.ShowSkillJoy(Context.CurSkillModel.ID, Context.transform.position, scale, Context.joyAlign, Context.gameObject);
        }
        

    }
}
