// Stand-in for the game's servers, which are not in the repo: the game server's hero talents.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Hero talents (6901-6905; 6901 also after the game login). Seed sections "talents" and "leagueTalents" (each account's own: crystal, heroes
    /// {heroID, stones, talents[], stars}) and "talentResetCost" (the money a reset takes for each star, at least
    /// once). Activating takes the talent's DepleteCount (the client's TalentData table) from the hero's stones
    /// (costType 0) or the crystal (1); a reset gives back the stones of the hero's talents and turns on the talents
    /// chosen anew at their stones, paid in credit (charCredit: the client offers the price in credit, holding no other
    /// money) at the base cost for each of the hero's stars; a league reset is free.
    /// </summary>
    public class TalentHandlers : IHandlers
    {
        private const int COST_STONE = 0;

        public void Register(Server server)
        {
            // The hero talents and stars are told at the game login too (the hall's hero screen shows the stars).
            server.Handlers.OnGameLogin(s => _OnList(s, 6901, "talents"));
            server.Handlers.On(ServerKind.Game, 6901, (s, b) => _OnList(s, 6901, "talents"));
            server.Handlers.On(ServerKind.Game, 6905, (s, b) => _OnList(s, 6905, "leagueTalents"));
            server.Handlers.On(ServerKind.Game, 6902, _OnActive);
            server.Handlers.On(ServerKind.Game, 6903, _OnReset);
        }

        /// <summary>
        /// {}: {heroes[]}.
        /// </summary>
        private static void _OnList(Session session, int msgId, string section)
        {
            if (session.Account == null)
            {
                return;
            }
            session.Send(msgId, OwnState.Obj("heroes", OwnState.List(OwnState.Own(session, section), "heroes")));
        }

        /// <summary>
        /// The hero's entry (made when missing).
        /// </summary>
        private static JsonData _Hero(Session session, string section, int heroID)
        {
            JsonData heroes = OwnState.List(OwnState.Own(session, section), "heroes");
            JsonData hero = OwnState.Find(heroes, "heroID", heroID);
            if (hero == null)
            {
                hero = OwnState.Obj("heroID", heroID, "stones", 0, "talents", World.NewArray(), "stars", 0);
                heroes.Add(hero);
            }
            return hero;
        }

        /// <summary>
        /// {heroID, talentID, costType}: {result (0 on, 1 not the hero's talent, on already or too dear), heroID,
        /// talentID, cost (stones taken)}.
        /// </summary>
        private static void _OnActive(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int heroID = OwnState.Int(body, "heroID");
            int talentID = OwnState.Int(body, "talentID");
            JsonData row = OwnState.Row(session.Server, "TalentData", "TalentID", talentID);
            JsonData hero = _Hero(session, "talents", heroID);
            List<int> on = OwnState.Ints(hero, "talents");
            int cost = OwnState.Int(row, "DepleteCount");
            JsonData rsp = OwnState.Obj("result", 1, "heroID", heroID, "talentID", talentID, "cost", 0);
            string wallet = OwnState.Int(body, "costType") == COST_STONE ? "stones" : "crystal";
            JsonData payer = wallet == "stones" ? hero : OwnState.Own(session, "talents");
            if (row != null && OwnState.Int(row, "HeroID") == heroID && !on.Contains(talentID) && OwnState.Int(payer, wallet) >= cost)
            {
                payer[wallet] = OwnState.Int(payer, wallet) - cost;
                on.Add(talentID);
                hero["talents"] = OwnState.IntArray(on);
                rsp["result"] = 0;
                rsp["cost"] = wallet == "stones" ? cost : 0;
            }
            session.Send(6902, rsp);
        }

        /// <summary>
        /// {costType, heroID, talents[] chosen anew, league?}: {league, result (0 reset, 1 too dear or not the hero's
        /// talents), heroID, stones, talents[]}.
        /// </summary>
        private static void _OnReset(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            bool league = OwnState.Bool(body, "league");
            int heroID = OwnState.Int(body, "heroID");
            JsonData hero = _Hero(session, league ? "leagueTalents" : "talents", heroID);
            JsonData rsp = OwnState.Obj("league", league, "result", 1, "heroID", heroID);
            List<int> on = OwnState.Ints(hero, "talents");
            List<int> chosen = OwnState.Ints(body, "talents");
            // The hero's stars are his active talents (five give the fifth star only after 100 five-star PvP battles),
            // as the talent screen counts them for the price it shows.
            JsonData owned = OwnState.Find(session.Account.Player["owned"], "id", heroID);
            int stars = on.Count == 5 && OwnState.Int(owned, "fiveStarsPVPTime") < 100 ? 4 : on.Count;
            JsonData baseCost = session.Server.World.Section("talentResetCost");
            int cost = league || baseCost == null ? 0 : (int)baseCost * Math.Max(1, stars);
            int stones = OwnState.Int(hero, "stones");
            foreach (int talentID in on) stones += _Deplete(session, talentID);
            foreach (int talentID in chosen) stones -= _Deplete(session, talentID);
            bool heros = chosen.TrueForAll(t => OwnState.Int(OwnState.Row(session.Server, "TalentData", "TalentID", t), "HeroID") == heroID);
            if (heros && stones >= 0 && OwnState.Pay(session, "charCredit", cost))
            {
                hero["talents"] = OwnState.IntArray(chosen);
                hero["stones"] = stones;
                rsp["result"] = 0;
                rsp["stones"] = stones;
                rsp["talents"] = hero["talents"];
            }
            session.Send(6903, rsp);
        }

        private static int _Deplete(Session session, int talentID)
        {
            return OwnState.Int(OwnState.Row(session.Server, "TalentData", "TalentID", talentID), "DepleteCount");
        }
    }
}
