using System.IO;
using cybeZo;
using cybeZo.TFSM;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.FSMController
{
    /// <summary>
    /// Controller that runs one state machine on its context (a unit or a skill button): states
    /// are added by index, the current one updates each frame while the controller is enabled.
    /// CurrentState and LastState are the indices, -1 when there is none.
    /// </summary>
    public class TCharactorFSMController<T> : IController<T> where T : class
    {
        private TFStateMachine<T> m_fsm = new TFStateMachine<T>();
        private T m_context = null;
        private bool m_bEnable = false;

        public TCharactorFSMController()
        {
        }

        /// <summary>
        /// The old context's hook runs first; the new one is stored by the base _OnSetContext.
        /// </summary>
        public T Context
        {
            get { return m_context; }
            set
            {
                if (m_context != null)
                {
                    _OnRemoveContext(m_context);
                }
                _OnSetContext(value);
            }
        }

        public virtual bool Enable
        {
            get { return m_bEnable; }
            set { m_bEnable = value; }
        }

        public int CurrentState
        {
            get { return m_fsm.CurrentState == null ? -1 : m_fsm.CurrentState.Index; }
        }

        public int LastState
        {
            get { return m_fsm.PrevState == null ? -1 : m_fsm.PrevState.Index; }
        }

        public bool AddState(int iIndex, TState<T> state)
        {
            return m_fsm.AddState(iIndex, state);
        }

        public void AddStateChangeListener(UnityEngine.Events.UnityAction<int, int> listener)
        {
            m_fsm.AddStateChangeListener(listener);
        }

        /// <summary>
        /// True when the current state lets itself be forced out (towards any other state).
        /// </summary>
        public bool CheckForceInterrupt()
        {
            TState<T> cur = m_fsm.CurrentState;
            return cur == null || cur.CanForceInterrupt(-1);
        }

        public virtual int Update(float fElpaseTime)
        {
            if (!m_bEnable)
            {
                return 0;
            }
            return m_fsm.Update(fElpaseTime);
        }

        public virtual int FixedUpdate(float fElpaseTime)
        {
            if (m_bEnable)
            {
                m_fsm.FixedUpdate(fElpaseTime);
            }
            return 0;
        }

        public void onCVisible(bool bCVisible)
        {
        }

        public virtual void Reset()
        {
            if (m_fsm.CurrentState != null)
            {
                m_fsm.CurrentState.Reset();
            }
        }

        public void Save(BinaryWriter bw)
        {
            bw.Write(CurrentState);
        }

        public bool Load(BinaryReader br)
        {
            int state = br.ReadInt32();
            return state < 0 || _ChangeState(state, true, false);
        }

        /// <summary>
        /// Detaches the context and disposes every state.
        /// </summary>
        public virtual void Dispose(bool bShouldRecycle)
        {
            Context = null;
            m_bEnable = false;
            m_fsm.Dispose();
        }

        protected bool _ChangeState(int iIndex, bool bForce, bool bSameStateCanChange)
        {
            return m_fsm.ChangeState(iIndex, bForce, bSameStateCanChange);
        }

        protected virtual void _OnSetContext(T context)
        {
            m_context = context;
            m_fsm.SetContext(context);
        }

        protected virtual void _OnRemoveContext(T context)
        {
            m_context = null;
            m_fsm.SetContext(null);
        }
    }
}
