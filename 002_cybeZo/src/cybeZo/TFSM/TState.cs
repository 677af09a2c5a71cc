/*
 * Contract for a state machine state over context T: interrupt checks by target index, enter and
 * exit, per-frame and fixed updates, reset, and disposal.
 */
using System;
using cybeZo;

namespace cybeZo.TFSM
{
    public interface TState<T> : IDisposable2
    {
        int Index { get; set; }

        bool CanInterrupt(int iTargetIndex);

        bool CanForceInterrupt(int iTargetIndex);

        bool TryChange();

        bool OnEnter();

        bool OnExit();

        int Update(float fElapseTime);

        void FixedUpdate(float fElapseTime);

        void SetContext(T context);

        void Reset();
    }
}
