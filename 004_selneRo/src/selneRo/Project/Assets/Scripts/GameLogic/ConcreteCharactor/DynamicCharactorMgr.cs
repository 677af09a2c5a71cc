using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using galvaTra.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// The units of the battle by instance id.
    /// </summary>
    public class DynamicCharactorMgr : CharactorManager<DynamicCharactor>
    {
        private static DynamicCharactorMgr s_Instance = null;

        /// <summary>
        /// A unit that leaves the battle is no longer anyone's current enemy.
        /// </summary>
        public DynamicCharactorMgr()
        {
            m_CallBackRemoveActor = removed => ImplFunForEachCharactor(actor =>
            {
                if (actor.CurrentEnemy == removed)
                    actor.ChangeCurrentEnemy(null, false, false);
            });
        }

        public static DynamicCharactorMgr GetInstance()
        {
            if (s_Instance == null)
                s_Instance = new DynamicCharactorMgr();
            return s_Instance;
        }

        public static DynamicCharactorMgr Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// The living units of a team with the given role type, added to list.
        /// </summary>
        public void getAliveTypeActorByFilter_Team(int teamID, CharactorDataDefine.EACTORROLETYPE roleType, List<DynamicCharactor> list)
        {
            GetActorByFilterFun(actor => actor.TeamID == teamID && actor.Alive.Value
                && actor.staticData != null && actor.staticData.RoleType == roleType, list);
        }

        /// <summary>
        /// Takes the unit out of the battle and hands its model back to the cache.
        /// </summary>
        public void RecycleCharactor(DynamicCharactor actor)
        {
            if (actor == null)
                return;
            actor.OnRemoveFromScene(null);
            RemoveCharactor(actor);
            actor.Dispose(true);
        }
    }
}
