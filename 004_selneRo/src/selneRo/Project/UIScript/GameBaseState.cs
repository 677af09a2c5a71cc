/*
 * Base of every game state driven by GameStateManager. The manager calls OnExit on the old state,
 * then OnPreEnter on the new one, then OnEnter, unless the old state's wait panel is active.
 * Update runs on each manager tick for the current state.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public abstract class GameBaseState
    {
        public abstract GameState StateType
        {
            get;
        }

        private NGUIBasePanel mWaitPanel = null;
        /// <summary>
        /// Cached lazily. A null result is not cached, so _RegisterWaitPanel is asked again on each
        /// read until it returns a panel.
        /// </summary>
        public NGUIBasePanel WaitPanel
        {
            get
            {
                if (null == mWaitPanel)
                {
                    mWaitPanel = _RegisterWaitPanel();
                }

                return mWaitPanel;
            }
        }

        // 进入之前就需要做的相关动作
        public virtual void OnPreEnter(GameState lastState) { }
        // 进入
        public virtual void OnEnter(GameState lastState) { }
        // 退出
        public virtual void OnExit(GameState nextState) { }
        // 驱动
        public virtual void Update() { }

        //可选的等待切换Panel
        protected virtual NGUIBasePanel _RegisterWaitPanel()
        {
            return null;
        }

        protected static NGUIBasePanel _GetWaitPanel<T>() where T : NGUIBasePanel
        {
            return PlayerUIManager.UIManager.Instance.GetPanelWithType<T>();
        }
    }
}
