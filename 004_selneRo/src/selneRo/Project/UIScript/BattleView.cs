using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using PlayerUIManager;
using selneRo.GameLogic.Store.BattleShop;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class BattleView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.Battle; }
        }

        public override void OnEnter(GameState lastState)
        {
            // The can-not-buy manager lives only while the battle state is active; exit disposes
            // it.
            TSingleton<BattleShopCanNotBuyItemMgr>.GetInstance().Init();
        }

        public override void OnExit(GameState nextState)
        {
            TSingleton<BattleShopCanNotBuyItemMgr>.GetInstance().Dispose();
        }
    }
}
