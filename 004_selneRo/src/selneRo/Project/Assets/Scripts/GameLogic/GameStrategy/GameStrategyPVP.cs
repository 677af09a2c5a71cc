using UnityEngine;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy
{
    /// <summary>
    /// Marks the level's game controller as running a player-against-player battle, whose rules
    /// the combat server keeps (CombatStrategy carries its requests and notices).
    /// </summary>
    public class GameStrategyPVP : MonoBehaviour
    {
    }
}
