using UnityEngine;
using cybeZo;
using galvaTra.MemCache.GameObjectCachePool;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.AttackTargetFSM;
using selneRo.Project.Assets.Scripts.AIObject;
using evvaRa.Charactor;
using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Creates units in the level and answers simple questions about them.
    /// </summary>
    public static class CharactorHelper
    {
        private const int FIRST_LOCAL_INSTANCE_ID = 1;
        private static int s_NextInstanceID = FIRST_LOCAL_INSTANCE_ID;

        /// <summary>
        /// A unit is valid while it is in the battle with its model.
        /// </summary>
        public static bool IsValid(this DynamicCharactor actor)
        {
            return actor != null && actor.gameObject != null && DynamicCharactorMgr.GetInstance().FindCharactor(actor.InstanceID) == actor;
        }

        /// <summary>
        /// A living unit with a living target may attack it.
        /// </summary>
        public static bool ActorCanAttack(DynamicCharactor actor)
        {
            return IsValid(actor) && actor.Alive.Value && IsValid(actor.CurrentEnemy) && actor.CurrentEnemy.Alive.Value
                && actor.CurrentEnemy.TeamID != actor.TeamID;
        }

        /// <summary>
        /// The nearest living enemy the unit may target within range (beside both bodies), or null.
        /// </summary>
        public static DynamicCharactor FindNearestEnemy(DynamicCharactor actor, float range)
        {
            List<DynamicCharactor> list = new List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => SelectTargetHelper.CheckCanSetTargetToHero(actor, a)
                && Vector3.Distance(a.transform.position, actor.transform.position) <= range + actor.colliderRaidus + a.colliderRaidus, list);
            DynamicCharactor best = null;
            for (int i = 0; i < list.Count; ++i)
            {
                if (best == null || Vector3.Distance(list[i].transform.position, actor.transform.position)
                    < Vector3.Distance(best.transform.position, actor.transform.position))
                    best = list[i];
            }
            return best;
        }

        /// <summary>
        /// Local units are numbered again from the start (a new test or teaching level).
        /// </summary>
        public static void RestActorCreator()
        {
            s_NextInstanceID = FIRST_LOCAL_INSTANCE_ID;
        }

        public static DynamicCharactor AddRole(int roleID, int respawnPoint, int spawnPoint, int teamID, int ownerID = 0)
        {
            return _Create(roleID, respawnPoint, spawnPoint, teamID, ownerID, s_NextInstanceID++);
        }

        public static DynamicCharactor AddRole(int roleID, int respawnPoint, int spawnPoint, int bornPoint, int teamID, string ai)
        {
            DynamicCharactor actor = _Create(roleID, respawnPoint, bornPoint, teamID, 0, s_NextInstanceID++);
            // A hero given an AI is a robot; other units have theirs already.
            if (actor != null && !string.IsNullOrEmpty(ai) && actor.GetController<ActorAI>() == null)
                actor.AddController(new ActorAI(actor));
            return actor;
        }

        /// <summary>
        /// A unit the combat server created, with the instance id it gave.
        /// </summary>
        public static DynamicCharactor AddRoleWithID(int roleID, int spawnPoint, int teamID, int ownerID, int instanceID)
        {
            return _Create(roleID, spawnPoint, spawnPoint, teamID, ownerID, instanceID);
        }

        /// <summary>
        /// Builds the unit from its data: its model from the cache placed at the spawn point, its
        /// attack state machine and its model's key events (and AI, for all but heroes), added to the
        /// battle's units and to the scene. It revives at the respawn point.
        /// </summary>
        private static DynamicCharactor _Create(int roleID, int respawnPoint, int spawnPoint, int teamID, int ownerID, int instanceID)
        {
            DynamicCharactor.DynamicCharactorData data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(roleID);
            if (data == null)
                return null;
            GameObject point = null;
            Vector3 pos = Vector3.zero;
            if (TSingleton<LevelInfoManager>.GetInstance().GetSpawnObject(spawnPoint, ref point)
                || TSingleton<LevelInfoManager>.GetInstance().GetSpawnObject(respawnPoint, ref point))
                pos = point.transform.position;
            Vector3 respawnPos = pos;
            if (TSingleton<LevelInfoManager>.GetInstance().GetSpawnObject(respawnPoint, ref point))
                respawnPos = point.transform.position;
            GameObject go = string.IsNullOrEmpty(data.Model) ? null : TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(data.Model, pos, true) as GameObject;
            if (go == null)
            {
                // No model art: a blank model with the head dummy its HP bar follows, and the foot dummy a target's
                // marks stand on (a tower's HP bar, the trainings' target tip).
                go = new GameObject(data.Name);
                new GameObject("Dummy_Head_0").transform.parent = go.transform;
                new GameObject("Dummy_foot").transform.parent = go.transform;
            }
            // A tapped unit is known by the instance id after '_' in its name (JoystickListener.On_SimpleTap).
            go.name = data.Name + "_" + instanceID;
            go.transform.position = pos;
            // A hero no unit owns is its own master (the bag, shop and score widgets read a hero's by its OwnerID).
            if (ownerID == 0 && data.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO)
                ownerID = instanceID;
            DynamicCharactor actor = new DynamicCharactor(data, go, instanceID, teamID, ownerID);
            actor.m_RespawnPos = respawnPos;
            actor.SetLogicPosition(pos);
            CAttackTargetFSM fsm = new CAttackTargetFSM();
            fsm.Context = actor;
            actor.AddController(fsm);
            // The model's clips raise their key events (a sound, an effect) as they play.
            if (go.GetComponent<galvaTra.GameObjectController.AnimationController.BasicAnimationController>() != null)
            {
                galvaTra.GameObjectController.EventController.GenericAnimationKeyEventController keys = new galvaTra.GameObjectController.EventController.GenericAnimationKeyEventController();
                keys.Context = go;
                actor.AddController(keys);
            }
            if (data.RoleType != CharactorDataDefine.EACTORROLETYPE.EROLE_HERO)
                actor.AddController(new ActorAI(actor));
            if (!DynamicCharactorMgr.GetInstance().AddCharactor(actor))
            {
                fsm.Context = null;
                return null;
            }
            actor.OnAddToSecne(null);
            return actor;
        }
    }
}
