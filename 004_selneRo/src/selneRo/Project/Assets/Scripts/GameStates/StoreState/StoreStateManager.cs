/*
 * Holds which store tab is current and raises onStateChanged when ChangeState moves to a different
 * tab; asking for the tab already shown does nothing. Tabs are compared by their StoreStateType
 * integer. Dispose returns to the prop tab without raising the event.
 */
using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.GameStates.StoreState
{
    /// <summary>The prop store tab shown now; listeners are told each change.</summary>
    public class StoreStateManager : TSingleton<StoreStateManager>, IDisposable
    {
        /// <summary>A store tab.</summary>
        public class StoreState
        {
            public int Index;

            public StoreState(StoreStateType type)
            {
                Index = (int)type;
            }
        }

        public StoreState CurrentState = new StoreState(StoreStateType.STORE_PROP);
        public event Action<StoreStateType> onStateChanged;

        public void ChangeState(StoreStateType type)
        {
            if (CurrentState.Index == (int)type)
                return;
            // A new StoreState object replaces the old one, so references held elsewhere keep the
            // old tab.
            CurrentState = new StoreState(type);
            if (onStateChanged != null)
                onStateChanged(type);
        }

        public void Dispose()
        {
            CurrentState = new StoreState(StoreStateType.STORE_PROP);
        }
    }
}
