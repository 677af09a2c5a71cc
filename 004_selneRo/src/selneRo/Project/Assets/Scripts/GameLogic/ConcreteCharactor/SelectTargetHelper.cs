using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;
using evvaRa.Skill;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Picks targets for the player's hero: the nearest or weakest enemy within a skill's reach,
    /// and the next hero or soldier in turn when the player swipes the attack button.
    /// </summary>
    public static class SelectTargetHelper
    {
        private static List<int> s_HeroTargets = new List<int>();
        private static List<int> s_SoliderTargets = new List<int>();

        public static void ClearHeroTargetList()
        {
            s_HeroTargets.Clear();
        }

        public static void ClearSoliderTargetList()
        {
            s_SoliderTargets.Clear();
        }

        /// <summary>
        /// Skills aimed at one unit can pick their target by themselves.
        /// </summary>
        public static bool IsIntelligentSkill(int skillID)
        {
            SkillModel model = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillID);
            return model != null && model.OprationType == SkillModelDefine.ESkillOperationType.ESOP_TARGET;
        }

        private static float _Reach(int skillID, DynamicCharactor actor)
        {
            HeroSkillModelReach reach = new HeroSkillModelReach(skillID, actor);
            return reach.Distance;
        }

        /// <summary>
        /// The reach of a skill for a hero: its level's max distance, or the hero's attack range.
        /// </summary>
        private struct HeroSkillModelReach
        {
            public float Distance;

            public HeroSkillModelReach(int skillID, DynamicCharactor actor)
            {
                Distance = actor.staticData != null ? actor.staticData.AttackRange : 0f;
                selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel model = actor.GetSkillModelBySkillID(skillID);
                if (model != null && model.LevelModel != null && model.LevelModel.MaxDistance > 0f)
                    Distance = model.LevelModel.MaxDistance;
            }
        }

        public static bool CheckCanSetTargetToHero(DynamicCharactor host, DynamicCharactor target)
        {
            return CharactorHelper.IsValid(host) && CharactorHelper.IsValid(target) && target.Alive.Value
                && target.TeamID != host.TeamID && !target.DissappearFlag.Value;
        }

        /// <summary>
        /// The instance id of the enemy a skill should aim at, 0 for none: mode 0 prefers heroes,
        /// mode 1 the enemy with the least life, mode 2 the nearest of any kind; always within reach.
        /// </summary>
        public static int GetChangeTarget(int skillID, int mode, DynamicCharactor actor)
        {
            if (!CharactorHelper.IsValid(actor))
                return 0;
            float reach = _Reach(skillID, actor) + actor.colliderRaidus;
            List<DynamicCharactor> list = new List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => CheckCanSetTargetToHero(actor, a)
                && Vector3.Distance(a.transform.position, actor.transform.position) <= reach + a.colliderRaidus, list);
            DynamicCharactor best = null;
            float bestScore = float.MaxValue;
            for (int i = 0; i < list.Count; ++i)
            {
                DynamicCharactor a = list[i];
                float dist = Vector3.Distance(a.transform.position, actor.transform.position);
                float score = dist;
                if (mode == 0 && (a.staticData == null || a.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EROLE_HERO))
                    score += 10000f;
                else if (mode == 1)
                    score = a.Life;
                if (score < bestScore)
                {
                    bestScore = score;
                    best = a;
                }
            }
            return best != null ? best.InstanceID : 0;
        }

        public static bool TryChangeTarget(int skillID, int mode, DynamicCharactor actor)
        {
            int id = GetChangeTarget(skillID, mode, actor);
            if (id == 0)
                return false;
            return ChangeTarget(actor, DynamicCharactorMgr.GetInstance().FindCharactor(id));
        }

        public static bool ChangeTarget(DynamicCharactor actor, DynamicCharactor target)
        {
            if (!CheckCanSetTargetToHero(actor, target))
                return false;
            actor.ChangeCurrentEnemy(target, true, true);
            return true;
        }

        /// <summary>
        /// Swiping up goes through the enemy heroes in reach, swiping down through the other
        /// enemies, nearest first; a unit already chosen in this round is skipped until all were.
        /// </summary>
        public static bool AutoSelectAttackTarget(DynamicCharactor actor, DragDirection dir, bool bSolider)
        {
            if (!CharactorHelper.IsValid(actor))
                return false;
            bool heroes = dir == DragDirection.DD_UP && !bSolider;
            List<int> used = heroes ? s_HeroTargets : s_SoliderTargets;
            float reach = (actor.staticData != null ? actor.staticData.AttackRange : 0f) + actor.colliderRaidus + 2f;
            List<DynamicCharactor> list = new List<DynamicCharactor>();
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => CheckCanSetTargetToHero(actor, a)
                && (a.staticData != null && a.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO) == heroes
                && Vector3.Distance(a.transform.position, actor.transform.position) <= reach + a.colliderRaidus, list);
            if (list.Count == 0)
                return false;
            list.Sort((a, b) => Vector3.Distance(a.transform.position, actor.transform.position)
                .CompareTo(Vector3.Distance(b.transform.position, actor.transform.position)));
            DynamicCharactor pick = list.Find(a => !used.Contains(a.InstanceID));
            if (pick == null)
            {
                used.Clear();
                pick = list[0];
            }
            used.Add(pick.InstanceID);
            return ChangeTarget(actor, pick);
        }

        /// <summary>
        /// The farthest point the skill reaches straight ahead of the hero.
        /// </summary>
        public static Vector3 GetMaxPos(int skillID, DynamicCharactor actor)
        {
            return actor.transform.position + actor.transform.forward * _Reach(skillID, actor);
        }

        /// <summary>
        /// How far along its reach the skill's indicator stands: the target's distance over the
        /// reach, from 0 to 1, or 1 without a target.
        /// </summary>
        public static float GetSkillShowRate(int skillID, DynamicCharactor actor)
        {
            float reach = _Reach(skillID, actor);
            if (reach <= 0f || !CharactorHelper.IsValid(actor.CurrentEnemy))
                return 1f;
            return Mathf.Clamp01(Vector3.Distance(actor.CurrentEnemy.transform.position, actor.transform.position) / reach);
        }
    }
}
