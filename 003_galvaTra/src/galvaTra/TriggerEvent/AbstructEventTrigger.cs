/*
 * Runs one configured trigger against a context of type T: Start activates it, Update adds elapsed
 * time and deactivates it once the lasting time is exceeded unless the data is infinite, and
 * _OnEvent, which subclasses hook to their event sources, evaluates the condition group and then
 * runs the actions. Subclasses supply the condition processor per trigger event, an action
 * processor per action type, and hooks for attaching and detaching a context. Dispose stops the
 * trigger, detaches the context and drops the data.
 */
using System;

using static evvaRa.TriggerEvent.TriggerDefine;
using evvaRa.TriggerEvent;

namespace galvaTra.TriggerEvent
{
    public static class EventTriggerLogicDefine
    {
        public enum EventTriggerState
        {
            EventTrigger_Deactive,
            EventTirgger_Active,
        }
    }

    /// <summary>
    /// The boolean an action processor returns is not read by _OnEvent; each action runs regardless
    /// of the others' results.
    /// </summary>
    public interface IEventTriggerActionProcesser<T> where T : class
    {
        bool Process(T context, evvaRa.TriggerEvent.TriggerDefine.TriggerEvent eventType, TriggerAction actionData, 
            System.Object sender, EventArgs arg);
    }

    public interface IEventTriggerConditionProcesser<T> where T : class
    {
        bool Process(T context, TriggerConditionData conditionData,
            System.Object sender, EventArgs arg);
    }

    public abstract class AbstructEventTrigger<T> : IDisposable where T : class
    {


        protected AbstructEventTrigger()
        {

        }

        public AbstructEventTrigger(TriggerData data)
        {
            m_data = data;
        }
        // 上下文
        T m_context = null;
        /// <summary>
        /// Replacing a context calls _OnRemoveContext for the old one before _OnSetContext for the
        /// new; assigning the same object again runs both hooks, and assigning null only removes.
        /// </summary>
        public T Context
        {
            get
            {
                return m_context;
            }
            set
            {
                if (m_context != null)
                {
                    _OnRemoveContext(m_context);
                }
                m_context = value;
                if (m_context != null)
                {
                    _OnSetContext(m_context);
                }
            }
        }

        // 状态
        EventTriggerLogicDefine.EventTriggerState m_state = EventTriggerLogicDefine.EventTriggerState.EventTrigger_Deactive;
        public EventTriggerLogicDefine.EventTriggerState State
        {
            get
            {
                return m_state;
            }
        }

        /// <summary>
        /// Reads through m_data, so it throws NullReferenceException once Dispose has cleared the
        /// data or when the parameterless constructor left it null.
        /// </summary>
        public int TriggerDataID
        {
            get
            {
                return m_data.ID;
            }
        }

        // data
        TriggerData m_data = null;
        protected TriggerData Data
        {
            get
            {
                return m_data;
            }
        }

        // update
        float m_fCurTime = 0.0f;

        protected abstract void _OnSetContext(T context);
        protected abstract void _OnRemoveContext(T context);

