// Stand-in for the game's servers, which are not in the repo: the game server's gems (inscriptions) and gem pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Gems (5801-5811: owned gems, pages, slots, settings, upgrades, decomposing, recommendations) and inscriptions
    /// (5901-5908: league pages, fusions, polishing). Gem kinds, levels and stone values come from the client's own
    /// table, Assets/Resources/configs/GemData.xml, read at the start. Seed sections: "gems" (each account's own:
    /// nextID, stones, list {instanceID, itemID}, curPageID, autoOpenSlot, pages {pageID, name, slots}, leaguePages,
    /// leagueGems),
    /// "gemRules" (fusionCount, freePages, pageCost by cost type 2 coin / 5 crystal: money and price,
    /// newPageSlots, manyPolishCount), "gemRecommend" (hero id → item ids), "gemPolishConfig" (the 5907 notice).
    /// </summary>
    public class GemHandlers : IHandlers
    {
        private const int MSG_GEM_LIST = 5801;
        private const int MSG_GEM_ADD = 5802;
        private const int SLOT_OPEN = 2;
        private const int OPEN_BY_HONOR = 1;
        private const int OPEN_BY_MONEY = 2;

        /// <summary>A gem kind of the table.</summary>
        private class Kind
        {
            public int id;
            public int level;
            public int type;
            public int next;
            public int decomposeStone;
            public int upgradeStone;
        }

        private static Dictionary<int, Kind> s_kinds;
        private readonly Random m_random = new Random();

        public void Register(Server server)
        {
            s_kinds = _LoadKinds(server.Assets);
            server.Handlers.OnGameLogin(_SendLoginNotices);
            server.Handlers.On(ServerKind.Game, 5804, _OnCreatePage);
            server.Handlers.On(ServerKind.Game, 5805, _OnModifyPageName);
            server.Handlers.On(ServerKind.Game, 5806, _OnOpenSlot);
            server.Handlers.On(ServerKind.Game, 5807, _OnChoosePage);
            server.Handlers.On(ServerKind.Game, 5808, _OnUpdatePageSetting);
            server.Handlers.On(ServerKind.Game, 5809, _OnUpgrade);
            server.Handlers.On(ServerKind.Game, 5810, _OnDecompose);
            server.Handlers.On(ServerKind.Game, 5811, _OnHeroRecommend);
            server.Handlers.On(ServerKind.Game, 5901, _OnNewLeaguePage);
            server.Handlers.On(ServerKind.Game, 5902, _OnFusion);
            server.Handlers.On(ServerKind.Game, 5903, _OnPolish);
            server.Handlers.On(ServerKind.Game, 5904, _OnManyPolish);
            server.Handlers.On(ServerKind.Game, 5905, _OnChooseAttr);
            server.Handlers.On(ServerKind.Game, 5906, _OnBatchFusion);
        }

        /// <summary>
        /// The notices of a login: my gems (5801), my pages (5803), the polish prices (5907), my league gems (5908).
        /// </summary>
        private static void _SendLoginNotices(Session session)
        {
            JsonData gems = OwnState.Own(session, "gems");
            _SendGemList(session);
            JsonData pages = World.NewObject();
            pages["curPageID"] = OwnState.Int(gems, "curPageID");
            pages["autoOpenSlot"] = OwnState.Int(gems, "autoOpenSlot");
            pages["pages"] = OwnState.List(gems, "pages");
            session.Send(5803, pages);
            session.Send(5907, session.Server.World.Section("gemPolishConfig"));
            JsonData league = World.NewObject();
            league["list"] = OwnState.List(gems, "leagueGems");
            session.Send(5908, league);
        }

        /// <summary>
        /// {name, costType}: a new page with the rules' slots, paid at the page's price (result 0).
        /// </summary>
        private static void _OnCreatePage(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData gems = OwnState.Own(session, "gems");
            JsonData pages = OwnState.List(gems, "pages");
            JsonData rsp = World.NewObject();
            if (!_PayPage(session, pages.Count, (int)body["costType"]))
            {
                rsp["result"] = 1;
                session.Send(5804, rsp);
                return;
            }
            JsonData page = World.NewObject();
            page["pageID"] = _NextID(gems);
            page["name"] = (string)body["name"];
            page["slots"] = World.Copy(session.Server.World.Section("gemRules")["newPageSlots"]);
            pages.Add(page);
            rsp["result"] = 0;
            rsp["pageID"] = page["pageID"];
            rsp["name"] = page["name"];
            rsp["slots"] = page["slots"];
            session.Send(5804, rsp);
        }

        /// <summary>
        /// {pageID, name}: the page's new name (result 0).
        /// </summary>
        private static void _OnModifyPageName(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData page = _Page(session, (int)body["pageID"]);
            JsonData rsp = World.NewObject();
            rsp["result"] = page == null ? 1 : 0;
            rsp["pageID"] = (int)body["pageID"];
            if (page != null)
            {
                page["name"] = (string)body["name"];
                rsp["name"] = page["name"];
            }
            session.Send(5805, rsp);
        }

        /// <summary>
        /// {pageID, index}: a locked slot opens, for its money or once my honor reaches its honor (result 0).
        /// </summary>
        private static void _OnOpenSlot(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData page = _Page(session, (int)body["pageID"]);
            int index = (int)body["index"];
            JsonData slot = page != null && index >= 0 && index < page["slots"].Count ? page["slots"][index] : null;
            bool ok = slot != null && (int)slot["state"] != SLOT_OPEN
                && ((int)slot["openType"] == OPEN_BY_HONOR && OwnState.Int(session.Account.Player, "charHonorValue") >= (int)slot["honorToOpen"]
                    || (int)slot["openType"] == OPEN_BY_MONEY
                    && OwnState.Pay(session, (int)slot["moneyType"] == 2 ? "charGold" : "charCredit", (int)slot["moneyToOpen"]));
            if (ok) slot["state"] = SLOT_OPEN;
            JsonData rsp = World.NewObject();
            rsp["result"] = ok ? 0 : 1;
            rsp["pageID"] = (int)body["pageID"];
            rsp["index"] = index;
            session.Send(5806, rsp);
        }

        /// <summary>
        /// {pageID}: the page taken to battle; nothing is answered.
        /// </summary>
        private static void _OnChoosePage(Session session, JsonData body)
        {
            if (session.Account == null || _Page(session, (int)body["pageID"]) == null) return;
            OwnState.Own(session, "gems")["curPageID"] = (int)body["pageID"];
        }

        /// <summary>
        /// {pageID, slots[]: instance ids}: the page's gems, each an owned gem set once, in an open slot of its type
        /// (result 0); else nothing changes (result 1).
        /// </summary>
        private static void _OnUpdatePageSetting(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData page = _Page(session, (int)body["pageID"]);
            JsonData wanted = body["slots"];
            JsonData gems = OwnState.Own(session, "gems");
            bool ok = page != null && wanted.Count == page["slots"].Count;
            List<int> used = new List<int>();
            for (int i = 0; ok && i < wanted.Count; ++i)
            {
                int id = (int)wanted[i];
                if (id == 0) continue;
                JsonData gem = OwnState.Find(OwnState.List(gems, "list"), "instanceID", id);
                JsonData slot = page["slots"][i];
                Kind kind = gem == null ? null : _Kind((int)gem["itemID"]);
                ok = kind != null && !used.Contains(id) && (int)slot["state"] == SLOT_OPEN
                    && ((int)slot["type"] == 0 || (int)slot["type"] == kind.type);
                used.Add(id);
            }
            if (ok)
            {
                for (int i = 0; i < wanted.Count; ++i) page["slots"][i]["instanceID"] = (int)wanted[i];
            }
            JsonData rsp = World.NewObject();
            rsp["result"] = ok ? 0 : 1;
            rsp["pageID"] = (int)body["pageID"];
            rsp["slots"] = wanted;
            session.Send(5808, rsp);
        }

        /// <summary>
        /// {instanceID}: the gem becomes its next level for the table's stones; a new instance takes its place on the
        /// pages (result 0, the stones left).
        /// </summary>
        private static void _OnUpgrade(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData gems = OwnState.Own(session, "gems");
            int oldId = (int)body["instanceID"];
            JsonData gem = OwnState.Find(OwnState.List(gems, "list"), "instanceID", oldId);
            Kind kind = gem == null ? null : _Kind((int)gem["itemID"]);
            JsonData rsp = World.NewObject();
            if (kind == null || kind.next == 0 || OwnState.Int(gems, "stones") < kind.upgradeStone)
            {
                rsp["result"] = 1;
                session.Send(5809, rsp);
                return;
            }
            gems["stones"] = OwnState.Int(gems, "stones") - kind.upgradeStone;
            int newId = _NextID(gems);
            gem["instanceID"] = newId;
            gem["itemID"] = kind.next;
            _ReplaceOnPages(gems, oldId, newId);
            rsp["result"] = 0;
            rsp["oldInstanceID"] = oldId;
            rsp["instanceID"] = newId;
            rsp["itemID"] = kind.next;
            rsp["stones"] = OwnState.Int(gems, "stones");
            session.Send(5809, rsp);
        }

        /// <summary>
        /// {list[]: instance ids}: the gems, none set on a page, become stones (result 0, the ids removed, the stones now).
        /// </summary>
        private static void _OnDecompose(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData gems = OwnState.Own(session, "gems");
            List<int> ids = _Free(session, body["list"]);
            JsonData rsp = World.NewObject();
            rsp["result"] = ids == null ? 1 : 0;
            if (ids != null)
            {
                JsonData removed = World.NewArray();
                foreach (int id in ids)
                {
                    gems["stones"] = OwnState.Int(gems, "stones") + _Kind((int)OwnState.Find(gems["list"], "instanceID", id)["itemID"]).decomposeStone;
                    OwnState.RemoveAll(gems, "list", g => (int)g["instanceID"] == id);
                    removed.Add(id);
                }
                rsp["list"] = removed;
                rsp["stones"] = OwnState.Int(gems, "stones");
            }
            session.Send(5810, rsp);
        }

        /// <summary>
        /// {heroID}: the gems recommended for the hero.
        /// </summary>
        private static void _OnHeroRecommend(Session session, JsonData body)
        {
            JsonData recommend = session.Server.World.Section("gemRecommend");
            string hero = ((int)body["heroID"]).ToString();
            JsonData rsp = World.NewObject();
            rsp["heroID"] = (int)body["heroID"];
            rsp["gems"] = recommend != null && recommend.ContainsKey(hero) ? recommend[hero] : World.NewArray();
            session.Send(5811, rsp);
        }

        /// <summary>
        /// {name, costType, leagueIndex}: a new league page of empty slots, paid as a gem page (result 0).
        /// </summary>
        private static void _OnNewLeaguePage(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData gems = OwnState.Own(session, "gems");
            JsonData pages = OwnState.List(gems, "leaguePages");
            JsonData rsp = World.NewObject();
            if (!_PayPage(session, pages.Count, (int)body["costType"]))
            {
                rsp["result"] = 1;
                session.Send(5901, rsp);
                return;
            }
            JsonData page = World.NewObject();
            page["pageID"] = _NextID(gems);
            page["name"] = (string)body["name"];
            page["leagueIndex"] = (int)body["leagueIndex"];
            page["slots"] = World.NewArray();
            for (int i = 0; i < session.Server.World.Section("gemRules")["newPageSlots"].Count; ++i) page["slots"].Add(0);
            pages.Add(page);
            rsp["result"] = 0;
            rsp["pageID"] = page["pageID"];
            rsp["name"] = page["name"];
            rsp["slots"] = page["slots"];
            session.Send(5901, rsp);
        }

        /// <summary>
        /// {list[]: instance ids}: the rules' count of free gems of one level become one gem of the first one's next
        /// level (result 0, its item id); my gem list follows (5801).
        /// </summary>
        private static void _OnFusion(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData gems = OwnState.Own(session, "gems");
            List<int> ids = _Free(session, body["list"]);
            List<Kind> kinds = ids == null ? null : ids.ConvertAll(id => _Kind((int)OwnState.Find(gems["list"], "instanceID", id)["itemID"]));
            JsonData rsp = World.NewObject();
            if (kinds == null || kinds.Count != (int)session.Server.World.Section("gemRules")["fusionCount"]
                || kinds[0].next == 0 || kinds.Exists(k => k.level != kinds[0].level))
            {
                rsp["result"] = 1;
                session.Send(5902, rsp);
                return;
            }
            OwnState.RemoveAll(gems, "list", g => ids.Contains((int)g["instanceID"]));
            _AddGem(gems, kinds[0].next);
            rsp["result"] = 0;
            rsp["itemID"] = kinds[0].next;
            rsp["count"] = 1;
            session.Send(5902, rsp);
            _SendGemList(session);
        }

        /// <summary>
        /// {priceType (1 coin, else diamonds), instanceID}: the gem becomes another gem of its level, paid at the
        /// single polish price of its level (result 0, the new item id); the change follows (5802).
        /// </summary>
        private void _OnPolish(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData gem = OwnState.Find(OwnState.List(OwnState.Own(session, "gems"), "list"), "instanceID", (int)body["instanceID"]);
            List<Kind> others = gem == null ? null : _SameLevel((int)gem["itemID"]);
            JsonData rsp = World.NewObject();
            if (others == null || others.Count == 0 || !_PayPolish(session, 0, (int)body["priceType"], (int)gem["itemID"]))
            {
                rsp["result"] = 1;
                session.Send(5903, rsp);
                return;
            }
            gem["itemID"] = others[m_random.Next(others.Count)].id;
            rsp["result"] = 0;
            rsp["itemID"] = gem["itemID"];
            rsp["count"] = 1;
            session.Send(5903, rsp);
            _SendGemChanged(session, gem);
        }

        /// <summary>
        /// {priceType, instanceID}: several other gems of its level are offered, paid at the many polish price; the
        /// choice (5905) makes the gem one of them.
        /// </summary>
        private void _OnManyPolish(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData gem = OwnState.Find(OwnState.List(OwnState.Own(session, "gems"), "list"), "instanceID", (int)body["instanceID"]);
            List<Kind> others = gem == null ? null : _SameLevel((int)gem["itemID"]);
            JsonData rsp = World.NewObject();
            if (others == null || others.Count == 0 || !_PayPolish(session, 1, (int)body["priceType"], (int)gem["itemID"]))
            {
                rsp["result"] = 1;
                session.Send(5904, rsp);
                return;
            }
            JsonData offered = World.NewArray();
            for (int i = 0; i < (int)session.Server.World.Section("gemRules")["manyPolishCount"]; ++i)
            {
                offered.Add(others[m_random.Next(others.Count)].id);
            }
            session.Values["polishGem"] = (int)gem["instanceID"];
            session.Values["polishOffered"] = offered;
            rsp["result"] = 0;
            rsp["newGems"] = offered;
            rsp["give"] = World.NewArray();
            session.Send(5904, rsp);
        }

        /// <summary>
        /// {index}: the polished gem becomes the offered gem at that index (result 0); the change follows (5802).
        /// </summary>
        private static void _OnChooseAttr(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int index = (int)body["index"];
            JsonData offered = session.Values.ContainsKey("polishOffered") ? (JsonData)session.Values["polishOffered"] : null;
            JsonData gem = offered == null ? null
                : OwnState.Find(OwnState.List(OwnState.Own(session, "gems"), "list"), "instanceID", (int)session.Values["polishGem"]);
            JsonData rsp = World.NewObject();
            rsp["result"] = gem == null || index < 0 || index >= offered.Count ? 1 : 0;
            if (gem != null && index >= 0 && index < offered.Count)
            {
                gem["itemID"] = offered[index];
                session.Values.Remove("polishOffered");
            }
            session.Send(5905, rsp);
            if (gem != null) _SendGemChanged(session, gem);
        }

        /// <summary>
        /// {level}: every free gem of the level, the rules' count at a time, becomes a gem of the next level (result
        /// 0, the gems made); my gem list follows (5801).
        /// </summary>
        private static void _OnBatchFusion(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int level = (int)body["level"];
            int count = (int)session.Server.World.Section("gemRules")["fusionCount"];
            JsonData gems = OwnState.Own(session, "gems");
            JsonData list = OwnState.List(gems, "list");
            List<int> free = new List<int>();
            for (int i = 0; i < list.Count; ++i)
            {
                Kind kind = _Kind((int)list[i]["itemID"]);
                if (kind != null && kind.level == level && kind.next != 0 && !_OnAPage(gems, (int)list[i]["instanceID"]))
                {
                    free.Add((int)list[i]["instanceID"]);
                }
            }
            Dictionary<int, int> made = new Dictionary<int, int>();
            for (int group = 0; group + count <= free.Count && count > 0; group += count)
            {
                List<int> used = free.GetRange(group, count);
                int next = _Kind((int)OwnState.Find(gems["list"], "instanceID", used[0])["itemID"]).next;
                OwnState.RemoveAll(gems, "list", g => used.Contains((int)g["instanceID"]));
                _AddGem(gems, next);
                made[next] = (made.ContainsKey(next) ? made[next] : 0) + 1;
            }
            JsonData newGems = World.NewArray();
            foreach (KeyValuePair<int, int> one in made)
            {
                JsonData gem = World.NewObject();
                gem["itemID"] = one.Key;
                gem["count"] = one.Value;
                newGems.Add(gem);
            }
            JsonData rsp = World.NewObject();
            rsp["result"] = made.Count > 0 ? 0 : 1;
            rsp["newGems"] = newGems;
            rsp["level"] = level;
            session.Send(5906, rsp);
            _SendGemList(session);
        }

        /// <summary>
        /// Gives the player count gems of that item when it is a gem of the table (an award's gems), told by 5802;
        /// false for another item.
        /// </summary>
        public static bool GiveGems(Session session, int itemId, int count)
        {
            if (_Kind(itemId) == null)
            {
                return false;
            }
            JsonData gems = OwnState.Own(session, "gems");
            JsonData notice = World.NewObject();
            notice["list"] = World.NewArray();
            for (int i = 0; i < count; ++i)
            {
                notice["list"].Add(_GemInfo(gems, _AddGem(gems, itemId)));
            }
            session.Send(MSG_GEM_ADD, notice);
            return true;
        }

        /// <summary>
        /// Reads the client's gem table.
        /// </summary>
        private static Dictionary<int, Kind> _LoadKinds(string assets)
        {
            Dictionary<int, Kind> kinds = new Dictionary<int, Kind>();
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(assets, "Resources", "configs", "GemData.xml"));
            foreach (XmlElement record in doc.GetElementsByTagName("RECORD"))
            {
                Kind kind = new Kind();
                kind.id = int.Parse(record.GetAttribute("ID"));
                kind.level = int.Parse(record.GetAttribute("Level"));
                kind.type = int.Parse(record.GetAttribute("Type"));
                kind.next = int.Parse(record.GetAttribute("NextLevelID"));
                kind.decomposeStone = int.Parse(record.GetAttribute("DecomposeStone"));
                kind.upgradeStone = int.Parse(record.GetAttribute("UpgradeStone"));
                kinds[kind.id] = kind;
            }
            return kinds;
        }

        private static Kind _Kind(int itemId)
        {
            Kind found;
            return s_kinds.TryGetValue(itemId, out found) ? found : null;
        }

        private static List<Kind> _SameLevel(int itemId)
        {
            Kind kind = _Kind(itemId);
            List<Kind> same = new List<Kind>();
            foreach (Kind other in s_kinds.Values)
            {
                if (kind != null && other.level == kind.level && other.id != kind.id) same.Add(other);
            }
            return same;
        }

        /// <summary>
        /// Pays the page after pageCount pages: free below the rules' free pages, then the cost type's price times
        /// the pages held (as the client's GemParam.lua quotes it).
        /// </summary>
        private static bool _PayPage(Session session, int pageCount, int costType)
        {
            JsonData rules = session.Server.World.Section("gemRules");
            if (pageCount < (int)rules["freePages"]) return true;
            string type = costType.ToString();
            return rules["pageCost"].ContainsKey(type)
                && OwnState.Pay(session, (string)rules["pageCost"][type]["money"], (int)rules["pageCost"][type]["price"] * pageCount);
        }

        /// <summary>
        /// Pays a polish of the gem's level in the mode: coin (price type 1) or diamonds.
        /// </summary>
        private static bool _PayPolish(Session session, int mode, int priceType, int itemId)
        {
            JsonData modes = OwnState.List(session.Server.World.Section("gemPolishConfig"), "modes");
            JsonData prices = OwnState.Find(modes, "mode", mode);
            JsonData price = prices == null ? null : OwnState.Find(OwnState.List(prices, "prices"), "level", _Kind(itemId).level);
            return price != null && (priceType == 1 ? OwnState.Pay(session, "charGold", (int)price["coin"])
                : OwnState.Pay(session, "charCredit", (int)price["diamond"]));
        }

        /// <summary>
        /// The ids when each is an owned gem set on no page, else null.
        /// </summary>
        private static List<int> _Free(Session session, JsonData ids)
        {
            JsonData gems = OwnState.Own(session, "gems");
            List<int> free = new List<int>();
            for (int i = 0; i < ids.Count; ++i)
            {
                int id = (int)ids[i];
                if (free.Contains(id) || OwnState.Find(OwnState.List(gems, "list"), "instanceID", id) == null || _OnAPage(gems, id)) return null;
                free.Add(id);
            }
            return free;
        }

        private static bool _OnAPage(JsonData gems, int instanceId)
        {
            JsonData pages = OwnState.List(gems, "pages");
            for (int p = 0; p < pages.Count; ++p)
            {
                if (OwnState.Find(pages[p]["slots"], "instanceID", instanceId) != null) return true;
            }
            return false;
        }

        private static void _ReplaceOnPages(JsonData gems, int oldId, int newId)
        {
            JsonData pages = OwnState.List(gems, "pages");
            for (int p = 0; p < pages.Count; ++p)
            {
                for (int s = 0; s < pages[p]["slots"].Count; ++s)
                {
                    if ((int)pages[p]["slots"][s]["instanceID"] == oldId) pages[p]["slots"][s]["instanceID"] = newId;
                }
            }
        }

        private static int _NextID(JsonData gems)
        {
            int id = OwnState.Int(gems, "nextID");
            gems["nextID"] = id + 1;
            return id;
        }

        private static JsonData _AddGem(JsonData gems, int itemId)
        {
            JsonData gem = World.NewObject();
            gem["instanceID"] = _NextID(gems);
            gem["itemID"] = itemId;
            OwnState.List(gems, "list").Add(gem);
            return gem;
        }

        private static JsonData _Page(Session session, int pageId)
        {
            return OwnState.Find(OwnState.List(OwnState.Own(session, "gems"), "pages"), "pageID", pageId);
        }

        /// <summary>
        /// The gem as 5801/5802 give it: with the pages it is set on.
        /// </summary>
        private static JsonData _GemInfo(JsonData gems, JsonData gem)
        {
            JsonData info = World.NewObject();
            info["instanceID"] = gem["instanceID"];
            info["itemID"] = gem["itemID"];
            info["pages"] = World.NewArray();
            JsonData pages = OwnState.List(gems, "pages");
            for (int p = 0; p < pages.Count; ++p)
            {
                if (OwnState.Find(pages[p]["slots"], "instanceID", (int)gem["instanceID"]) != null) info["pages"].Add(pages[p]["pageID"]);
            }
            return info;
        }

        private static void _SendGemList(Session session)
        {
            JsonData gems = OwnState.Own(session, "gems");
            JsonData list = World.NewArray();
            JsonData owned = OwnState.List(gems, "list");
            for (int i = 0; i < owned.Count; ++i) list.Add(_GemInfo(gems, owned[i]));
            JsonData notice = World.NewObject();
            notice["list"] = list;
            notice["stones"] = OwnState.Int(gems, "stones");
            session.Send(MSG_GEM_LIST, notice);
        }

        private static void _SendGemChanged(Session session, JsonData gem)
        {
            JsonData notice = World.NewObject();
            notice["list"] = World.NewArray();
            notice["list"].Add(_GemInfo(OwnState.Own(session, "gems"), gem));
            session.Send(MSG_GEM_ADD, notice);
        }
    }
}
