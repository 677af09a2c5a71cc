using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Whether an item in a hero's bag can be used now: it must have a use skill, the hero must be
    /// free to act, the item off cooldown and not used up.
    /// </summary>
    public static class PropUseSkillHelper
    {
        public enum UseSkillCheck
        {
            Succ = 0,
            SkillIllegal,
            InPlusState,
            CriActionLower,
            InCd,
            UseCountOut,
        }

        private static Dictionary<long, float> s_ReadyTime = new Dictionary<long, float>();

        private static long _Key(int heroID, int propID)
        {
            return ((long)heroID << 32) | (uint)propID;
        }

        public static bool CanUseEquipSKill(AbstractProp prop)
        {
            BattleProp battleProp = prop as BattleProp;
            return battleProp != null && battleProp.UseSkillID > 0;
        }

        /// <summary>
        /// The item's use skill runs its cooldown from now (the server accepted the use).
        /// </summary>
        public static void StartCD(int heroID, int propID, float seconds)
        {
            s_ReadyTime[_Key(heroID, propID)] = Time.time + seconds;
        }

        /// <summary>
        /// The battle bag an item use names: 1 the skill item bag; 2 (equipment) and 5 (a ward, which BattleEye
        /// counts there) the equipment bag.
        /// </summary>
        public static BattleBagType BagOf(int bagType)
        {
            return bagType == 1 ? BattleBagType.ITEM_BAG : BattleBagType.HeroBattleBag;
        }

        public static UseSkillCheck CanUseEquipSKill(DynamicCharactor hero, int bagType, int slot)
        {
            if (!CharactorHelper.IsValid(hero))
                return UseSkillCheck.SkillIllegal;
            PlayerBag.PlayerBag bag = BattlePlayerBagManager.GetInstance().GetPlayerBag(hero.InstanceID, BagOf(bagType));
            if (bag == null || slot < 0 || slot >= bag.Count())
                return UseSkillCheck.SkillIllegal;
            PlayerBagSlot bagSlot = bag.getSlot(slot);
            if (bagSlot == null || bagSlot.PropItem == null || !CanUseEquipSKill(bagSlot.PropItem))
                return UseSkillCheck.SkillIllegal;
            // STATE_SKILL is "skills may be used" (CharactorStateType.SkillCanUse): off, the hero isn't free to act.
            bool bState = true;
            if (hero.GetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_SKILL, ref bState) && !bState)
                return UseSkillCheck.InPlusState;
            if (bagSlot.ItemCount <= 0)
                return UseSkillCheck.UseCountOut;
            float ready;
            if (s_ReadyTime.TryGetValue(_Key(hero.InstanceID, bagSlot.PropItem.ID), out ready) && Time.time < ready)
                return UseSkillCheck.InCd;
            return UseSkillCheck.Succ;
        }
    }
}
