namespace selneRo.Project.UIScript
{
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;
    using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

    /// <summary>
    /// Lobby state for the spectating menu; it opens VideoHallMenuPanel on entry and closes it on
    /// exit; a record played from it enters its battle.
    /// </summary>
    public class ObLookMenuPanelView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.OB_MENU_VIEW; }
        }

        public override void OnEnter(GameState lastState)
        {
            // The true argument is passed on both the show and the hide calls, so the panel is
            // fetched the same way whichever runs first.
            PlayerUIManager.UIManager.Instance.GetPanel<VideoHallMenuPanel>(UIPrefabManager.UIDefine["VideoHallMenuPanel"], true).Show();
            LevelInfoManager.GetInstance().InCombatSever.AddListener(_NotifyInCombatSever);
		}

        public override void OnExit(GameState nextState)
        {
            LevelInfoManager.GetInstance().InCombatSever.RemoveListener(_NotifyInCombatSever);
            PlayerUIManager.UIManager.Instance.GetPanel<VideoHallMenuPanel>(UIPrefabManager.UIDefine["VideoHallMenuPanel"], true).Hide();
        }

        /// <summary>
        /// A record played here announces its battle, which is entered at once (the hall's entry
        /// would end the playback).
        /// </summary>
        private void _NotifyInCombatSever(bool cur, bool last)
        {
            if (cur)
            {
                GameStateManager.GetInstance().ChangeState(GameState.Combat);
            }
        }
    }
}
