using UnityEngine;
using LitJson;
using cybeZo;
using evvaRa.Charactor;
using evvaRa.Skill;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Checks whether a hero can release a skill now and sends skill requests to the combat server.
    /// </summary>
    public static class UseHeroSkillHelper
    {
        public enum UseSkillCheck
        {
            SUCCESS = 0,
            NOT_ACTIVE,
            NOT_CD,
            LACK_OF_ENERGY,
            IN_MOVE,
            ERROR_NO_TARGET,
            ERROR_TARGET_IS_NOT_FIT,
            ERROR_OUT_OF_MAX_DISTANCE,
            ERROR_NO_CONSUME,
            ERROR_UNKNOWN,
        }

        /// <summary>
        /// In order: the hero lives and has the skill, the skill is active, off cooldown, paid for,
        /// and (when bCheckTarget) the hero's target is alive and within the skill's reach.
        /// </summary>
        public static UseSkillCheck CheckCanUseSkill(int skillID, DynamicCharactor hero, bool bCheckTarget, bool bCheckConsume)
        {
            if (!CharactorHelper.IsValid(hero) || !hero.Alive.Value)
                return UseSkillCheck.ERROR_UNKNOWN;
            HeroSkillModel model = hero.GetSkillModelBySkillID(skillID);
            if (model == null || model.Model == null)
                return UseSkillCheck.ERROR_UNKNOWN;
            if (!model.Active)
                return UseSkillCheck.NOT_ACTIVE;
            if (model.cdTime > 0f || !model.IsCanUse.Value)
                return UseSkillCheck.NOT_CD;
            if (bCheckConsume && !CheckConsum(model, hero))
                return UseSkillCheck.LACK_OF_ENERGY;
            if (bCheckTarget && model.Model.OprationType == SkillModelDefine.ESkillOperationType.ESOP_TARGET)
            {
                DynamicCharactor target = hero.CurrentEnemy;
                if (!CharactorHelper.IsValid(target) || !target.Alive.Value)
                    return UseSkillCheck.ERROR_NO_TARGET;
                if (model.LevelModel != null && model.LevelModel.MaxDistance > 0
                    && Vector3.Distance(hero.transform.position, target.transform.position) > model.LevelModel.MaxDistance + hero.colliderRaidus + target.colliderRaidus)
                    return UseSkillCheck.ERROR_OUT_OF_MAX_DISTANCE;
            }
            return UseSkillCheck.SUCCESS;
        }

        /// <summary>
        /// Whether the hero holds the energy (or whatever the skill consumes) its level asks for.
        /// </summary>
        public static bool CheckConsum(HeroSkillModel model, DynamicCharactor hero)
        {
            if (model == null || model.LevelModel == null || hero == null)
                return false;
            int need = model.LevelModel.ConsumValue1;
            if (need <= 0)
                return true;
            int have;
            if (!hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MP, out have))
                return false;
            return have >= need;
        }

        /// <summary>
        /// Whether a unit of this role type is among the kinds the mask lets the skill affect
        /// (bit n stands for role type n).
        /// </summary>
        public static bool CheckAffectRoleType(CharactorDataDefine.EACTORROLETYPE roleType, int mask)
        {
            return (mask & (1 << (int)roleType)) != 0;
        }

        public static bool RequestUseSkill(int teamID, int skillID, SkillParam param)
        {
            JsonData body = CombatStrategy.Body(param != null ? param.raiser : null);
            body["team"] = teamID;
            body["skill"] = skillID;
            if (param != null)
            {
                body["x"] = (double)param.Targetloc.x;
                body["z"] = (double)param.Targetloc.z;
                JsonData targets = JsonMapper.ToObject("[]");
                for (int i = 0; i < param.listTarget.Count; ++i)
                {
                    if (param.listTarget[i] != null)
                        targets.Add(param.listTarget[i].InstanceID);
                }
                body["targets"] = targets;
            }
            return CombatStrategy.Send(CombatStrategy.CombatMsg.UseSkill, body);
        }

        public static bool RequestCancleSkill(DynamicCharactor hero, int skillID, bool bForce)
        {
            JsonData body = CombatStrategy.Body(hero);
            body["skill"] = skillID;
            body["force"] = bForce;
            return CombatStrategy.Send(CombatStrategy.CombatMsg.CancelSkill, body);
        }

        /// <summary>
        /// Spends a skill point on the skill, when the hero has one.
        /// </summary>
        public static bool RequestLevelSkill(int skillID, DynamicCharactor hero)
        {
            if (!CharactorHelper.IsValid(hero) || hero.SkillPoint.Value <= 0)
                return false;
            JsonData body = CombatStrategy.Body(hero);
            body["skill"] = skillID;
            return CombatStrategy.Send(CombatStrategy.CombatMsg.LevelSkill, body);
        }

        public static bool RequestUseSummonerEffect(int slot, int effectID, SkillParam param)
        {
            JsonData body = CombatStrategy.Body(param != null ? param.raiser : null);
            body["slot"] = slot;
            body["effect"] = effectID;
            if (param != null)
            {
                body["x"] = (double)param.Targetloc.x;
                body["z"] = (double)param.Targetloc.z;
            }
            return CombatStrategy.Send(CombatStrategy.CombatMsg.UseSummonerEffect, body);
        }
    }
}
