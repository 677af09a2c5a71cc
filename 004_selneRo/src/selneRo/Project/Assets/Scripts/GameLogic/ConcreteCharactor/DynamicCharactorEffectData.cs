using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// A unit's battle effects: the special effects it was granted, by type (a type it was not
    /// granted reads null), and the cooldown of each bag slot's item. One made for a unit that
    /// already has its own reads and writes the unit's.
    /// </summary>
    public class DynamicCharactorEffectData
    {
        /// <summary>
        /// The cooldown of one slot's item, in seconds.
        /// </summary>
        public class SlotEffect
        {
            public float CD;
            public float MaxCD;
        }

        private DynamicCharactor m_Owner;
        private Dictionary<BattleSpecialEffectType, DynamicCharactor.BattleEffect> m_Effects = new Dictionary<BattleSpecialEffectType, DynamicCharactor.BattleEffect>();
        private Dictionary<int, SlotEffect> m_Slots = new Dictionary<int, SlotEffect>();

        public DynamicCharactorEffectData(DynamicCharactor owner)
        {
            m_Owner = owner;
        }

        private DynamicCharactorEffectData Own
        {
            get { return (m_Owner != null && m_Owner.BEffectData != null) ? m_Owner.BEffectData : this; }
        }

        public DynamicCharactor.BattleEffect this[BattleSpecialEffectType type]
        {
            get
            {
                DynamicCharactor.BattleEffect effect;
                return Own.m_Effects.TryGetValue(type, out effect) ? effect : null;
            }
        }

        public SlotEffect this[int slot]
        {
            get
            {
                SlotEffect cd;
                if (!Own.m_Slots.TryGetValue(slot, out cd))
                {
                    cd = new SlotEffect();
                    Own.m_Slots.Add(slot, cd);
                }
                return cd;
            }
        }

        public void SetEffect(BattleSpecialEffectType type, int createID)
        {
            DynamicCharactor.BattleEffect effect = this[type];
            if (effect == null)
            {
                effect = new DynamicCharactor.BattleEffect();
                Own.m_Effects[type] = effect;
            }
            effect.Change(createID);
        }

        /// <summary>
        /// Spends the effect: it stays listed but reads as used.
        /// </summary>
        public void UseBattleBossEffect(BattleSpecialEffectType type, DynamicCharactor user)
        {
            DynamicCharactor.BattleEffect effect = this[type];
            if (effect == null || user == null)
                return;
            effect.Used = true;
        }

        /// <summary>
        /// The slot's item was used: its cooldown starts over.
        /// </summary>
        public void StartCD(int slot, float seconds)
        {
            SlotEffect cd = this[slot];
            cd.MaxCD = seconds;
            cd.CD = seconds;
        }

        public void Update(float fElapseTime)
        {
            foreach (SlotEffect cd in Own.m_Slots.Values)
            {
                if (cd.CD > 0f)
                    cd.CD = cd.CD > fElapseTime ? cd.CD - fElapseTime : 0f;
            }
        }
    }
}
