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
                body["x"] = param.Targetloc.x;
                body["z"] = param.Targetloc.z;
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
                        // The record's ID is the constructor's: LoadFromXML reads all but it.
                        XmlAttribute id = node.Attributes["ID"];
                        SkillEffectData data = new SkillEffectData(id != null ? System.Convert.ToInt32(id.Value) : 0);
                        if (id != null && data.LoadFromXML(node))
                            s_Effects[data.ID] = data;
                    }
                }
            }
            SkillEffectData effect;
            return s_Effects.TryGetValue(effectID, out effect) ? effect : null;
        }

        /// <summary>
        /// The hero releases the skill: it stops to cast, pays the skill's cost, its cooldown starts
        /// as the combat server's cooldown notice starts it, and then the skill's effects hit the
        /// enemies it reaches (a kill is heard after the cast). False when the hero can't release
        /// it now. A skill request that comes back from the combat server is released here too.
        /// </summary>
        public static bool UseSkill(DynamicCharactor hero, int skillID, SkillParam param)
        {
            if (CheckCanUseSkill(skillID, hero, false, true) != UseSkillCheck.SUCCESS)
                return false;
            HeroSkillModel model = hero.GetSkillModelBySkillID(skillID);
            CAttackTargetFSM fsm = hero.GetController<CAttackTargetFSM>();
            if (fsm != null && !fsm.CastSkill(model))
                return false;
            int mp;
            if (model.LevelModel != null && model.LevelModel.ConsumValue1 > 0
                && hero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MP, out mp))
                hero.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MP, mp - model.LevelModel.ConsumValue1);
            JsonData cd = CombatStrategy.Body(hero);
            cd["skill"] = skillID;
            cd["cd"] = model.LevelModel != null ? model.LevelModel.CDTime : 0;
            cybeZo.TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.SkillCD, cd);
            List<DynamicCharactor> targets = _Targets(hero, model, param);
            for (int i = 0; i < targets.Count; ++i)
                _Affect(hero, model.LevelModel, targets[i]);
            if (model.LevelModel != null)
            {
                for (int i = 0; i < model.LevelModel.PositiveEffectCount; ++i)
                    _AddBuff(hero, model.LevelModel, i, false);
            }
            return true;
        }

        /// <summary>
        /// A skill aimed at a unit hits the enemies the cast picked, else the hero's target. A direction skill hits the enemies along
        /// the aimed direction (Skilltransform's) for its range (RangeParam1) and width (RangeParam2);
        /// an area skill those within its range around the aimed point (Skilltransform's); an
        /// instant skill those around the hero.
        /// </summary>
        private static List<DynamicCharactor> _Targets(DynamicCharactor hero, HeroSkillModel model, SkillParam param)
        {
            List<DynamicCharactor> list = new List<DynamicCharactor>();
            SkillModel skill = model.Model;
            if (skill.OprationType == SkillModelDefine.ESkillOperationType.ESOP_TARGET)
            {
                // The enemies the cast picked (the request's targets), else the hero's target.
                for (int i = 0; param != null && i < param.listTarget.Count; ++i)
                {
                    if (SelectTargetHelper.CheckCanSetTargetToHero(hero, param.listTarget[i]) && !list.Contains(param.listTarget[i]))
                        list.Add(param.listTarget[i]);
                }
                if (list.Count == 0 && SelectTargetHelper.CheckCanSetTargetToHero(hero, hero.CurrentEnemy))
                    list.Add(hero.CurrentEnemy);
                return list;
            }
            float range = skill.RangeParam1 > 0f ? skill.RangeParam1 : (model.LevelModel != null && model.LevelModel.MaxDistance > 0f ? model.LevelModel.MaxDistance : hero.staticData.AttackRange);
            Vector3 from = hero.transform.position;
            Vector3 dir = hero.Skilltransform != null ? hero.Skilltransform.rotation * Vector3.forward : hero.transform.forward;
            dir.y = 0f;
            bool line = skill.OprationType == SkillModelDefine.ESkillOperationType.ESOP_DIR || skill.OprationType == SkillModelDefine.ESkillOperationType.ESOP_TUNNELDIR;
            if (skill.OprationType == SkillModelDefine.ESkillOperationType.ESOP_AREA && hero.Skilltransform != null)
                from = hero.Skilltransform.position;
            float width = skill.RangeParam2 > 0f ? skill.RangeParam2 * 0.5f : 1f;
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(a => SelectTargetHelper.CheckCanSetTargetToHero(hero, a)
                && (line ? _InLine(from, dir.normalized, range, width + a.colliderRaidus, a.transform.position)
                    : Vector3.Distance(a.transform.position, from) <= range + a.colliderRaidus), list);
            return list;
        }

        private static bool _InLine(Vector3 from, Vector3 dir, float length, float width, Vector3 pos)
        {
            Vector3 d = pos - from;
            d.y = 0f;
            float along = Vector3.Dot(d, dir);
            return along >= -width && along <= length + width && (d - dir * along).magnitude <= width;
        }

        /// <summary>
        /// The skill's effects on one enemy: its damage, and its non-positive effects stay on the
        /// enemy as buffs.
        /// </summary>
        private static void _Affect(DynamicCharactor hero, SkillLevel level, DynamicCharactor target)
        {
            for (int i = 0; level != null && i < level.DeActEffectCount; ++i)
                _AddBuff(target, level, i, true);
            target.OnDamage(hero, SkillDamage(hero, level, target), default(EDamageSourceType));
        }

        /// <summary>
        /// A skill level's effects on its own user (an item's use skill): a heal gives back Value1 life, at most up to
        /// the unit's full life; its positive effects stay on the user as buffs.
        /// </summary>
        public static void AffectSelf(DynamicCharactor hero, SkillLevel level)
        {
            for (int i = 0; level != null && i < level.SkillEffectCount; ++i)
            {
                int id;
                level.GetSkillEffect(i, out id);
                SkillEffectData effect = _Effect(id);
                if (effect != null && effect.InstantType == SkillEffectDataDefine.EInstEffectType.EIET_HEAL)
                    hero.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, Mathf.Min((int)hero.MaxLife, (int)hero.Life + effect.GetParam(0)));
            }
            for (int i = 0; level != null && i < level.PositiveEffectCount; ++i)
                _AddBuff(hero, level, i, false);
        }

        /// <summary>
        /// The damage of a skill level (a normal attack's too) on the target: physical (AD) or
        /// magic (AP) damage of Value1 plus Value2 percent of the attack power, lessened by armor
        /// or magic defence; true damage of Value1. Without a damage effect it hits as the attack
        /// power does; at least 1.
        /// </summary>
        public static int SkillDamage(DynamicCharactor hero, SkillLevel level, DynamicCharactor target)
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
            return Mathf.Max(1, damage);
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
        /// Spends a skill point on the skill, when the hero has one: the request goes to the combat server, whose
        /// relay levels it (LevelSkill); with none to ask, it goes up here.
        /// </summary>
        public static bool RequestLevelSkill(int skillID, DynamicCharactor hero)
        {
            if (!CharactorHelper.IsValid(hero) || hero.SkillPoint.Value <= 0)
                return false;
            JsonData body = CombatStrategy.Body(hero);
            body["skill"] = skillID;
            if (CombatStrategy.Send(CombatStrategy.CombatMsg.LevelSkill, body))
                return true;
            return LevelSkill(hero, skillID);
        }

        /// <summary>
        /// The hero spends a skill point and the skill goes up a level (up to its highest).
        /// </summary>
        public static bool LevelSkill(DynamicCharactor hero, int skillID)
        {
            if (!CharactorHelper.IsValid(hero) || hero.SkillPoint.Value <= 0)
                return false;
            HeroSkillModel model = hero.GetSkillModelBySkillID(skillID);
            if (model == null || model.Model == null || (model.Model.MaxLevel > 0 && model.level.Value >= model.Model.MaxLevel))
                return false;
            hero.SkillPoint.Value = hero.SkillPoint.Value - 1;
            model.level.Value = model.level.Value + 1;
            model.SetSkill(skillID);
            return true;
        }

        /// <summary>The flash, the summoner effect the blink stick (BlinkCD) and the flash button use.</summary>
        public const int FLASH_EFFECT = 1501;

        /// <summary>How far the flash takes the hero at most (the flash dial's reach, BattleFlash).</summary>
        private const float FLASH_REACH = 4f;

        /// <summary>The way back home, the summoner effect of the downward swipe (JoystickListener) and the back-home
        /// skill's id (MiniMap_Hero, BattleTeachTPPanel).</summary>
        public const int BACK_HOME_EFFECT = 1030000;

        /// <summary>
        /// Uses a summoner effect: aimed at the param's point, or straight ahead of the hero (the callers turn him
        /// first). The request goes to the combat server, whose relay applies it (UseSummonerEffect); with none to
        /// ask, it applies here.
        /// </summary>
        public static bool RequestUseSummonerEffect(int slot, int effectID, SkillParam param)
        {
            DynamicCharactor hero = param != null ? param.raiser : null;
            JsonData body = CombatStrategy.Body(hero);
            body["slot"] = slot;
            body["effect"] = effectID;
            Vector3 aim = Vector3.zero;
            if (param != null)
            {
                aim = param.Targetloc != Vector3.zero || hero == null ? param.Targetloc : hero.transform.position + hero.transform.forward * FLASH_REACH;
                body["x"] = aim.x;
                body["z"] = aim.z;
            }
            if (CombatStrategy.Send(CombatStrategy.CombatMsg.UseSummonerEffect, body))
                return true;
            return UseSummonerEffect(hero, effectID, aim);
        }

        /// <summary>
        /// The hero uses the summoner effect: the flash takes him towards the aimed point, FLASH_REACH at most, and
        /// its cooldown starts on his flash button (the own hero's) and his cards (FlashRevArgs); the way back home
        /// takes him to his base, where he revives. False for a dead hero or an effect the client does not know.
        /// </summary>
        public static bool UseSummonerEffect(DynamicCharactor hero, int effectID, Vector3 aim)
        {
            if (!CharactorHelper.IsValid(hero) || !hero.Alive.Value || (effectID != FLASH_EFFECT && effectID != BACK_HOME_EFFECT))
                return false;
            if (effectID == BACK_HOME_EFFECT)
            {
                hero.transform.position = hero.m_RespawnPos;
                hero.SetLogicPosition(hero.m_RespawnPos);
                return true;
            }
            Vector3 from = hero.transform.position;
            aim.y = from.y;
            Vector3 to = Vector3.Distance(from, aim) > FLASH_REACH ? from + (aim - from).normalized * FLASH_REACH : aim;
            hero.transform.position = to;
            hero.SetLogicPosition(to);
            LevelEventManager events = cybeZo.TSingleton<LevelEventManager>.GetInstance();
            FlashRevArgs cards = new FlashRevArgs();
            cards.intanceid = hero.InstanceID;
            events.RaiseEvent(LevelEventDefine.RemoteFlash, hero, cards);
            events.RaiseEvent(LevelEventDefine.FlashReverse, hero, cards);
            if (hero.InstanceID == cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().GetMainHeroID())
                events.RaiseEvent(LevelEventDefine.COMBAT_FLASH_CD, hero, new TimeArgs());
            return true;
        }
    }
}
