// Stand-in for the game's servers, which are not in the repo: the game server's awards, tasks, sign-in and activities.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Awards (5101-5103 package and gift codes, 5201-5202 kings' skins, 5301-5304 operator activities, 5401-5405
    /// daily tasks, 5501-5503 sign-in, 5601-5602 charge awards, 5701 double-reward times). A claim is kept with the
    /// account and shows in later answers, and the award's gems are given (5802; its other items are the bag's, not kept
    /// here); a charge award needs a charge, which never happens (purchases stay unpaid).
    /// Seed sections, each account's own copy: "package" (dailyOpen, dailyDate: the day the daily award was taken,
    /// usedCodes), "kingsActivity", "operatorActivity", "tasks" (needScore, score, tasks, weekAwards,
    /// selectAwards, selectedID), "sign" (signType, monthAwards, accumulateAwards, mendPrices, monthSignDays,
    /// mendCount, signDate, gotDays), "chargeAward" (firstGot, accumulateGot, canGet); shared: "activationCodes"
    /// (code → {title, items}), "doubleConfig" (the 5701 list). A battle's gold (7403): the "battle" section's winGold or
    /// loseGold, with firstWinGold and mvpGold when they are his, kept in the account's "battleAward" {gold} from the
    /// battle's end until taken.
    /// </summary>
    public class AwardHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.OnGameLogin(_SendLoginNotices);
            server.Handlers.On(ServerKind.Game, 5101, _OnPackageState);
            server.Handlers.On(ServerKind.Game, 5102, _OnDailyAward);
            server.Handlers.On(ServerKind.Game, 5103, _OnActivationCode);
            server.Handlers.On(ServerKind.Game, 5202, _OnKingSkin);
            server.Handlers.On(ServerKind.Game, 5302, _OnActivityState);
            server.Handlers.On(ServerKind.Game, 5303, _OnActivityAward);
            server.Handlers.On(ServerKind.Game, 5304, _OnStoryOpened);
            server.Handlers.On(ServerKind.Game, 5401, _OnTaskList);
            server.Handlers.On(ServerKind.Game, 5403, _OnTaskAward);
            server.Handlers.On(ServerKind.Game, 5404, _OnWeekAward);
            server.Handlers.On(ServerKind.Game, 5405, _OnSelectAward);
            server.Handlers.On(ServerKind.Game, 5502, _OnMonthSign);
            server.Handlers.On(ServerKind.Game, 5503, _OnAccumulateAward);
            server.Handlers.On(ServerKind.Game, 5602, _OnChargeAward);
            server.Handlers.On(ServerKind.Game, 5701, _OnDoubleConfig);
            server.Handlers.On(ServerKind.Game, 7403, _OnBattleAward);
        }

        /// <summary>
        /// A battle ended (win: the winning team, mvp: its MVP's char) for that combat session: a player earns its
        /// gold, the first win of his day its firstWinGold (his account's "firstWinDate" keeps the day), the MVP its
        /// mvpGold, all kept with his account until he takes them (7403), and his hero winExp or loseExp; he counts one
        /// more battle (charBattleTimes of his data, 1006, which the end panel asks for). The end report for him
        /// (end): its values, his result (1001: 1 won, 0 lost) and that gold (1006), and the award's lines firstWin,
        /// mvpGold and heroExp; none for a watcher.
        /// </summary>
        public static void BattleEnded(Session combat, int win, int mvp, JsonData end)
        {
            JsonData values = World.NewObject();
            end["values"] = values;
            if (combat.Account == null || !CombatBattleHandlers.IsFighter(combat))
            {
                return;
            }
            JsonData seed = combat.Server.World.Section("battle");
            JsonData player = combat.Account.Player;
            bool won = (int)combat.Values["team"] == win;
            int gold = OwnState.Int(seed, won ? "winGold" : "loseGold");
            int firstWin = won && OwnState.Str(player, "firstWinDate") != _Today() ? OwnState.Int(seed, "firstWinGold") : 0;
            if (firstWin > 0) player["firstWinDate"] = _Today();
            int mvpGold = mvp == combat.Account.CharId ? OwnState.Int(seed, "mvpGold") : 0;
            JsonData award = OwnState.Own(combat.Server.World, combat.Account, "battleAward");
            award["gold"] = OwnState.Int(award, "gold") + gold + firstWin + mvpGold;
            player["charBattleTimes"] = OwnState.Int(player, "charBattleTimes") + 1;
            values["1001"] = won ? 1 : 0;
            values["1006"] = gold;
            end["firstWin"] = firstWin;
            end["mvpGold"] = mvpGold;
            end["heroExp"] = OwnState.Int(seed, won ? "winExp" : "loseExp");
        }

        /// <summary>
        /// {}: the gold of the battles the player ended since he last took it is his; {result (0, 1 none), gold}.
        /// </summary>
        private static void _OnBattleAward(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData award = OwnState.Own(session, "battleAward");
            int gold = OwnState.Int(award, "gold");
            award["gold"] = 0;
            OwnState.AddMoney(session, "charGold", gold);
            session.Send(7403, OwnState.Obj("result", gold > 0 ? 0 : 1, "gold", gold));
        }

        /// <summary>
        /// The notices of a login: kings' skins (5201), operator activities (5301), today's tasks (5401: the hall reads
        /// their score threshold before any screen asks for them), sign-in (5501), charge awards (5601).
        /// </summary>
        private static void _SendLoginNotices(Session session)
        {
            session.Send(5201, OwnState.Own(session, "kingsActivity"));
            session.Send(5301, OwnState.Own(session, "operatorActivity"));
            _OnTaskList(session, null);
            session.Send(5501, _SignInfo(session, 0));
            session.Send(5601, _ChargeState(session, 0));
        }

        /// <summary>
        /// {}: whether the daily, cumulative sign-in and charge awards can be taken, and the activity news.
        /// </summary>
        private static void _OnPackageState(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData package = OwnState.Own(session, "package");
            JsonData rsp = World.NewObject();
            rsp["dailyOpen"] = OwnState.Bool(package, "dailyOpen");
            rsp["dailyCanGet"] = _DailyCanGet(package);
            rsp["accumulateCanGet"] = _AccumulateCanGet(OwnState.Own(session, "sign"));
            rsp["chargeCanGet"] = OwnState.Bool(OwnState.Own(session, "chargeAward"), "canGet");
            rsp["activities"] = OwnState.List(package, "activities");
            session.Send(5101, rsp);
        }

        /// <summary>
        /// {}: today's daily award, once a day (result 0).
        /// </summary>
        private static void _OnDailyAward(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData package = OwnState.Own(session, "package");
            JsonData rsp = World.NewObject();
            rsp["result"] = _DailyCanGet(package) ? 0 : 1;
            if (_DailyCanGet(package)) package["dailyDate"] = _Today();
            session.Send(5102, rsp);
        }

        /// <summary>
        /// {code}: the gift of a known code, once for each account (result 0, title, items); else result 1.
        /// </summary>
        private static void _OnActivationCode(Session session, JsonData body)
        {
            if (session.Account == null) return;
            string code = (string)body["code"];
            JsonData codes = session.Server.World.Section("activationCodes");
            JsonData used = OwnState.List(OwnState.Own(session, "package"), "usedCodes");
            JsonData rsp = World.NewObject();
            bool taken = false;
            for (int i = 0; i < used.Count; ++i) taken |= (string)used[i] == code;
            if (codes == null || !codes.ContainsKey(code) || taken)
            {
                rsp["result"] = 1;
                session.Send(5103, rsp);
                return;
            }
            used.Add(code);
            _Give(session, codes[code]["items"], "count");
            rsp["result"] = 0;
            rsp["title"] = codes[code]["title"];
            rsp["items"] = codes[code]["items"];
            session.Send(5103, rsp);
        }

        /// <summary>
        /// {heroID}: the completed kings' entry of that hero is awarded: its skin (and weapon) become the player's
        /// (1111); its state is told back.
        /// </summary>
        private static void _OnKingSkin(Session session, JsonData body)
        {
            if (session.Account == null) return;
            int heroId = (int)body["heroID"];
            JsonData pages = OwnState.List(OwnState.Own(session, "kingsActivity"), "pages");
            for (int p = 0; p < pages.Count; ++p)
            {
                JsonData entry = OwnState.Find(OwnState.List(pages[p], "list"), "heroID", heroId);
                if (entry == null) continue;
                if ((int)entry["state"] == 1)
                {
                    entry["state"] = 2;
                    Own(session, 5, (int)entry["skinID"]);
                    Own(session, 2, (int)entry["angelWeaponID"]);
                }
                JsonData rsp = World.NewObject();
                rsp["ID"] = entry["ID"];
                rsp["state"] = entry["state"];
                session.Send(5202, rsp);
                return;
            }
        }

        /// <summary>
        /// {}: each activity entry's progress, one message an entry.
        /// </summary>
        private static void _OnActivityState(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData pages = OwnState.List(OwnState.Own(session, "operatorActivity"), "pages");
            for (int p = 0; p < pages.Count; ++p)
            {
                JsonData items = OwnState.List(pages[p], "items");
                for (int i = 0; i < items.Count; ++i) session.Send(5302, _EntryState(items[i]));
            }
        }

        /// <summary>
        /// {ID}: a finished activity entry's award is taken; the entry's state is told back.
        /// </summary>
        private static void _OnActivityAward(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData pages = OwnState.List(OwnState.Own(session, "operatorActivity"), "pages");
            for (int p = 0; p < pages.Count; ++p)
            {
                JsonData entry = OwnState.Find(OwnState.List(pages[p], "items"), "ID", (int)body["ID"]);
                if (entry == null) continue;
                if ((int)entry["finishNum"] >= (int)entry["conditionCount"] && !(bool)entry["gotAward"])
                {
                    entry["gotAward"] = true;
                    _Give(session, entry["awards"], "itemCount");
                }
                session.Send(5303, _EntryState(entry));
                return;
            }
        }

        /// <summary>
        /// {}: the activities' story link was opened: each unfinished entry that asks for it (activityType 43) counts it;
        /// its state is told back (5302).
        /// </summary>
        private static void _OnStoryOpened(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData pages = OwnState.List(OwnState.Own(session, "operatorActivity"), "pages");
            for (int p = 0; p < pages.Count; ++p)
            {
                JsonData items = OwnState.List(pages[p], "items");
                for (int i = 0; i < items.Count; ++i)
                {
                    JsonData entry = items[i];
                    if ((int)entry["activityType"] != 43 || (int)entry["finishNum"] >= (int)entry["conditionCount"]) continue;
                    entry["finishNum"] = (int)entry["finishNum"] + 1;
                    session.Send(5302, _EntryState(entry));
                }
            }
        }

        /// <summary>
        /// {}: today's tasks, the weekly score awards and the selectable awards.
        /// </summary>
        private static void _OnTaskList(Session session, JsonData body)
        {
            if (session.Account == null) return;
            session.Send(5401, HallPlayers.Without(OwnState.Own(session, "tasks"), "score", "selectedID"));
        }

        /// <summary>
        /// {ID}: a finished task's award, once; its score adds to the week's, told with the player's data (result 0).
        /// </summary>
        private static void _OnTaskAward(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData tasks = OwnState.Own(session, "tasks");
            JsonData task = OwnState.Find(OwnState.List(tasks, "tasks"), "ID", (int)body["ID"]);
            bool ok = task != null && !(bool)task["gotAward"] && (int)task["finishNum"] >= (int)task["conditionCount"];
            if (ok)
            {
                task["gotAward"] = true;
                tasks["score"] = OwnState.Int(tasks, "score") + (int)task["awardScore"];
                _Give(session, task["awards"], "itemCount");
                LoginHandlers.SendUserData(session);
            }
            _SendResult(session, 5403, ok, (int)body["ID"]);
        }

        /// <summary>
        /// {ID}: a weekly award whose score is reached, once (result 0).
        /// </summary>
        private static void _OnWeekAward(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData tasks = OwnState.Own(session, "tasks");
            JsonData week = OwnState.Find(OwnState.List(tasks, "weekAwards"), "ID", (int)body["ID"]);
            bool ok = week != null && !(bool)week["got"] && OwnState.Int(tasks, "score") >= (int)week["needScore"];
            if (ok)
            {
                week["got"] = true;
                _Give(session, week["items"], "num");
            }
            _SendResult(session, 5404, ok, (int)body["ID"]);
        }

        /// <summary>
        /// {ID}: one of the selectable awards, once the score needed is reached and none was chosen (result 0).
        /// </summary>
        private static void _OnSelectAward(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData tasks = OwnState.Own(session, "tasks");
            bool ok = OwnState.Find(OwnState.List(tasks, "selectAwards"), "ID", (int)body["ID"]) != null
                && OwnState.Int(tasks, "selectedID") == 0 && OwnState.Int(tasks, "score") >= OwnState.Int(tasks, "needScore");
            if (ok)
            {
                tasks["selectedID"] = (int)body["ID"];
                JsonData chosen = OwnState.Find(tasks["selectAwards"], "ID", (int)body["ID"]);
                GemHandlers.GiveGems(session, (int)chosen["itemID"], (int)chosen["num"]);
            }
            _SendResult(session, 5405, ok, (int)body["ID"]);
        }

        /// <summary>
        /// {mend}: today's sign; with mend, once today is signed, a missed day of the month, paid in diamonds at the
        /// price of the catch-ups used so far. The sign-in state is told back (result 1: nothing signed).
        /// </summary>
        private static void _OnMonthSign(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData sign = OwnState.Own(session, "sign");
            bool today = _Today() == OwnState.Str(sign, "signDate");
            int days = OwnState.Int(sign, "monthSignDays");
            JsonData month = OwnState.List(sign, "monthAwards");
            bool ok;
            if (!(bool)body["mend"])
            {
                ok = !today && days < month.Count;
                if (ok) sign["signDate"] = _Today();
            }
            else
            {
                JsonData prices = OwnState.List(sign, "mendPrices");
                int mended = OwnState.Int(sign, "mendCount");
                ok = today && days < Math.Min(month.Count, DateTime.Now.Day) && prices.Count > 0
                    && OwnState.Pay(session, "charCredit", (int)prices[Math.Min(mended, prices.Count - 1)]);
                if (ok) sign["mendCount"] = mended + 1;
            }
            if (ok)
            {
                month[days]["sign"] = 1;
                GemHandlers.GiveGems(session, (int)month[days]["itemID"], (int)month[days]["num"]);
                sign["monthSignDays"] = days + 1;
                sign["signDays"] = OwnState.Int(sign, "signDays") + 1;
            }
            session.Send(5502, _SignInfo(session, ok ? 0 : 1));
        }

        /// <summary>
        /// {}: the next cumulative award, once its day count is signed (result 0).
        /// </summary>
        private static void _OnAccumulateAward(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData sign = OwnState.Own(session, "sign");
            bool ok = _AccumulateCanGet(sign);
            if (ok)
            {
                JsonData award = sign["accumulateAwards"][OwnState.Int(sign, "gotDays")];
                GemHandlers.GiveGems(session, (int)award["itemID"], (int)award["num"]);
                sign["gotDays"] = OwnState.Int(sign, "gotDays") + 1;
            }
            session.Send(5503, _SignInfo(session, ok ? 0 : 1));
        }

        /// <summary>
        /// {ID}: the charge award, when a charge made it gettable (result 0); else result 1.
        /// </summary>
        private static void _OnChargeAward(Session session, JsonData body)
        {
            if (session.Account == null) return;
            JsonData charge = OwnState.Own(session, "chargeAward");
            bool ok = OwnState.Bool(charge, "canGet");
            if (ok)
            {
                charge["canGet"] = false;
                charge[OwnState.Bool(charge, "firstGot") ? "accumulateGot" : "firstGot"] = true;
            }
            session.Send(5602, _ChargeState(session, ok ? 0 : 1));
        }

        /// <summary>
        /// {}: the times of the double-reward activities.
        /// </summary>
        private static void _OnDoubleConfig(Session session, JsonData body)
        {
            JsonData rsp = World.NewObject();
            rsp["list"] = session.Server.World.Section("doubleConfig") ?? World.NewArray();
            session.Send(5701, rsp);
        }

        /// <summary>
        /// Gives the award's items that are gems (the other items are the bag's, not kept here).
        /// </summary>
        private static void _Give(Session session, JsonData items, string countKey)
        {
            for (int i = 0; items != null && i < items.Count; ++i)
            {
                GemHandlers.GiveGems(session, (int)items[i]["itemID"], (int)items[i][countKey]);
            }
        }

        /// <summary>
        /// An item of that kind (StoreItem.BelongingType) joins the player's owned items, told by 1111 (no item for id 0).
        /// </summary>
        public static void Own(Session session, int type, int id)
        {
            if (id == 0) return;
            JsonData owned = World.NewObject();
            owned["type"] = type;
            owned["id"] = id;
            OwnState.List(session.Account.Player, "owned").Add(owned);
            session.Send(1111, owned);
        }

        private static JsonData _SignInfo(Session session, int result)
        {
            JsonData sign = OwnState.Own(session, "sign");
            JsonData info = HallPlayers.Without(sign, "signDate", "signDays");
            info["result"] = result;
            info["todayGot"] = _Today() == OwnState.Str(sign, "signDate");
            info["accumulateCanGet"] = _AccumulateCanGet(sign);
            return info;
        }

        private static bool _AccumulateCanGet(JsonData sign)
        {
            JsonData awards = OwnState.List(sign, "accumulateAwards");
            int got = OwnState.Int(sign, "gotDays");
            return got < awards.Count && OwnState.Int(sign, "signDays") >= (int)awards[got]["day"];
        }

        private static JsonData _ChargeState(Session session, int result)
        {
            JsonData state = World.Copy(OwnState.Own(session, "chargeAward"));
            state["result"] = result;
            return state;
        }

        private static bool _DailyCanGet(JsonData package)
        {
            return OwnState.Bool(package, "dailyOpen") && OwnState.Str(package, "dailyDate") != _Today();
        }

        private static JsonData _EntryState(JsonData entry)
        {
            JsonData state = World.NewObject();
            state["ID"] = entry["ID"];
            state["finishNum"] = entry["finishNum"];
            state["gotAward"] = entry["gotAward"];
            return state;
        }

        private static void _SendResult(Session session, int msgId, bool ok, int id)
        {
            JsonData rsp = World.NewObject();
            rsp["result"] = ok ? 0 : 1;
            rsp["ID"] = id;
            session.Send(msgId, rsp);
        }

        private static string _Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }
    }
}
