/*
 * Idle state of a skill button. Entering and leaving only toggle m_bRunning, every transition and
 * interruption is allowed, and Update keeps reporting NORMAL.
 */
using selneRo.Project.UIScript;


namespace selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj.SkillButtonState
{
    public class SkillButtonNormalState : ButtonState
    {

        public SkillButtonNormalState()
        {

        }

        /// <summary>
        /// Stores the context directly, so the SetContext callbacks do not run for it.
        /// </summary>
        public SkillButtonNormalState(SkillButtonOperate context)
        {
            m_curbutton = context;
        }

        public override bool OnEnter()
        {
            
            // A missing context still lets entry succeed, but m_bRunning stays false.
            if (null == m_curbutton)
            {
                return true;
            }
            m_bRunning = true;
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


        public override bool CanForceInterrupt(int iTargetIndex)
        {
            return true;
        }


        public override int Update(float fElapseTime)
        {
            
            // Returns the NORMAL state id on every tick.
            return (int)SkillButtonStateMcDefine.SKILL_BUTTON_STATE.NORMAL;
        }

        public override void FixedUpdate(float fElapseTime)
        {

        }

    }
}
