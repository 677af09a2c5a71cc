namespace selneRo.Project.UIScript
{
    using System.Collections.Generic;
    using UnityEngine;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.DataManager.Combat;
    using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
    using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
    using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
    using selneRo.Project.Assets.Scripts.GameStates;
    using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
    using cybeZo;

    /// <summary>
    /// Tutorial state: the training's teach level loads, its game controller is entered as the level (against
    /// the level, with no players' teams: the tutorial makes its own units) and the tutorial's
    /// managers are told it starts.
    /// </summary>
    public class TutorialView : BattleView
    {
        private bool m_bLevelEntered = false;

        public override GameState StateType
        {
            get { return GameState.TUTORIAL_VIEW; }
        }
        public override void OnEnter(GameState lastState)
        {
            m_bLevelEntered = false;
            // The training's teach level, by the teach popup's button (GlobalDefine's teach levels).
            GameState view = LoadingLevelConfig.to_view;
            string level = view == GameState.TeachTrainChallenge ? GlobalDefine.LEVEL_TEACH_NORAML
                : view == GameState.TeachTrainAdvance ? GlobalDefine.LEVEL_TEACH_ADVANCE : GlobalDefine.LEVEL_TEACH;
            Application.LoadLevelAdditive(level);
            // A training is fought against the level (its end panel reads the level's report, not a combat server's).
            TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel = CombatModel.PVE;
        }

        public override void Update()
        {
            if (m_bLevelEntered)
                return;
            GameObject controller = GameObject.FindGameObjectWithTag("GameController");
            if (controller == null)
                return;
            m_bLevelEntered = true;
            TSingleton<CombatDataRemoteManager>.GetInstance().UpdatePveTeamMsg(new List<CombatTeamInfo>());
            // Its units are counted afresh: the tutorial knows its buildings by their ids.
            CharactorHelper.RestActorCreator();
            if (!TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(1, controller))
                return;
            controller.AddComponent<GameStrategyPVE>();
            TSingleton<CombatStrategy>.GetInstance().InitStrategy();
            TSingleton<LevelInfoManager>.GetInstance().m_BattleTeachStart.Value = true;
        }

        /// <summary>
        /// As a battle's (BattleView.OnExit): the training's level is left with its units and its end panel (kept for
        /// the way back, it keeps its result), so that the next training starts with none; and the next battle is
        /// fought against players unless it says otherwise.
        /// </summary>
        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel = CombatModel.PVP;
        }

    }
}
