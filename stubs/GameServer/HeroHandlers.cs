// Stand-in for the game's servers, which are not in the repo: the game server's hero levels, weapons, free heroes,
// recommendations and head frames.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Hero levels (9101, GM 9103 → 9102 notices), weapon rebuild (7001) and choice (7002), the week's free heroes
    /// (8401), the store's recommendations (8501 notice at login), head frames (9301 notice at login, 9302) and the
    /// count of screens opened (9501, kept, not answered). Seed sections: "heroLevels" (each account's own: heroStone,
    /// tickets, list {heroID, level}), "weapons" (each account's own: attributes {weapon id: attribute id}, heroWeapons
    /// {hero id: weapon id}), "weekFreeHeroes" {heroes[], days}, "recommendList", "frames" (each account's own: headFrame,
    /// frames {type, list[]}). A level costs the client's StoreHeroLevel row of the next level in the money asked (0
    /// gold, 1 diamonds, 2 hero stones, 3 tickets); a rebuild to an attribute of a higher level than the weapon's (its
    /// WeaponData attribute until rebuilt) costs the WeaponUpLv rows of the weapon up to that attribute's, as the
    /// client's buy box adds them up: in diamonds (1), or in gold and rebuild patches (0, chip type 6), what the player
    /// lacks of these paid in diamonds at the box's rate.
    /// </summary>
    public class HeroHandlers : IHandlers
    {
        private static readonly string[] s_levelCosts = { "GoldCost", "DiamondCost", "StoneCost", "TicketCost" };
        /// <summary>The chip type of the weapon rebuild's patches (the client's ChipType.BBJNP_WEAPON_REBUILD).</summary>
        private const int REBUILD_PATCH = 6;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 9101, _OnLevelUp);
            server.Handlers.On(ServerKind.Game, 9103, _OnGMLevelUp);
            server.Handlers.On(ServerKind.Game, 7001, _OnRebuildWeapon);
            server.Handlers.On(ServerKind.Game, 7002, _OnSetHeroWeapon);
            server.Handlers.On(ServerKind.Game, 8401, _OnWeekFreeHero);
            server.Handlers.On(ServerKind.Game, 9302, _OnSaveFrame);
            server.Handlers.On(ServerKind.Game, 9501, _OnUICount);
            server.Handlers.OnGameLogin(s => s.Send(8501, OwnState.Obj("list", s.Server.World.Section("recommendList") ?? World.NewArray())));
            server.Handlers.OnGameLogin(s => s.Send(9301, OwnState.Own(s, "frames")));
        }

        private static JsonData _Level(Session session, int heroID)
        {
            JsonData list = OwnState.List(OwnState.Own(session, "heroLevels"), "list");
            JsonData level = OwnState.Find(list, "heroID", heroID);
            if (level == null)
            {
                level = OwnState.Obj("heroID", heroID, "level", 1);
                list.Add(level);
            }
            return level;
        }

        private static JsonData _LevelNotice(Session session, JsonData level)
        {
            return OwnState.Obj("errorCode", 0, "heroID", OwnState.Int(level, "heroID"), "level", OwnState.Int(level, "level"),
                "heroStone", OwnState.Int(OwnState.Own(session, "heroLevels"), "heroStone"));
        }

        /// <summary>
        /// The cost row of the hero's next level (null past the last).
        /// </summary>
        private static JsonData _NextCost(Session session, int heroID, int level)
        {
            return OwnState.Table(session.Server, "StoreHeroLevel").Find(r => OwnState.Int(r, "HeroID") == heroID && OwnState.Int(r, "Level") == level + 1
                && r.ContainsKey("GoldCost"));
        }

        /// <summary>
        /// {heroID, moneyType}: {errorCode (0, 1 last level or too dear), heroID, level, heroStone}.
        /// </summary>
        private static void _OnLevelUp(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int heroID = OwnState.Int(body, "heroID");
            int moneyType = OwnState.Int(body, "moneyType");
            JsonData level = _Level(session, heroID);
            JsonData cost = _NextCost(session, heroID, OwnState.Int(level, "level"));
            JsonData own = OwnState.Own(session, "heroLevels");
            bool paid = false;
            if (cost != null && moneyType >= 0 && moneyType < s_levelCosts.Length)
            {
                int price = OwnState.Int(cost, s_levelCosts[moneyType]);
                if (moneyType < 2)
                {
                    paid = OwnState.Pay(session, moneyType == 0 ? "charGold" : "charCredit", price);
                }
                else
                {
                    string key = moneyType == 2 ? "heroStone" : "tickets";
                    paid = OwnState.Int(own, key) >= price;
                    if (paid) own[key] = OwnState.Int(own, key) - price;
                }
            }
            if (!paid)
            {
                session.Send(9101, OwnState.Obj("errorCode", 1, "heroID", heroID));
                return;
            }
            level["level"] = OwnState.Int(level, "level") + 1;
            session.Send(9101, _LevelNotice(session, level));
        }

        /// <summary>
        /// {heroID1, heroID2}: both heroes go up a level for nothing (below their last); 9102 tells each.
        /// </summary>
        private static void _OnGMLevelUp(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            foreach (string key in new[] { "heroID1", "heroID2" })
            {
                JsonData level = _Level(session, OwnState.Int(body, key));
                if (_NextCost(session, OwnState.Int(level, "heroID"), OwnState.Int(level, "level")) == null) continue;
                level["level"] = OwnState.Int(level, "level") + 1;
                session.Send(9102, _LevelNotice(session, level));
            }
        }

        /// <summary>
        /// {moneyType, weaponModeId, attributeId}: {result (0 rebuilt, 1 no such step, not above the weapon's attribute
        /// or too dear), weaponModeId, attributeId}.
        /// </summary>
        private static void _OnRebuildWeapon(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int weapon = OwnState.Int(body, "weaponModeId");
            int attribute = OwnState.Int(body, "attributeId");
            List<JsonData> steps = OwnState.Table(session.Server, "WeaponUpLv").FindAll(r => OwnState.Int(r, "WeaponModeId") == weapon);
            steps.Sort((a, b) => OwnState.Int(a, "Step").CompareTo(OwnState.Int(b, "Step")));
            int last = steps.FindIndex(r => OwnState.Int(r, "WeaponAttributeId") == attribute);
            JsonData weapons = OwnState.Own(session, "weapons");
            if (!weapons.ContainsKey("attributes")) weapons["attributes"] = World.NewObject();
            int current = OwnState.Int(weapons["attributes"], weapon.ToString(), OwnState.Int(OwnState.Row(session.Server, "WeaponData", "ID", weapon), "AttributeId"));
            int coin = 0, patch = 0, diamond = 0;
            for (int i = 0; i <= last; ++i)
            {
                coin += OwnState.Int(steps[i], "UpLvNeedCoin");
                patch += OwnState.Int(steps[i], "UpLvNeedPatch");
                diamond += OwnState.Int(steps[i], "UpLvNeedDiamond");
            }
            JsonData chip = OwnState.Find(OwnState.List(OwnState.Own(session, "chips"), "list"), "type", REBUILD_PATCH);
            int gold = Math.Min(coin, OwnState.Int(session.Account.Player, "charGold")), patches = Math.Min(patch, OwnState.Int(chip, "count"));
            if (OwnState.Int(body, "moneyType") == 0)
            {
                // What the player lacks of the gold and patches, priced as WeaponRebuildBuyConfirmPanel prices it.
                diamond = gold == coin && patches == patch ? 0
                    : (int)Math.Ceiling(diamond * ((coin - gold) / 10.0f + (patch - patches) * 5.0f) / (coin / 10.0f + patch * 5.0f));
            }
            else
            {
                gold = patches = 0;
            }
            if (last < 0 || _AttributeLv(session, attribute) <= _AttributeLv(session, current) || !OwnState.Pay(session, "charCredit", diamond))
            {
                session.Send(7001, OwnState.Obj("result", 1, "weaponModeId", weapon, "attributeId", attribute));
                return;
            }
            OwnState.AddMoney(session, "charGold", -gold);
            ChipHandlers.Take(session, REBUILD_PATCH, patches, true);
            weapons["attributes"][weapon.ToString()] = attribute;
            session.Send(7001, OwnState.Obj("result", 0, "weaponModeId", weapon, "attributeId", attribute));
        }

        private static int _AttributeLv(Session session, int attribute)
        {
            return OwnState.Int(OwnState.Row(session.Server, "WeaponAttribute", "ID", attribute), "AttributeLv");
        }

        /// <summary>
        /// {weaponID, heroID}: the hero uses the weapon from now on; nothing is answered.
        /// </summary>
        private static void _OnSetHeroWeapon(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData weapons = OwnState.Own(session, "weapons");
            if (!weapons.ContainsKey("heroWeapons")) weapons["heroWeapons"] = World.NewObject();
            weapons["heroWeapons"][OwnState.Int(body, "heroID").ToString()] = OwnState.Int(body, "weaponID");
        }

        /// <summary>
        /// {}: {heroes[], endTime}: the free heroes until the end of the current period of "days" days (from 1970).
        /// </summary>
        private static void _OnWeekFreeHero(Session session, JsonData body)
        {
            JsonData free = session.Server.World.Section("weekFreeHeroes") ?? World.NewObject();
            long period = Math.Max(1, OwnState.Int(free, "days")) * 86400L;
            long end = (OwnState.Now() / period + 1) * period;
            session.Send(8401, OwnState.Obj("heroes", OwnState.List(free, "heroes"), "endTime", end));
        }

        /// <summary>
        /// {headFrame}: {result (0 kept, 1 not a frame I have), headFrame}.
        /// </summary>
        private static void _OnSaveFrame(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData frames = OwnState.Own(session, "frames");
            int frame = OwnState.Int(body, "headFrame");
            bool owned = frame == 0;
            foreach (JsonData type in OwnState.List(frames, "frames"))
            {
                owned |= OwnState.Ints(type, "list").Contains(frame);
            }
            if (owned)
            {
                frames["headFrame"] = frame;
                session.Account.Player["headFrame"] = frame;
            }
            session.Send(9302, OwnState.Obj("result", owned ? 0 : 1, "headFrame", owned ? frame : OwnState.Int(frames, "headFrame")));
        }

        /// <summary>
        /// {ui}: one more opening of the screen is counted with the player.
        /// </summary>
        private static void _OnUICount(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData counts = OwnState.Own(session, "uiCounts");
            string ui = OwnState.Int(body, "ui").ToString();
            counts[ui] = OwnState.Int(counts, ui) + 1;
        }
    }
}
