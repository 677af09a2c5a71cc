using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;
using PlayerUIManager;
using selneRo.GameLogic.Store.BattleShop;
using cybeZo.Helper;
using cybeZo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The battle: the map's scene (Map + map id) loads under the battle's loading screen; once its game controller is
    /// there the level is entered with the rules of its mode, against the level (PVE) or the combat server's.
    /// </summary>
    public class BattleView : GameBaseState
    {
        private const string MAP_SCENE = "Map";
        private bool m_bLevelEntered = false;

        public override GameState StateType
        {
            get { return GameState.Battle; }
        }

        public override void OnEnter(GameState lastState)
        {
            // The can-not-buy manager lives only while the battle state is active; exit disposes
            // it.
            TSingleton<BattleShopCanNotBuyItemMgr>.GetInstance().Init();
            m_bLevelEntered = false;
            // The loading screen is a root of its own: it outlives the scene load and takes itself away once loaded.
            Object loading = xGameObjectUtility.CreatResourceInstance(UIPrefabManager.UIDefine["BattleLoading"]);
            if (loading != null)
                Object.DontDestroyOnLoad(loading);
            // The view the last battle's return went to (the hall) is reached: the map's load must not switch to it
            // again (GameHallScene.OnLevelWasLoaded changes to LoadingLevelConfig.to_view on every scene load).
            LoadingLevelConfig.to_view = GameState.invalid;
            Application.LoadLevelAdditive(MAP_SCENE + TSingleton<CombatDataRemoteManager>.GetInstance().MapID);
        }

        public override void Update()
        {
            if (m_bLevelEntered)
                return;
            GameObject controller = GameObject.FindGameObjectWithTag("GameController");
            if (controller == null)
                return;
            m_bLevelEntered = true;
            if (!TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(1, controller))
                return;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MAP_PVE)
                controller.AddComponent<GameStrategyPVE>();
            else
                controller.AddComponent<GameStrategyPVP>();
            TSingleton<CombatStrategy>.GetInstance().InitStrategy();
        }

        /// <summary>
        /// The battle's level is left as the test levels leave it (TestLevelPanel): back to level 0 (its bags go), and
        /// its units (each out of the scene first, which hands its HP bar back) with their AI and buffs, so that the next
        /// battle starts with none of them. Its end panel, kept for the way back, goes too (it keeps its battle's result),
        /// and the observer's panel with its hero cards before their units (a card lets go of its unit's data).
        /// </summary>
        public override void OnExit(GameState nextState)
        {
            TSingleton<BattleShopCanNotBuyItemMgr>.GetInstance().Dispose();
            BattleEndPanel end = UIManager.Instance.GetPanelWithType<BattleEndPanel>();
            if (end != null)
                Object.Destroy(end.gameObject);
            ObOperatePanel ob = Object.FindObjectOfType<ObOperatePanel>();
            if (ob != null)
                Object.DestroyImmediate(ob.gameObject);
            CharactorHelper.RestActorCreator();
            TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(0);
            System.Collections.Generic.List<DynamicCharactor> units = new System.Collections.Generic.List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetAllCharactors(units);
            for (int i = 0; i < units.Count; ++i)
                units[i].OnRemoveFromScene(null);
            DynamicCharactorMgr.GetInstance().Dispose();
            selneRo.Project.Assets.Scripts.AIObject.AICharactorManger.GetInstance().Dispose();
            TSingleton<selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action.CharactorBuffActionMgr>.GetInstance().Dispose();
        }
    }
}
