/*
 * Singleton holding the store's starting page (the food page by default) and the game state to
 * enter on quitting; Dispose does nothing.
 */
using System;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class StorePanelJumpMgr : TSingleton<StorePanelJumpMgr>, IDisposable
    {
        public StoreUIDefine.PageType StoreInitPage = StoreUIDefine.PageType.StoreFoodPage;

        public GameState QuitJumpState = GameState.FunctionChoice;

        public void Dispose()
        {
        }
    }
}
