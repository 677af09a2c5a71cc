using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// The level's link to the combat server, through CombatStrategy.
    /// </summary>
    public partial class LevelInfoManager
    {
        partial void _ListenCombat(bool bListen)
        {
            TSingleton<CombatStrategy>.GetInstance().Listen(bListen);
        }

        partial void _RequestAttribute(int heroID)
        {
            CombatStrategy.Send(CombatStrategy.CombatMsg.GetAttribute, CombatStrategy.Body(DynamicCharactorMgr.GetInstance().FindCharactor(heroID)));
        }
    }
}
