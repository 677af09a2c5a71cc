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
    /// (costType 0) or the crystal (1); a reset keeps the talents listed and gives back the stones of the others, paid
    /// in credit (charCredit: the client offers the price in credit, holding no other money); a league reset is free.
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
        /// {costType, heroID, talents[] kept, league?}: {league, result (0 reset, 1 too dear), heroID, stones, talents[]}.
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
            JsonData baseCost = session.Server.World.Section("talentResetCost");
            int cost = league || baseCost == null ? 0 : (int)baseCost * Math.Max(1, OwnState.Int(hero, "stars"));
            if (OwnState.Pay(session, "charCredit", cost))
            {
                List<int> kept = OwnState.Ints(body, "talents");
                List<int> on = OwnState.Ints(hero, "talents");
                int stones = OwnState.Int(hero, "stones");
                foreach (int talentID in on)
                {
                    if (!kept.Contains(talentID)) stones += OwnState.Int(OwnState.Row(session.Server, "TalentData", "TalentID", talentID), "DepleteCount");
                }
                on.RemoveAll(t => !kept.Contains(t));
                hero["talents"] = OwnState.IntArray(on);
                hero["stones"] = stones;
                rsp["result"] = 0;
                rsp["stones"] = stones;
                rsp["talents"] = hero["talents"];
            }
            session.Send(6903, rsp);
        }
    }
}