        /// <summary>
        /// 触发
        /// </summary>
        public virtual bool Start()
        {
            // Only missing data makes Start fail; calling it while already active keeps the
            // elapsed time, since only Stop resets it.
            if (m_data == null)
            {
                return false;
            }
            m_state = EventTriggerLogicDefine.EventTriggerState.EventTirgger_Active;
            return true;
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            _Reset();
            m_state = EventTriggerLogicDefine.EventTriggerState.EventTrigger_Deactive;
            m_fCurTime = 0.0f;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public virtual void Update(float fElpaseTime)
        {
            if (State == EventTriggerLogicDefine.EventTriggerState.EventTrigger_Deactive)
            {
                return;
            }
            if (m_data == null)
            {
                Stop();
                return;
            }
            // 计时
            if (! m_data.Infinite)
            {
                // Expiry needs the total to exceed LastedTime strictly: with LastedTime 2 and
                // steps of 0.5, the total is exactly 2.0 after the fourth update and the trigger
                // stops on the fifth at 2.5.
                m_fCurTime += fElpaseTime;
                if (m_fCurTime > m_data.LastedTime)
                {
                    Stop();
                    return;
                }
            }

        }

        /// <summary>
        /// 析构
        /// </summary>
        public void Dispose()
        {
            // Stop comes first so _Reset runs while the context is still attached; the setter then
            // calls _OnRemoveContext before the data is dropped.
            Stop();
            if (Context != null)
            {
                Context = null;
            }
            m_data = null;

        }

        protected void _OnEvent(object sender, EventArgs arg)
        {
            if (State == EventTriggerLogicDefine.EventTriggerState.EventTrigger_Deactive)
            {
                return;
            }
            // 有条件
            if (m_data.ConditionGroup.Conditions.Count < 1)
            {
                // A group with no conditions never runs its actions; the trigger stays active and
                // keeps waiting.
                return;
            }

            // One condition processor, chosen by the trigger event, evaluates every condition;
            // without one the trigger stops until started again.
            IEventTriggerConditionProcesser<T> conditionProcesser = _GetConditionProcesser(m_data.TriggerEvent);
            if (conditionProcesser == null)
            {
                Stop();
                return;
            }

            // result
            bool bResult = _ProcessConditionResult(conditionProcesser, m_data.ConditionGroup.Conditions[0], sender, arg);
            // The group's single operation type applies at every step and every condition is
            // evaluated, since &= and |= do not short-circuit: results true, false, true give
            // false under And and true under Or.
            for (int index = 1; index < m_data.ConditionGroup.Conditions.Count; ++index)
            {
                if (m_data.ConditionGroup.OperationType == TriggerConditionOprationType.TriggerCondOpType_And)
                {
                    bResult &= _ProcessConditionResult(conditionProcesser, m_data.ConditionGroup.Conditions[index], sender, arg);
                }
                else
                {
                    bResult |= _ProcessConditionResult(conditionProcesser, m_data.ConditionGroup.Conditions[index], sender, arg);
                }
            }

            // execute
            if (bResult)
            {
                // Actions run in list order; one without a processor is skipped and the rest still
                // run.
                for (int index = 0; index < m_data.Actions.Count; ++index)
                {
                    IEventTriggerActionProcesser<T> processer = this._GetActionProcesser(m_data.Actions[index].ActionType);
                    if (processer == null)
                    {
                        continue;
                    }
                    processer.Process(Context, m_data.TriggerEvent, m_data.Actions[index], sender, arg);
                }
                // 销毁
                if (m_data.DestroyType == TriggerDestroyType.ETDT_ONCE)
                {
                    // ETDT_ONCE deactivates after the first event whose conditions pass; other
                    // destroy types stay active until time runs out or Stop is called.
                    Stop();
                }
            }
        }

        bool _ProcessConditionResult(IEventTriggerConditionProcesser<T> conditionProcesser, TriggerCondition condition, System.Object sender, EventArgs arg)
        {
            // A condition with no data counts as false, which fails an And group but only drops
            // out of an Or group.
            if (condition.Datas.Count < 1)
            {
                return false;
            }
            bool bResult = conditionProcesser.Process(Context, condition.Datas[0], sender, arg);

            for (int index = 1; index < condition.Datas.Count; ++index)
            {
                if (condition.OperationType == TriggerConditionOprationType.TriggerCondOpType_And)
                {
                    bResult &= conditionProcesser.Process(Context, condition.Datas[index], sender, arg);
                }
                else
                {
                    bResult |= conditionProcesser.Process(Context, condition.Datas[index], sender, arg);
                }
            }

            return bResult;
        }

        /// <summary>
        /// 重置为初始状态
        /// </summary>
        protected abstract void _Reset();


        /// <summary>
        /// A null action processor makes _OnEvent skip that action; a null condition processor
        /// stops the trigger.
        /// </summary>
        protected abstract IEventTriggerActionProcesser<T> _GetActionProcesser(TriggerActionType actionType);

        protected abstract IEventTriggerConditionProcesser<T> _GetConditionProcesser(evvaRa.TriggerEvent.TriggerDefine.TriggerEvent eventType);
    }
}
