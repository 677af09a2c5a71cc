// Stand-in for the game's servers, which are not in the repo: the game server's top-ups, cards and stamina.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Top-ups and cards (7201 and 7305 notices at login, 7301, 7302 → 7304) and stamina (7401, 7402). A real-money
    /// top-up stays unpaid: no payment ever comes, so it is answered "not paid" (1) and gives nothing. A card bought
    /// with diamonds or gold (the client's ChargeData prices) is paid from the player's money (short: 1045, 1046) and
    /// runs its services for monthCardDays more days. Seed sections: "chargeInfo" (each account's own: totalCharge,
    /// items {id, bought, limit}), "monthCards" (each account's own: list {type, endTime}), "monthCardServices" (the
    /// services of each card's ChargeType), "monthCardDays", "power" (each account's own: power, maxPower,
    /// maxGodPower, buyPrices (diamonds of the n-th buy), buyTimes). An instant revive in battle (7303 → 7304) is paid
    /// in diamonds held: the "battle" section's reliveCost, plus reliveStep for each second the hero had left to wait.
    /// </summary>
    public class ChargeHandlers : IHandlers
    {
        private const int NOT_PAID = 1;
        private const int NOT_ENOUGH_DIAMONDS = 1045;
        private const int NOT_ENOUGH_GOLD = 1046;
        private const int PRICE_DIAMOND = 1;
        private const int PRICE_GOLD = 2;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 7301, (s, b) => s.Send(7304, OwnState.Obj("result", NOT_PAID, "id", OwnState.Int(b, "id"))));
            server.Handlers.On(ServerKind.Game, 7302, _OnChargeByMoney);
            server.Handlers.On(ServerKind.Game, 7303, _OnBuyRelive);
            server.Handlers.On(ServerKind.Game, 7401, (s, b) => { if (s.Account != null) s.Send(7401, _Power(s, 0)); });
            server.Handlers.On(ServerKind.Game, 7402, _OnBuyPower);
            server.Handlers.OnGameLogin(s => s.Send(7201, OwnState.Obj("list", OwnState.List(OwnState.Own(s, "monthCards"), "list"))));
            server.Handlers.OnGameLogin(s => s.Send(7305, OwnState.Own(s, "chargeInfo")));
        }

        /// <summary>
        /// {id, priceType}: {result, id, totalCharge}; the card's services are told (7201) when bought.
        /// </summary>
        private static void _OnChargeByMoney(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int id = OwnState.Int(body, "id");
            int priceType = OwnState.Int(body, "priceType");
            JsonData row = OwnState.Row(session.Server, "ChargeData", "ID", id);
            JsonData info = OwnState.Own(session, "chargeInfo");
            JsonData bought = OwnState.Find(OwnState.List(info, "items"), "id", id);
            int result = 0;
            if (row == null || (priceType != PRICE_DIAMOND && priceType != PRICE_GOLD)
                || (bought != null && OwnState.Int(bought, "limit") > 0 && OwnState.Int(bought, "bought") >= OwnState.Int(bought, "limit")))
            {
                result = NOT_PAID;
            }
            else if (!OwnState.Pay(session, priceType == PRICE_DIAMOND ? "charCredit" : "charGold",
                OwnState.Int(row, priceType == PRICE_DIAMOND ? "DiamondPrice" : "GoldPrice")))
            {
                result = priceType == PRICE_DIAMOND ? NOT_ENOUGH_DIAMONDS : NOT_ENOUGH_GOLD;
            }
            else
            {
                if (bought == null)
                {
                    bought = OwnState.Obj("id", id, "bought", 0, "limit", 0);
                    info["items"].Add(bought);
                }
                bought["bought"] = OwnState.Int(bought, "bought") + 1;
                _RunCard(session, OwnState.Int(row, "ChargeType"));
            }
            session.Send(7304, OwnState.Obj("result", result, "id", id, "totalCharge", OwnState.Int(info, "totalCharge")));
        }

        /// <summary>
        /// {time (the seconds his hero had left to wait)}: the player's hero in the battle he fights revives at once,
        /// told to the battle's players (3106); {result (0, 1045 short, 1 in no battle or with no wait left: his hero
        /// is not dead)}.
        /// </summary>
        private static void _OnBuyRelive(Session session, JsonData body)
        {
            Session fighter = session.Account == null ? null : CombatBattleHandlers.Fighter(session);
            int result = 0;
            if (fighter == null || OwnState.Int(body, "time") <= 0)
            {
                result = NOT_PAID;
            }
            else
            {
                JsonData seed = session.Server.World.Section("battle");
                int cost = OwnState.Int(seed, "reliveCost") + OwnState.Int(seed, "reliveStep") * Math.Max(0, OwnState.Int(body, "time"));
                if (!OwnState.Pay(session, "charCredit", cost))
                {
                    result = NOT_ENOUGH_DIAMONDS;
                }
            }
            session.Send(7304, OwnState.Obj("result", result));
            if (result == 0)
            {
                CombatBattleHandlers.Relive(fighter);
            }
        }

        /// <summary>
        /// The services of the card type run monthCardDays more days (from now, or from their end when running).
        /// </summary>
        private static void _RunCard(Session session, int chargeType)
        {
            World world = session.Server.World;
            JsonData services = world.Section("monthCardServices");
            if (services == null || !services.ContainsKey(chargeType.ToString()))
            {
                return;
            }
            JsonData cards = OwnState.List(OwnState.Own(session, "monthCards"), "list");
            JsonData changed = World.NewArray();
            foreach (JsonData service in services[chargeType.ToString()])
            {
                JsonData card = OwnState.Find(cards, "type", (int)service);
                if (card == null)
                {
                    card = OwnState.Obj("type", (int)service, "endTime", 0L);
                    cards.Add(card);
                }
                card["endTime"] = Math.Max(OwnState.Now(), OwnState.Long(card, "endTime")) + (long)(int)world.Section("monthCardDays") * 86400;
                changed.Add(card);
            }
            session.Send(7201, OwnState.Obj("list", changed));
        }

        private static JsonData _Power(Session session, int result)
        {
            JsonData power = OwnState.Own(session, "power");
            return OwnState.Obj("result", result, "power", OwnState.Int(power, "power"), "maxPower", OwnState.Int(power, "maxPower"),
                "maxGodPower", OwnState.Int(power, "maxGodPower"), "buyPrices", OwnState.List(power, "buyPrices"), "buyTimes", OwnState.Int(power, "buyTimes"));
        }

        /// <summary>
        /// {type, num}: num stamina for the diamonds of this buy (the buyPrices' entry of the buys so far, the last
        /// past its end); {result (0, 1045 short), power…}.
        /// </summary>
        private static void _OnBuyPower(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData power = OwnState.Own(session, "power");
            JsonData prices = OwnState.List(power, "buyPrices");
            int times = OwnState.Int(power, "buyTimes");
            int cost = prices.Count == 0 ? 0 : (int)prices[Math.Min(times, prices.Count - 1)];
            if (!OwnState.Pay(session, "charCredit", cost))
            {
                session.Send(7402, _Power(session, NOT_ENOUGH_DIAMONDS));
                return;
            }
            power["buyTimes"] = times + 1;
            power["power"] = OwnState.Int(power, "power") + OwnState.Int(body, "num");
            session.Send(7402, _Power(session, 0));
        }
    }
}
