// Stand-in for the game's servers, which are not in the repo: the recorded battles of the video hall.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Records (4001-4005): each battle this combat server ran is kept once it ends (Keep), as the notices its players
    /// were sent, in a record file as the client writes one (OBRecordSystem: "OBREC", the players' client version, the
    /// frames {time s, id, body} with a snapshot of the battle's state, whether it had opened, every 30 s). The list
    /// by kind (4001 {type} → 4001 {records}), the search by hero or a player's name (4002 {hero, name} → 4002), one
    /// record (4003 {id, combat} → 4003 {record}), a purchase (4004 {id} → 4004 {id, result (eRecordBuyRes)}: the cost in the
    /// player's charCredit, refused when short or already bought), the download of a free or bought record (4005 {id}
    /// → 4005 {id, data (base64), progress} in parts). A record as the lists give it: {id, mode, recommend, score,
    /// cost, time (s), mvp, finish (its battle is over), teams[]: {team, name, server, head, score, players[]: {name, hero, sum}}}. Seed section
    /// "recordRules": {type (the list kind, OBGameInfo.eOBGameType, records are listed under), cost, parts}. The
    /// video hall's league: its stages (4201 {type} → 4201 {steps[]: {step, finish}}) and a stage's matches (4202 {step
    /// (its index)} → 4202 {matches[]: {mode, score [blue, red], records[] (as the lists give them)}}), from the seed
    /// section "tourment": {steps[]: {step, finish, matches[]}}.
    /// </summary>
    public class RecordHandlers : IHandlers
    {
        private const float SNAP_INTERVAL = 30f;

        /// <summary>The frames of one battle being recorded, as it sends them.</summary>
        public class Recording
        {
            public readonly List<KeyValuePair<float, KeyValuePair<int, string>>> Frames = new List<KeyValuePair<float, KeyValuePair<int, string>>>();

            public void Add(float time, int msgId, JsonData body)
            {
                Frames.Add(new KeyValuePair<float, KeyValuePair<int, string>>(time, new KeyValuePair<int, string>(msgId, body.ToJson())));
            }
        }

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 4001, _OnList);
            server.Handlers.On(ServerKind.Game, 4002, _OnSearch);
            server.Handlers.On(ServerKind.Game, 4003, _OnRecord);
            server.Handlers.On(ServerKind.Game, 4004, _OnBuy);
            server.Handlers.On(ServerKind.Game, 4005, _OnDownload);
            server.Handlers.On(ServerKind.Game, 4201, _OnTourmentSteps);
            server.Handlers.On(ServerKind.Game, 4202, _OnTourmentList);
        }

        private static JsonData _Records(Server server)
        {
            return server.World.Section("records");
        }

        /// <summary>
        /// A battle ended: its record is kept, its teams as the battle's init named them (each player's hero and char
        /// id; the team's server and head its first player's), recorded by the client version its first player logged in with.
        /// Returns its id.
        /// </summary>
        public static long Keep(Server server, JsonData init, List<JsonData> spawned, Recording recording, int seconds, string version)
        {
            JsonData rules = server.World.Section("recordRules");
            JsonData record = World.NewObject();
            long id = server.World.NextInt();
            record["id"] = id;
            record["mode"] = init["mode"];
            record["recommend"] = 0;
            record["score"] = 0;
            record["cost"] = rules["cost"];
            record["time"] = seconds;
            record["mvp"] = 0;
            record["finish"] = true;
            record["teams"] = World.NewArray();
            foreach (JsonData team in init["teams"])
            {
                JsonData entry = World.NewObject();
                entry["team"] = team["team"];
                entry["name"] = team["chars"][0]["name"];
                // The team's server and head are its first player's, as the live games list tells them (a robot's: 0).
                Account first = server.World.FindChar((int)team["chars"][0]["char"]);
                entry["server"] = first != null ? OwnState.Int(first.Player, "serverId") : 0;
                entry["head"] = first != null ? OwnState.Int(first.Player, "charHead") : 0;
                entry["score"] = 0;
                entry["players"] = World.NewArray();
                foreach (JsonData ch in team["chars"])
                {
                    JsonData player = World.NewObject();
                    player["name"] = ch["name"];
                    JsonData hero = spawned.Find(s => OwnState.Int(s, "char") == (int)ch["char"] && OwnState.Int(s, "team") == (int)team["team"]);
                    player["hero"] = hero != null ? hero["role"] : new JsonData(0);
                    player["sum"] = (long)(int)ch["char"];
                    entry["players"].Add(player);
                }
                record["teams"].Add(entry);
            }
            record["file"] = Convert.ToBase64String(_File(recording, version));
            _Records(server).Add(record);
            return id;
        }

        /// <summary>The record file: its head and version, then each frame, a snapshot first every SNAP_INTERVAL.</summary>
        private static byte[] _File(Recording recording, string version)
        {
            var frames = new List<KeyValuePair<float, KeyValuePair<int, string>>>();
            float lastSnap = -SNAP_INTERVAL;
            bool opened = false;
            foreach (var f in recording.Frames)
            {
                if (f.Key - lastSnap >= SNAP_INTERVAL)
                {
                    frames.Add(new KeyValuePair<float, KeyValuePair<int, string>>(f.Key, new KeyValuePair<int, string>(-1, opened ? "1" : "0")));
                    lastSnap = f.Key;
                }
                frames.Add(f);
                // The battle's start (3102) opens it.
                opened |= f.Value.Key == 3102;
            }
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write("OBREC");
            bw.Write(version ?? string.Empty);
            bw.Write(frames.Count);
            foreach (var f in frames)
            {
                bw.Write(f.Key);
                bw.Write(f.Value.Key);
                if (f.Value.Key == -1)
                {
                    bw.Write(1);
                    bw.Write(f.Value.Value == "1");
                }
                else
                    bw.Write(f.Value.Value);
            }
            bw.Flush();
            return ms.ToArray();
        }

        private static void _Send(Session session, int msgId, Predicate<JsonData> pick)
        {
            JsonData list = World.NewArray();
            foreach (JsonData record in _Records(session.Server))
            {
                if (pick(record)) list.Add(_Told(session, record));
            }
            JsonData rsp = World.NewObject();
            rsp["records"] = list;
            session.Send(msgId, rsp);
        }

        /// <summary>A record as this player is told it: no cost once he bought it.</summary>
        private static JsonData _Told(Session session, JsonData record)
        {
            JsonData told = HallPlayers.Without(record, "file");
            if (_Bought(session, (long)record["id"])) told["cost"] = 0;
            return told;
        }

        private static bool _Bought(Session session, long id)
        {
            JsonData bought = OwnState.Own(session, "recordsBought");
            return bought.ContainsKey(id.ToString());
        }

        private static JsonData _Find(Session session, long id)
        {
            foreach (JsonData record in _Records(session.Server))
            {
                if ((long)record["id"] == id) return record;
            }
            return null;
        }

        /// <summary>{type}: the records of that kind.</summary>
        private static void _OnList(Session session, JsonData body)
        {
            int type = OwnState.Int(body, "type");
            int kind = OwnState.Int(session.Server.World.Section("recordRules"), "type");
            _Send(session, 4001, record => type == kind);
        }

        /// <summary>{hero, name}: the records where a player played that hero (0: any) and a player's name holds the text.</summary>
        private static void _OnSearch(Session session, JsonData body)
        {
            int hero = OwnState.Int(body, "hero");
            string name = OwnState.Str(body, "name");
            _Send(session, 4002, record =>
            {
                foreach (JsonData team in record["teams"])
                    foreach (JsonData player in team["players"])
                    {
                        if ((hero == 0 || (int)player["hero"] == hero) && ((string)player["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                            return true;
                    }
                return false;
            });
        }

        /// <summary>{type}: the league's stages, in their order.</summary>
        private static void _OnTourmentSteps(Session session, JsonData body)
        {
            JsonData steps = World.NewArray();
            foreach (JsonData step in OwnState.List(session.Server.World.Section("tourment"), "steps"))
            {
                steps.Add(HallPlayers.Without(step, "matches"));
            }
            session.Send(4201, OwnState.Obj("steps", steps));
        }

        /// <summary>{step}: the matches of the league's stage of that index (none for another).</summary>
        private static void _OnTourmentList(Session session, JsonData body)
        {
            JsonData steps = OwnState.List(session.Server.World.Section("tourment"), "steps");
            int index = OwnState.Int(body, "step");
            session.Send(4202, OwnState.Obj("matches", index >= 0 && index < steps.Count ? OwnState.List(steps[index], "matches") : World.NewArray()));
        }

        /// <summary>{id, combat}: that record (id 0: the record of that combat id).</summary>
        private static void _OnRecord(Session session, JsonData body)
        {
            // A battle of my history names its record by its combat id (id 0).
            JsonData record = _Find(session, OwnState.Long(body, "id") != 0 ? OwnState.Long(body, "id") : OwnState.Long(body, "combat"));
            if (record == null) return;
            JsonData rsp = World.NewObject();
            rsp["record"] = _Told(session, record);
            session.Send(4003, rsp);
        }

        /// <summary>{id}: the record is bought with its cost in charCredit (1006 tells the player's money).</summary>
        private static void _OnBuy(Session session, JsonData body)
        {
            long id = OwnState.Long(body, "id");
            JsonData record = _Find(session, id);
            JsonData rsp = World.NewObject();
            rsp["id"] = id;
            if (record == null || session.Account == null)
                rsp["result"] = 3;
            else if (_Bought(session, id) || (int)record["cost"] == 0)
                rsp["result"] = 1;
            else if (!OwnState.Pay(session, "charCredit", (int)record["cost"]))
                rsp["result"] = 2;
            else
            {
                OwnState.Own(session, "recordsBought")[id.ToString()] = true;
                rsp["result"] = 0;
            }
            session.Send(4004, rsp);
        }

        /// <summary>{id}: the file of a free or bought record, in the seed's number of parts with the progress in percent.</summary>
        private static void _OnDownload(Session session, JsonData body)
        {
            long id = OwnState.Long(body, "id");
            JsonData record = _Find(session, id);
            if (record == null || (int)record["cost"] > 0 && !_Bought(session, id)) return;
            byte[] file = Convert.FromBase64String((string)record["file"]);
            int parts = Math.Max(1, OwnState.Int(session.Server.World.Section("recordRules"), "parts"));
            int size = (file.Length + parts - 1) / parts;
            for (int i = 0, at = 0; at < file.Length; ++i, at += size)
            {
                JsonData part = World.NewObject();
                part["id"] = id;
                part["data"] = Convert.ToBase64String(file, at, Math.Min(size, file.Length - at));
                part["progress"] = at + size >= file.Length ? 100 : (at + size) * 100 / file.Length;
                session.Send(4005, part);
            }
        }
    }
}
