using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using LitJson;
using evvaRa.SkillEffect;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.AttackTargetFSM;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action;
using cybeZo;
using evvaRa.Charactor;
using evvaRa.Skill;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Checks whether a hero can release a skill now and sends skill requests to the combat server;
    /// with none to send them to, the skill goes off here (UseSkill).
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
            if (CombatStrategy.Send(CombatStrategy.CombatMsg.UseSkill, body))
                return true;
            return param != null && UseSkill(param.raiser, skillID, param);
        }

        private static Dictionary<int, SkillEffectData> s_Effects = null;

        /// <summary>
        /// A skill effect from configs/SkillEffectData, read on first use; null when unknown.
        /// </summary>
        private static SkillEffectData _Effect(int effectID)
        {
            if (s_Effects == null)
            {
                s_Effects = new Dictionary<int, SkillEffectData>();
                System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream("configs/SkillEffectData");
                if (stream != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(stream);
                    foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
                    {
                        SkillEffectData data = new SkillEffectData(0);
                        if (data.LoadFromXML(node))
                            s_Effects[data.ID] = data;
                    }
                }
            }
            SkillEffectData effect;
            return s_Effects.TryGetValue(effectID, out effect) ? effect : null;
        }

        /// <summary>
        /// The hero releases the skill: it stops to cast, pays the skill's cost, the skill's
        /// effects hit the enemies it reaches, and its cooldown starts as the combat server's
        /// cooldown notice starts it. False when the hero can't release it now.
        /// </summary>
        public static bool UseSkill(DynamicCharactor hero, int skillID, SkillParam param)
        {
            if (CheckCanUseSkill(skillID, hero, false, true) != UseSkillCheck.SUCCESS)
                return false;
            HeroSkillModel model = hero.GetSkillModelBySkillID(skillID);
            CAttackTargetFSM fsm = hero.GetController<CAttackTargetFSM>();
            if (fsm != null && !fsm.CastSkill(model.ChannelTime))
                return false;
            int mp;
            if (model.LevelModel != null && model.LevelModel.ConsumValue1 > 0
                && hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MP, out mp))
                hero.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MP, mp - model.LevelModel.ConsumValue1);
            List<DynamicCharactor> targets = _Targets(hero, model, param);
            for (int i = 0; i < targets.Count; ++i)
                _Affect(hero, model.LevelModel, targets[i]);
            if (model.LevelModel != null)
            {
                for (int i = 0; i < model.LevelModel.PositiveEffectCount; ++i)
                    _AddBuff(hero, model.LevelModel, i, false);
            }
            JsonData cd = CombatStrategy.Body(hero);
            cd["skill"] = skillID;
            cd["cd"] = model.LevelModel != null ? model.LevelModel.CDTime : 0;
            cybeZo.TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.SkillCD, cd);
            return true;
        }

        /// <summary>
        /// A skill aimed at a unit hits the hero's target; any other hits every enemy within its
        /// range around the point it is cast at (the hero's own spot for an instant skill).
        /// </summary>
        private static List<DynamicCharactor> _Targets(DynamicCharactor hero, HeroSkillModel model, SkillParam param)
        {
            List<DynamicCharactor> list = new List<DynamicCharactor>();
            SkillLevel level = model.LevelModel;
            if (model.Model.OprationType == SkillModelDefine.ESkillOperationType.ESOP_TARGET)
            {
                if (SelectTargetHelper.CheckCanSetTargetToHero(hero, hero.CurrentEnemy))
                    list.Add(hero.CurrentEnemy);
                return list;
            }
            Vector3 center = hero.transform.position;
            if (model.Model.OprationType != SkillModelDefine.ESkillOperationType.ESOP_INST && model.Model.OprationType != SkillModelDefine.ESkillOperationType.ESOP_NONE)
                center = param.Targetloc != Vector3.zero ? param.Targetloc : hero.Skilltransform.position;
            float range = level == null ? 0f : (level.RangeParam1 > 0f ? level.RangeParam1 : level.MaxDistance);
            if (range <= 0f)
                range = hero.staticData.AttackRange;
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => SelectTargetHelper.CheckCanSetTargetToHero(hero, a)
                && Vector3.Distance(a.transform.position, center) <= range + a.colliderRaidus, list);
            return list;
        }

        /// <summary>
        /// The skill's effects on one enemy: physical (AD) or magic (AP) damage of Value1 plus
        /// Value2 percent of the attack power, lessened by armor or magic defence; true damage of
        /// Value1; its non-positive effects stay on the enemy as buffs. A skill without a damage
        /// effect hits as a normal attack does.
        /// </summary>
        private static void _Affect(DynamicCharactor hero, SkillLevel level, DynamicCharactor target)
        {
            int damage = -1;
            for (int i = 0; level != null && i < level.SkillEffectCount; ++i)
            {
                int id;
                level.GetSkillEffect(i, out id);
                SkillEffectData effect = _Effect(id);
                if (effect == null)
                    continue;
                if (effect.InstantType == SkillEffectDataDefine.EInstEffectType.EIET_AD)
                    damage = Mathf.Max(0, damage) + _Damage(hero, target, effect, CharactorDataDefine.EACTORDATA.HERO_CURR_AD, CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR);
                else if (effect.InstantType == SkillEffectDataDefine.EInstEffectType.EIET_AP)
                    damage = Mathf.Max(0, damage) + _Damage(hero, target, effect, CharactorDataDefine.EACTORDATA.HERO_CURR_AP, CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK);
                else if (effect.InstantType == SkillEffectDataDefine.EInstEffectType.EIET_REAL_DAMAGE)
                    damage = Mathf.Max(0, damage) + effect.GetParam(0);
            }
            if (damage < 0)
                damage = _Damage(hero, target, null, CharactorDataDefine.EACTORDATA.HERO_CURR_AD, CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR);
            for (int i = 0; level != null && i < level.DeActEffectCount; ++i)
                _AddBuff(target, level, i, true);
            target.OnDamage(hero, Mathf.Max(1, damage), default(EDamageSourceType));
        }

        private static int _Damage(DynamicCharactor hero, DynamicCharactor target, SkillEffectData effect, CharactorDataDefine.EACTORDATA power, CharactorDataDefine.EACTORDATA defence)
        {
            int attack, guard;
            hero.DynamicData.GetValue((int)power, out attack);
            target.DynamicData.GetValue((int)defence, out guard);
            int raw = effect == null ? attack : effect.GetParam(0) + attack * effect.GetParam(1) / 100;
            return raw * 100 / (100 + Mathf.Max(0, guard));
        }

        /// <summary>
        /// A skill's state effect stays on the unit as a buff for the effect's time.
        /// </summary>
        private static void _AddBuff(DynamicCharactor actor, SkillLevel level, int index, bool bDeAct)
        {
            int id;
            if (!(bDeAct ? level.GetDeActSkillEffect(index, out id) : level.GetPositiveSkillEffect(index, out id)) || id <= 0)
                return;
            SkillEffectData effect = _Effect(id);
            cybeZo.TSingleton<CharactorBuffActionMgr>.GetInstance().AddBuff(actor.InstanceID, id, effect != null ? effect.ConsistTime : 0f);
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
