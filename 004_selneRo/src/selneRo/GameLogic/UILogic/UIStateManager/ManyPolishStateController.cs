using System.Collections.Generic;

namespace selneRo.GameLogic.UILogic.UIStateManager
{
    /// <summary>
    /// Steps of the many-times gem polish, in order: asked for, results shown, one picked and
    /// confirmed, polished, result and bonus panel. A new polish starts only from the start or
    /// after a finished one; picking or polishing again only while the results are shown.
    /// </summary>
    public class ManyPolishStateController
    {
        public enum StateType
        {
            Normal = 0,
            ManyPolishState,
            GotoManyPolish,
            ManyPolishResult,
            ConfirmPolish,
            State_Polishing,
            State_Result,
            LargesePanel,
        }

        private static readonly Dictionary<StateType, StateType[]> s_from = new Dictionary<StateType, StateType[]>()
        {
            { StateType.ManyPolishState, new StateType[] { StateType.Normal, StateType.State_Result, StateType.LargesePanel } },
            { StateType.GotoManyPolish, new StateType[] { StateType.ManyPolishResult } },
            { StateType.ConfirmPolish, new StateType[] { StateType.ManyPolishResult } },
        };

        public StateType currentState { get; private set; }

        public void SetCurrentState(StateType state)
        {
            currentState = state;
        }

        /// <summary>
        /// Whether the polish may go on to the step from where it is now.
        /// </summary>
        public bool IsVaildNextState(StateType next)
        {
            StateType[] from;
            if (!s_from.TryGetValue(next, out from))
            {
                return true;
            }
            return System.Array.IndexOf(from, currentState) >= 0;
        }
    }
}
