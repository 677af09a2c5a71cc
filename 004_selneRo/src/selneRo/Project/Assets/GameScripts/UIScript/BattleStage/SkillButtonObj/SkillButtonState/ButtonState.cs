/*
 * Base class for the states of a skill button's state machine, each bound to one
 * SkillButtonOperate context. SetContext notifies the outgoing context through
 * OnRemoveContextCallback before storing and announcing the new one. Dispose detaches by setting
 * the context to null. Subclasses supply the entry, exit, interruption and update logic.
 */
using System;
using selneRo;
using selneRo.Project.UIScript;
using cybeZo.TFSM;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj.SkillButtonState
{
    public abstract class ButtonState : cybeZo.TFSM.TState<SkillButtonOperate>, cybeZo.IDisposable2
    {
        //状态索引
        public int Index { get; set; }
        //字段
        protected SkillButtonOperate m_curbutton;

        /// <summary>
        /// Set by subclasses in OnEnter and cleared in OnExit.
        /// </summary>
        protected bool m_bRunning;

        //方法 访问器
        public void SetContext(SkillButtonOperate context)
        {
            // The old context is handled first, so subclasses can undo per-context subscriptions
            // before the new context arrives.
            if (null != m_curbutton)
            {
                OnRemoveContextCallback(m_curbutton);
            }
            m_curbutton = context;
            // This also runs with null, which Dispose passes, so overrides have to accept a null
            // context.
            OnSetContextCallback(m_curbutton);
        }



        //方法 业务逻辑
        public abstract bool TryChange();
        public abstract bool CanInterrupt(int iTargetIndex);
        public abstract bool CanForceInterrupt(int iTargetIndex);
        public abstract bool OnEnter();
        public abstract bool OnExit();
        public abstract int Update(float fElapseTime);
        public abstract void FixedUpdate(float fElapseTime);

        public virtual void Dispose(bool bShouldRecycle)
        {
            SetContext(null);
        }

        public void Clear()
        {

        }

        public virtual void Reset()
        {

        }




        protected virtual void OnRemoveContextCallback(SkillButtonOperate context)
        {

        }

        protected virtual void OnSetContextCallback(SkillButtonOperate context)
        {

        }

    }
}
