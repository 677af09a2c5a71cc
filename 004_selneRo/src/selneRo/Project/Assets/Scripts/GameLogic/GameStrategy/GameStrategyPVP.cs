using UnityEngine;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy
{
    /// <summary>
    /// Marks the level's game controller as running a player-against-player battle, whose rules
    /// the combat server keeps (CombatStrategy carries its requests and notices).
    /// </summary>
    public class GameStrategyPVP : MonoBehaviour
    {
        /// <summary>
        /// The battle's units act each frame and move each fixed step while the level runs. The combat server's start
        /// heard while the battle's own interface loaded begins the battle once it is loaded.
        /// </summary>
        void Update()
        {
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            if (level.BServerStart && !level.BattleOpened && TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().CombatUILoadComplete)
                TSingleton<CombatStrategy>.GetInstance().StartBattle();
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().Update(Time.time, Time.deltaTime);
        }

        void FixedUpdate()
        {
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FixUpdate(Time.time, Time.deltaTime);
        }

        void Start()
        {
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, _OnActorDead);
        }

        void OnDestroy()
        {
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, _OnActorDead);
        }

        /// <summary>
        /// A destroyed base is reported to the combat server (the quit request naming it), which ends the battle: its
        /// team loses.
        /// </summary>
        private void _OnActorDead(object sender, System.EventArgs e)
        {
            DynamicCharactor actor = sender as DynamicCharactor;
            if (actor != null && actor.staticData != null && actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_BASE
                && TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value)
                CombatStrategy.Send(CombatStrategy.CombatMsg.QuitCombat, CombatStrategy.Body(actor));
        }
    }
}
