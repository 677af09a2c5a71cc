// Stand-in for the game's servers, which are not in the repo: the game store (bought with the game's currencies) and
// the items the player owns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The items owned (1110, pushed after the game login), store buys (1101 → 1102, then 1111 for the item gained and
    /// 1006 for the currency spent). Prices come from the client's table configs/StoreData.xml (ItemPriceType_n and
    /// Price_n, the item is ItemID of kind Beloning). Seed: "player" "owned" ([{type, id}], a hero's with its instanceID,
    /// the bagId of the bag's items it wears (a hero bought takes the next), and its use counts lastUseTimes and
    /// fiveStarsPVPTime) and "currencies" ({"priceType": the player's field}). A gem (Beloning 3) bought joins the
    /// player's gems; a package (an item with a suitList "itemID,count[,limitedTime]|…") gives its contents; a lucky
    /// package (Beloning 18) one of them, drawn at random, which the answer carries as luckyItem {itemID, itemCount,
    /// limitedTime, itemIDAgo (0: nothing owned before)}. A hero bought comes with his own skin (his HeroSkinsData row of
    /// SkinType 1) and own weapon (his WeaponData row IsDefault), each told by 1111 too.
    /// </summary>
    public class StoreHandlers : IHandlers
    {
        private const int NOT_ENOUGH_DIAMONDS = 1045;
        private const int NOT_ENOUGH_GOLD = 1046;
        private const int ALREADY_OWNED = 1047;
        /// <summary>The kinds (Beloning) a player owns once: hero, weapon, skin, frame.</summary>
        private static readonly int[] OWNED_ONCE = { 1, 2, 5, 6 };
        private const int LUCKY_PACKAGE = 18;
        private const int GEM = 3;

        private readonly Dictionary<int, XmlElement> m_store = new Dictionary<int, XmlElement>();

        public void Register(Server server)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(server.Assets, "Resources", "configs", "StoreData.xml"));
            foreach (XmlElement record in doc.GetElementsByTagName("RECORD"))
            {
                m_store[int.Parse(record.GetAttribute("ID"))] = record;
            }
            server.Handlers.On(ServerKind.Game, 1101, _OnBuy);
            server.Handlers.OnGameLogin(_SendOwnList);
        }

        private static bool _Owns(JsonData player, int type, int id)
        {
            JsonData owned = player["owned"];
            for (int i = 0; i < owned.Count; ++i)
            {
                if ((int)owned[i]["type"] == type && (int)owned[i]["id"] == id)
                {
                    return true;
                }
            }
            return false;
        }

        private static void _SendOwnList(Session session)
        {
            JsonData rsp = World.NewObject();
            rsp["items"] = session.Account.Player["owned"];
            session.Send(1110, rsp);
        }

        /// <summary>
        /// {storeId, count, priceType}: the price in that currency is taken from the player and the item is his
        /// (errorCode 1 for an item the store does not sell in that currency, 1045 too few diamonds, 1046 too little
        /// gold, 1047 a hero, skin or frame he owns already). A buy's result comes after the item and the player's data, which
        /// the client's result listeners (the store's pages) read.
        /// </summary>
        private void _OnBuy(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int storeId = (int)body["storeId"];
            int count = (int)body["count"];
            string priceType = ((int)body["priceType"]).ToString();
            JsonData currencies = session.Server.World.Section("currencies");
            XmlElement item;
            int price = -1;
            if (m_store.TryGetValue(storeId, out item) && currencies.ContainsKey(priceType))
            {
                foreach (XmlAttribute attribute in item.Attributes)
                {
                    if (attribute.Name.StartsWith("ItemPriceType_") && attribute.Value == priceType)
                    {
                        price = int.Parse(item.GetAttribute("Price_" + attribute.Name.Substring("ItemPriceType_".Length)));
                    }
                }
            }
            JsonData player = session.Account.Player;
            string field = null;
            int type = 0, id = 0, error = 1;
            if (price >= 0)
            {
                field = (string)currencies[priceType];
                type = int.Parse(item.GetAttribute("Beloning"));
                id = int.Parse(item.GetAttribute("ItemID"));
                error = Array.IndexOf(OWNED_ONCE, type) >= 0 && _Owns(player, type, id) ? ALREADY_OWNED
                    : (int)player[field] < price * count ? (field == "charGold" ? NOT_ENOUGH_GOLD : NOT_ENOUGH_DIAMONDS)
                    : 0;
            }
            JsonData rsp = World.NewObject();
            rsp["storeId"] = storeId;
            rsp["count"] = count;
            rsp["errorCode"] = error;
            string[] suits = error == 0 ? item.GetAttribute("suitList").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            if (type == LUCKY_PACKAGE && suits.Length > 0)
            {
                suits = new[] { suits[session.Server.World.NextInt() % suits.Length] };
                string[] drawn = suits[0].Split(',');
                rsp["luckyItem"] = OwnState.Obj("itemID", int.Parse(drawn[0]), "itemCount", drawn.Length > 1 ? int.Parse(drawn[1]) : 1,
                    "limitedTime", drawn.Length > 2 ? int.Parse(drawn[2]) : 0, "itemIDAgo", 0);
            }
            if (error != 0)
            {
                session.Send(1102, rsp);
                return;
            }

            player[field] = (int)player[field] - price * count;
            foreach (string suit in suits)
            {
                string[] parts = suit.Split(',');
                int itemId = int.Parse(parts[0]), itemCount = (parts.Length > 1 ? int.Parse(parts[1]) : 1) * count;
                if (!GemHandlers.GiveGems(session, itemId, itemCount)) DepotHandlers.Give(session, itemId, itemCount);
            }
            if (type == GEM)
            {
                GemHandlers.GiveGems(session, id, count);
            }
            JsonData owned = World.NewObject();
            owned["type"] = type;
            owned["id"] = id;
            if (type == 1)
            {
                int last = 0;
                foreach (JsonData o in player["owned"]) last = Math.Max(last, OwnState.Int(o, "instanceID"));
                owned["instanceID"] = last + 1;
            }
            player["owned"].Add(owned);
            session.Send(1111, owned);
            if (type == 1)
            {
                AwardHandlers.Own(session, 5, OwnState.Int(OwnState.Table(session.Server, "HeroSkinsData").Find(r => OwnState.Int(r, "HeroID") == id
                    && OwnState.Int(r, "SkinType") == 1), "ID"));
                AwardHandlers.Own(session, 2, OwnState.Int(OwnState.Table(session.Server, "WeaponData").Find(r => OwnState.Int(r, "IsDefault") == 1
                    && Array.IndexOf(OwnState.Str(r, "HeroIDs").Split('|'), id.ToString()) >= 0), "ID"));
            }
            LoginHandlers.SendUserData(session);
            session.Send(1102, rsp);
        }
    }
}
