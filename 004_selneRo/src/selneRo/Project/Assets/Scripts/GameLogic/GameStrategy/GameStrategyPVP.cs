using UnityEngine;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy
{
    /// <summary>
    /// Marks the level's game controller as running a player-against-player battle, whose rules
    /// the combat server keeps (CombatStrategy carries its requests and notices).
    /// </summary>
    public class GameStrategyPVP : MonoBehaviour
    {
        /// <summary>
        /// The battle's units act each frame and move each fixed step while the level runs.
        /// </summary>
        void Update()
        {
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().Update(Time.time, Time.deltaTime);
        }

        void FixedUpdate()
        {
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FixUpdate(Time.time, Time.deltaTime);
        }
    }
}
