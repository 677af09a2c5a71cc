using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.AIObject
{
    /// <summary>
    /// The AI a unit is given (AddRole's ai, or its role): a tower or base hits the enemies in its
    /// attack range; a creep, or a hero played by the AI (a robot), fights the enemies in sight and
    /// else walks the lane to the nearest enemy building; the robot also uses its skills. The hero
    /// the local player controls is left to the player. The AI gives its orders as the player's
    /// controls do, through the level's action events.
    /// </summary>
    public class ActorAI
    {
        private const float THINK_TIME = 0.2f;

        private DynamicCharactor m_Actor;
        private float m_Think = 0f;

        public ActorAI(DynamicCharactor actor)
        {
            m_Actor = actor;
        }

        private bool _IsBuilding(DynamicCharactor actor)
        {
            if (actor.staticData == null)
                return false;
            CharactorDataDefine.EACTORROLETYPE type = actor.staticData.RoleType;
            return type == CharactorDataDefine.EACTORROLETYPE.EROLE_TOWER || type == CharactorDataDefine.EACTORROLETYPE.EROLE_BASE
                || type == CharactorDataDefine.EACTORROLETYPE.EROLE_HOME || type == CharactorDataDefine.EACTORROLETYPE.EROLE_CAMP
                || type == CharactorDataDefine.EACTORROLETYPE.EROLE_GOD;
        }

        private void _Order(LevelEventDefine eventID, int status, Vector3 pos)
        {
            ChangeActionArgs args = TEventArgs<ChangeActionArgs>.AutoCreate();
            args.actionStatus = status;
            args.source = RequestSource.AI;
            args.vDesPos = pos;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(eventID, m_Actor, args);
        }

        public void Update(float fElapseTime)
        {
            m_Think -= fElapseTime;
            if (m_Think > 0f || !CharactorHelper.IsValid(m_Actor) || !m_Actor.Alive.Value || m_Actor.staticData == null)
                return;
            m_Think = THINK_TIME;
            // The player's own hero is the player's; a unit with no normal attack (a base) stands.
            if (TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() == m_Actor.InstanceID || m_Actor.staticData.AttackSkillID <= 0)
                return;
            bool building = _IsBuilding(m_Actor);
            float sight = building ? m_Actor.staticData.AttackRange : m_Actor.staticData.SightRange;
            DynamicCharactor enemy = m_Actor.CurrentEnemy;
            if (!SelectTargetHelper.CheckCanSetTargetToHero(m_Actor, enemy) || Vector3.Distance(enemy.transform.position, m_Actor.transform.position)
                > sight + m_Actor.colliderRaidus + enemy.colliderRaidus)
                enemy = CharactorHelper.FindNearestEnemy(m_Actor, sight);
            if (enemy != null)
            {
                m_Actor.ChangeCurrentEnemy(enemy, true, false);
                if (m_Actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO)
                    _UseSkill(enemy);
                _Order(LevelEventDefine.ACTION_BEGIN, (int)ACTION_STATUS.ATTACK, Vector3.zero);
                return;
            }
            m_Actor.ChangeCurrentEnemy(null, true, false);
            DynamicCharactor goal = building ? null : _NearestEnemyBuilding();
            _Order(LevelEventDefine.ON_ACTOR_ACTIONCHANGE, (int)ACTION_STATUS.IDLE, goal != null ? goal.transform.position : Vector3.zero);
        }

        private DynamicCharactor _NearestEnemyBuilding()
        {
            List<DynamicCharactor> list = new List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => _IsBuilding(a) && SelectTargetHelper.CheckCanSetTargetToHero(m_Actor, a), list);
            DynamicCharactor best = null;
            for (int i = 0; i < list.Count; ++i)
            {
                if (best == null || Vector3.Distance(list[i].transform.position, m_Actor.transform.position)
                    < Vector3.Distance(best.transform.position, m_Actor.transform.position))
                    best = list[i];
            }
            return best;
        }

        /// <summary>
        /// The first skill that can go off at the enemy now is cast at it.
        /// </summary>
        private void _UseSkill(DynamicCharactor enemy)
        {
            for (int i = 0; ; ++i)
            {
                HeroSkillModel model = m_Actor.GetSkillModelByIndex(i);
                if (model == null)
                    return;
                float reach = model.LevelModel != null && model.LevelModel.MaxDistance > 0f ? model.LevelModel.MaxDistance : m_Actor.staticData.AttackRange;
                if (UseHeroSkillHelper.CheckCanUseSkill(model.ID, m_Actor, true, true) != UseHeroSkillHelper.UseSkillCheck.SUCCESS
                    || Vector3.Distance(enemy.transform.position, m_Actor.transform.position) > reach + m_Actor.colliderRaidus + enemy.colliderRaidus)
                    continue;
                // Aimed as the player aims: at the enemy's spot, facing it.
                Vector3 dir = enemy.transform.position - m_Actor.transform.position;
                m_Actor.Skilltransform.position = enemy.transform.position;
                if (dir != Vector3.zero)
                    m_Actor.Skilltransform.rotation = Quaternion.LookRotation(dir);
                SkillParam param = SkillParam.AutoCreate();
                param.raiser = m_Actor;
                param.loc = m_Actor.transform.position;
                param.Targetloc = enemy.transform.position;
                param.listTarget.Add(enemy);
                UseHeroSkillHelper.RequestUseSkill(m_Actor.TeamID, model.ID, param);
                return;
            }
        }
    }
}
