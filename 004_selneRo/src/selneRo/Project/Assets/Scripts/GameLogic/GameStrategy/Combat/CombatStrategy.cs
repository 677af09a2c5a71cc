using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat
{
    /// <summary>
    /// The battle's side of the client: its event processor turns the player's actions (use an
    /// item, buy or sell in the battle shop, use a skill) into requests to the combat server. The
    /// server's answer changes the units; nothing here changes them by itself.
    /// </summary>
    public class CombatStrategy : TSingleton<CombatStrategy>, System.IDisposable
    {
        /// <summary>
        /// Combat request ids, in the order the requests were added.
        /// </summary>
        public enum CombatMsg
        {
            UseSkill = 3001,
            CancelSkill = 3002,
            LevelSkill = 3003,
            UseSummonerEffect = 3004,
            UseItem = 3005,
            BuyShopItem = 3006,
            SellShopItem = 3007,
            GetAttribute = 3008,
            ProposeCapitulate = 3009,
            CapitulateVote = 3010,
            GetFreeEquip = 3011,
            ChangeFreeEquip = 3012,
        }

        /// <summary>
        /// Checks the player's battle actions against the rules the client knows and sends them.
        /// </summary>
        public class CombatEventProcesser
        {
            /// <summary>
            /// Uses what a bag slot holds: bag 1 the hero's own skill item, 2 an equipment slot, 5 a
            /// ward placed at (x, y).
            /// </summary>
            public bool RequestUseItem(DynamicCharactor hero, int bagType, int slot, int x = 0, int y = 0)
            {
                if (!CharactorHelper.IsValid(hero) || !hero.Alive.Value)
                    return false;
                JsonData body = Body(hero);
                body["bag"] = bagType;
                body["slot"] = slot;
                body["x"] = x;
                body["y"] = y;
                return Send(CombatMsg.UseItem, body);
            }

            public PropUseSkillHelper.UseSkillCheck CanUseItemSkill(DynamicCharactor hero, int bagType, int slot)
            {
                return PropUseSkillHelper.CanUseEquipSKill(hero, bagType, slot);
            }

            /// <summary>
            /// Whether the hero may buy the item now (see BattleShopManager.CheckBuy).
            /// </summary>
            public bool CheckBuyBattleShopItem(DynamicCharactor hero, int itemID)
            {
                return TSingleton<BattleShopManager>.GetInstance().CheckBuy(hero, itemID) == BattleShopManager.BuyResult.OK;
            }

            public bool RequestBuyBattleShopItem(DynamicCharactor hero, int itemID)
            {
                if (!CheckBuyBattleShopItem(hero, itemID))
                    return false;
                JsonData body = Body(hero);
                body["item"] = itemID;
                return Send(CombatMsg.BuyShopItem, body);
            }

            public bool RequestSellBattleShopItem(DynamicCharactor hero, int slot)
            {
                if (!CharactorHelper.IsValid(hero))
                    return false;
                JsonData body = Body(hero);
                body["slot"] = slot;
                return Send(CombatMsg.SellShopItem, body);
            }
        }

        public CombatEventProcesser EventProcesser = new CombatEventProcesser();

        /// <summary>
        /// Requests of the battle carry the acting unit's instance id.
        /// </summary>
        public static JsonData Body(DynamicCharactor actor)
        {
            JsonData body = new JsonData();
            body["actor"] = actor != null ? actor.InstanceID : 0;
            return body;
        }

        /// <summary>
        /// Sends a request over the combat connection; false when there is none (offline, or the
        /// connection is lost).
        /// </summary>
        public static bool Send(CombatMsg msg, JsonData body)
        {
            RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
            if (RemoteManager.OffLine)
                return false;
            return remote.SendCombatMessage((int)msg, body.ToJson());
        }

        public void Dispose()
        {
            EventProcesser = new CombatEventProcesser();
        }
    }
}
