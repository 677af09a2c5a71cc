using System;
using System.Collections.Generic;
using cybeZo;
using galvaTra.DataComponet;
using selneRo.DataManager.UIString;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.Assets.Scripts.Prop
{
    /// <summary>
    /// Rules on things the store sells: which kinds stack (bought again and again, never "owned"),
    /// whether the store still sells a thing and why not, and a prop's power.
    /// </summary>
    public class GamePropHelper : TSingleton<GamePropHelper>, IDisposable
    {
        /// <summary>Kinds a player owns once (heroes, skins, weapons, frames…).</summary>
        private static readonly HashSet<StoreItem.BelongingType> s_ownedOnce = new HashSet<StoreItem.BelongingType>
        {
            StoreItem.BelongingType.Hero,
            StoreItem.BelongingType.Weapon,
            StoreItem.BelongingType.GEM_HOLE,
            StoreItem.BelongingType.HeroSkin,
            StoreItem.BelongingType.Decoration,
            StoreItem.BelongingType.WeaponSkin,
            StoreItem.BelongingType.GodSculpture,
            StoreItem.BelongingType.Mounts,
            StoreItem.BelongingType.Fashion,
            StoreItem.BelongingType.Kings,
            StoreItem.BelongingType.Theme,
            StoreItem.BelongingType.Faction,
        };

        public static GamePropHelper Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>True for kinds that stack (gems, props, packages, money…).</summary>
        public bool IsOverlappedItem(StoreItem.BelongingType itemType)
        {
            return itemType != StoreItem.BelongingType.None && !s_ownedOnce.Contains(itemType);
        }

        /// <summary>
        /// True when the store does not sell the thing now: no store row sells it, its row is off
        /// sale, or the time is outside its sell window. The reason is the row's offsell text
        /// (empty when it has none).
        /// </summary>
        public bool CheckOffSell(StoreItem.BelongingType itemType, int itemID, out string reason)
        {
            reason = string.Empty;
            GameStoreDataManager stores = TSingleton<GameStoreDataManager>.GetInstance();
            StoreItem store = stores.GetStoreItemByTmplID(itemType, itemID);
            if (store == null)
            {
                return true;
            }
            if (store.OnSell == StoreItem.OnSellType.OnSell && stores.IsValidTime(store))
            {
                return false;
            }
            if (store.offsellDescID > 0)
            {
                reason = TSingleton<UIStringDataManager>.GetInstance().GetString(store.offsellDescID);
            }
            return true;
        }

        /// <summary>The sum of the attribute values the prop's modifiers add (0 for a prop without any).</summary>
        public int GetPropPowerValue(AbstractProp prop)
        {
            if (prop == null)
            {
                return 0;
            }
            BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(prop.ID);
            if (data == null)
            {
                return 0;
            }
            float power = 0;
            List<int> modifiers = data.Modifiers();
            for (int i = 0; i < modifiers.Count; i++)
            {
                AttributeModifierData modifier = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(modifiers[i]);
                if (modifier != null && modifier.EffectType == AttributeModifierData.MODIFIER_BASICEFFECT_TYPE.ATTR)
                {
                    power += modifier.EffectTypeValue;
                }
            }
            return (int)power;
        }

        public void Dispose()
        {
        }
    }
}
