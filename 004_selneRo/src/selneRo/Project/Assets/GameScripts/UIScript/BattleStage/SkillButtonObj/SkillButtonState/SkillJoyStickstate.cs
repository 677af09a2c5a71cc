/*
 * Pressed state of a skill button that shows the skill-aiming joystick. Entering requires a
 * context and opens the joystick at the button's position, sized to its collider. While a context
 * is attached, the state listens for the level DEAD event and clears m_bRunning when the dead
 * character is the player. Update, FixedUpdate and CanForceInterrupt are inherited from
 * SkillButtonNormalState.
 */
using System;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using evvaRa.Charactor;
using UnityEngine;
using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj.SkillButtonState
{
    public class SkillJoyStickstate : SkillButtonNormalState
    {

        public SkillJoyStickstate()
        {

        }

        /// <summary>
        /// Assigns the context without SetContext, so this path adds no DEAD listener.
        /// </summary>
        public SkillJoyStickstate(SkillButtonOperate context)
        {
            m_curbutton = context;
        }

        public override bool OnEnter()
        {

            if (null == m_curbutton)
            {
                // Entry is refused without a context.
                return false;
            }
            m_bRunning = true;
            //施放技能
            Vector3 scale = Vector3.Scale((m_curbutton.transform.collider as BoxCollider).size, m_curbutton.transform.lossyScale);
            // The joystick receives the skill id, the button's world position, its collider size
            // scaled by lossy scale, the button's alignment and the button object itself.
            JoystickListener.ShowSkillJoy(m_curbutton.CurSkillModel.ID, m_curbutton.transform.position, scale, m_curbutton.joyAlign, m_curbutton.gameObject);
            return true;
        }


        public override bool OnExit()
        {
            m_bRunning = false;
            return true;
        }

        public override bool TryChange()
        {
            return true;
        }

        public override bool CanInterrupt(int iTargetIndex)
        {
            return true;
        }

        protected override void OnSetContextCallback(SkillButtonOperate context)
        {
            base.OnSetContextCallback(context);
            if (null != context)
            {
                // Added once per attached context and removed in OnRemoveContextCallback, which
                // SetContext calls before switching contexts.
                selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager.GetInstance().AddEventListener((selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine)selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelEventID.DEAD, _OnDeadEvent);
            }
           
        }

        protected override void OnRemoveContextCallback(SkillButtonOperate context)
        {
            if (null != context)
            {
                LevelEventManager.GetInstance().RemoveEventListener((LevelEventDefine)LevelEventID.DEAD, _OnDeadEvent);
            }
            base.OnRemoveContextCallback(context);
        }

        protected void _OnDeadEvent(object sender, System.EventArgs e)
        {
            // Reacts only to a player-type character whose args are DeadEventArgs; anything else
            // leaves m_bRunning untouched.
            DynamicCharactor Player = sender as DynamicCharactor;

            if (null == Player)
            {
                return;
            }
            if (Player.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.PLAYER)
            {
                return;
            }

            DeadEventArgs param = e as DeadEventArgs;
            if (null == param)
            {
                return;
            }
            m_bRunning = false;
        }

    }
}
