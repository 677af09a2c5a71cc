// Stand-in for the game's servers, which are not in the repo: the publish server's login and server list, the game
// server's login, the player's data and the server time.
using System;
using System.IO;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Login path: publish login (1011 → 1012) and server list (1001 → 1002), game login (1013 → 1014), user data
    /// (1005 → 1006), server time (1003 → 1004), the disclaimers agreed (1007 → 1008), the settings (1009), the
    /// country (1015 → 1016) and the head (1017 → 1018). Seed sections: "servers" (the list, without address), "firstAccountId", "timeZone",
    /// "countryChangeCost" (diamonds a change of country costs after the first, free one), "player".
    /// </summary>
    public class LoginHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Publish, 1011, _OnLogin);
            server.Handlers.On(ServerKind.Publish, 1001, _OnServerList);
            server.Handlers.On(ServerKind.Game, 1013, _OnLoginGame);
            server.Handlers.On(ServerKind.Game, 1005, _OnUserData);
            server.Handlers.On(ServerKind.Game, 1003, _OnServerTime);
            server.Handlers.On(ServerKind.Game, 1007, _OnAgreeRelief);
            server.Handlers.On(ServerKind.Game, 1009, _OnUserSetting);
            server.Handlers.On(ServerKind.Game, 1015, _OnSetCountry);
            server.Handlers.On(ServerKind.Game, 1017, _OnSetCharHead);
        }

        /// <summary>
        /// {serverIndex, strName, strPsw, strVersion}: the account of that name (made on its first login; a device with
        /// no saved name logs in under the empty name) with a new sign for the game login, and the version of the update
        /// root's list.
        /// </summary>
        private static void _OnLogin(Session session, JsonData body)
        {
            session.Account = session.Server.World.Login((string)body["strName"] ?? string.Empty);
            // The client's version, which the records of its battles are written for.
            session.Account.Player["clientVersion"] = OwnState.Str(body, "strVersion");
            JsonData rsp = World.NewObject();
            rsp["result"] = 0;
            rsp["accountId"] = session.Account.Id;
            rsp["sign"] = session.Account.Sign;
            rsp["updateListVersion"] = _UpdateListVersion(session.Server.UpdateFolder);
            session.Send(1012, rsp);
        }

        /// <summary>
        /// The version of the newest list the update root's updatefest.txt names ("Update_a.b.c.d" is c * 10 + d, as
        /// the client reads a list's version); 0 when it names none.
        /// </summary>
        private static int _UpdateListVersion(string updateFolder)
        {
            string manifest = Path.Combine(updateFolder, "updatefest.txt");
            int version = 0;
            if (!File.Exists(manifest))
            {
                return version;
            }
            foreach (string line in File.ReadAllLines(manifest))
            {
                string[] name = line.Trim().Split('_');
                string[] parts = name.Length == 2 ? name[1].Split('.') : new string[0];
                int c, d;
                if (parts.Length == 4 && int.TryParse(parts[2], out c) && int.TryParse(parts[3], out d))
                {
                    version = Math.Max(version, c * 10 + d);
                }
            }
            return version;
        }

        /// <summary>
        /// {accountId, version}: the seed's servers, each at this game server's address; empty for an account not
        /// logged in on this connection.
        /// </summary>
        private static void _OnServerList(Session session, JsonData body)
        {
            JsonData servers = World.NewArray();
            if (session.Account != null && session.Account.Id == (int)body["accountId"])
            {
                foreach (JsonData seed in session.Server.World.Section("servers"))
                {
                    JsonData server = World.Copy(seed);
                    server["ip"] = session.Server.Host;
                    server["port"] = session.Server.GamePort;
                    servers.Add(server);
                }
            }
            JsonData rsp = World.NewObject();
            rsp["servers"] = servers;
            session.Send(1002, rsp);
        }

        /// <summary>
        /// {accountId, sign, …}: logs the account in on this connection when the sign is the one the publish login
        /// gave, with a new sign for the combat login.
        /// </summary>
        private static void _OnLoginGame(Session session, JsonData body)
        {
            Account account = session.Server.World.FindAccount((int)body["accountId"]);
            JsonData rsp = World.NewObject();
            if (account == null || account.Sign != (string)body["sign"])
            {
                rsp["result"] = 1;
                session.Send(1014, rsp);
                return;
            }
            session.Account = account;
            session.Values["combatLoginSign"] = session.Server.World.NextInt();
            rsp["result"] = 0;
            rsp["combatLoginSign"] = (int)session.Values["combatLoginSign"];
            session.Send(1014, rsp);
            session.Server.Handlers.GameLogin(session);
        }

        /// <summary>
        /// {accountId, serverId}: the logged-in player's data; the server chosen is kept with it.
        /// </summary>
        private static void _OnUserData(Session session, JsonData body)
        {
            if (session.Account == null || session.Account.Id != (int)body["accountId"])
            {
                return;
            }
            session.Account.Player["serverId"] = (int)body["serverId"];
            SendUserData(session);
        }

        /// <summary>
        /// The player's data (1006), with his task score (the "tasks" section's score), his tutorial's kept step, whether
        /// he may swap heroes with a teammate in the ban-pick (his "swapHeroEnable"), his win double cards (his
        /// charWinDoubleCardCount) and his cloud buys (the "cloudBuys" section's buyTimes), also sent unasked when a
        /// request changed it (e.g. a currency spent, a task's award claimed, a cloud buy). The seed's player sets the
        /// features the server opens (FunctionFlag bits), the voice switches and the ranked scores and games. His char's
        /// creation time and his recruit deadline (employerTime, a recruiter's code taken till then) are unix seconds, the
        /// deadline as long after the creation as a new player's activities last (his "operatorActivity" section's
        /// newPlayerValidTime), or 0 (long past) once he has a recruiter (his "recruit" section's employerID).
        /// </summary>
        public static void SendUserData(Session session)
        {
            JsonData rsp = World.NewObject();
            foreach (string key in new[] { "charId", "charName", "charHead", "charCountry", "COUNTRY", "charHonorValue", "charCredit", "charGold", "charBattleTimes" })
            {
                rsp[key] = session.Account.Player[key];
            }
            // The switches the server sets for the player and his ranked scores and games.
            foreach (string key in new[] { "FunctionFlag", "YuYinEnable", "YuYinOpen", "RoomYuYinOpen", "charLadderValue", "charLadder5v5Value", "ladderTotalNum", "ladder5v5TotalCount" })
            {
                rsp[key] = session.Account.Player[key];
            }
            rsp["charTaskScore"] = OwnState.Int(OwnState.Own(session, "tasks"), "score");
            rsp["teachStep"] = OwnState.Int(session.Account.Player, "teachStep");
            rsp["swapHeroEnable"] = OwnState.Bool(session.Account.Player, "swapHeroEnable");
            rsp["charWinDoubleCardCount"] = OwnState.Int(session.Account.Player, "charWinDoubleCardCount");
            rsp["cloudBuyTimes"] = OwnState.Int(OwnState.Own(session, "cloudBuys"), "buyTimes");
            rsp["charCreateTime"] = OwnState.Int(session.Account.Player, "charCreateTime");
            rsp["employerTime"] = OwnState.Int(OwnState.Own(session, "recruit"), "employerID") != 0 ? 0
                : (int)rsp["charCreateTime"] + OwnState.Int(OwnState.Own(session, "operatorActivity"), "newPlayerValidTime");
            session.Send(1006, rsp);
        }

        /// <summary>
        /// {clientTime}: this machine's time (unix seconds) and the seed's time zone.
        /// </summary>
        private static void _OnServerTime(Session session, JsonData body)
        {
            JsonData rsp = World.NewObject();
            rsp["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            rsp["timeZone"] = (int)session.Server.World.Section("timeZone");
            session.Send(1004, rsp);
        }

        /// <summary>
        /// {sign}: the disclaimers agreed (bits) are kept with the player and told back.
        /// </summary>
        private static void _OnAgreeRelief(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            session.Account.Player["reliefSign"] = (int)body["sign"];
            JsonData rsp = World.NewObject();
            rsp["sign"] = session.Account.Player["reliefSign"];
            session.Send(1008, rsp);
        }

        /// <summary>
        /// {settings[]: {type, value1, value2}}: kept with the player, by type; nothing is answered.
        /// </summary>
        private static void _OnUserSetting(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData player = session.Account.Player;
            if (!player.ContainsKey("settings"))
            {
                player["settings"] = World.NewObject();
            }
            foreach (JsonData setting in body["settings"])
            {
                player["settings"][((int)setting["type"]).ToString()] = World.Copy(setting);
            }
        }

        /// <summary>
        /// {countryID, costType}: the player's new country; the first change is free, each later one costs the seed's
        /// countryChangeCost in diamonds. {result (0; 1 no country or the same one; 1045 too few diamonds), countryID}.
        /// </summary>
        private static void _OnSetCountry(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData player = session.Account.Player;
            int country = (int)body["countryID"];
            int changes = OwnState.Int(player, "countryChanges");
            int result = 0;
            if (country <= 0 || country == OwnState.Int(player, "charCountry"))
            {
                result = 1;
            }
            else if (changes > 0 && !OwnState.Pay(session, "charCredit", (int)session.Server.World.Section("countryChangeCost")))
            {
                result = 1045;
            }
            else
            {
                player["charCountry"] = country;
                player["countryChanges"] = changes + 1;
            }
            session.Send(1016, OwnState.Obj("result", result, "countryID", OwnState.Int(player, "charCountry")));
        }

        /// <summary>
        /// {iconId, photo}: the player's new head, a built-in one by its id, or the photo (base64) kept under a new id
        /// past 10000 and every other player's. {iconId} (0: no head given).
        /// </summary>
        private static void _OnSetCharHead(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData player = session.Account.Player;
            string photo = OwnState.Str(body, "photo");
            int head = (int)body["iconId"];
            if (photo.Length > 0)
            {
                Convert.FromBase64String(photo);
                head = 10000;
                foreach (Account account in session.Server.World.Accounts)
                {
                    head = Math.Max(head, OwnState.Int(account.Player, "charHead"));
                }
                head += 1;
                player["headPhoto"] = photo;
            }
            if (head > 0)
            {
                player["charHead"] = head;
            }
            session.Send(1018, OwnState.Obj("iconId", Math.Max(head, 0)));
        }
    }
}
