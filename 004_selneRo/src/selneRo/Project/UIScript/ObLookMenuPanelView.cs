namespace selneRo.Project.UIScript
{
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;

    /// <summary>
    /// Lobby state for the spectating menu; it only opens VideoHallMenuPanel on entry and closes it
    /// on exit.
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
		}

        public override void OnExit(GameState nextState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<VideoHallMenuPanel>(UIPrefabManager.UIDefine["VideoHallMenuPanel"], true).Hide();
        }
    }
}
