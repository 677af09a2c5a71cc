namespace selneRo.Project.Assets.Scripts.GameStates
{
    /// <summary>
    /// Named states the hero pages jump to.
    /// </summary>
    public static class GameStateDefine
    {
        public const GameState HeroManagePageState = GameState.heroManage;
    }
}
