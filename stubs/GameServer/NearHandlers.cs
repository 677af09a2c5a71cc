// Stand-in for the game's servers, which are not in the repo: the game server's players-nearby search.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Players nearby (8601 join, 8602 search, 8603 quit). A joined player's location (whole degrees) is kept with
    /// him ("near": joined, longitude, latitude); a search lists the other joined players, and the seed's "nearPlayers"
    /// ({charID, name, serverID, icon, frame, honor, level, longitude, latitude}), within "nearDegrees" of the place.
    /// </summary>
    public class NearHandlers : IHandlers
    {
        private const int JOINED = 1;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 8601, _OnJoin);
            server.Handlers.On(ServerKind.Game, 8602, _OnResearch);
            server.Handlers.On(ServerKind.Game, 8603, (s, b) => { if (s.Account != null) OwnState.Own(s, "near")["joined"] = false; });
        }

        /// <summary>
        /// {longitude, latitude}: {result: 1 joined}.
        /// </summary>
        private static void _OnJoin(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            JsonData near = OwnState.Own(session, "near");
            near["joined"] = true;
            near["longitude"] = OwnState.Int(body, "longitude");
            near["latitude"] = OwnState.Int(body, "latitude");
            session.Send(8601, OwnState.Obj("result", JOINED));
        }

        /// <summary>
        /// {longitude, latitude}: {list[]}.
        /// </summary>
        private static void _OnResearch(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            World world = session.Server.World;
            JsonData list = World.NewArray();
            foreach (Account other in world.Accounts)
            {
                JsonData near = other.Player.ContainsKey("near") ? other.Player["near"] : null;
                if (other == session.Account || !OwnState.Bool(near, "joined") || !_Close(world, body, near)) continue;
                list.Add(OwnState.Obj("charID", other.CharId, "name", OwnState.Str(other.Player, "charName"), "serverID", OwnState.Int(other.Player, "serverId"),
                    "icon", OwnState.Int(other.Player, "charHead"), "frame", OwnState.Int(other.Player, "headFrame"),
                    "honor", OwnState.Int(other.Player, "charHonorValue"), "level", OwnState.Int(other.Player, "level")));
            }
            JsonData seed = world.Section("nearPlayers");
            for (int i = 0; seed != null && i < seed.Count; ++i)
            {
                if (_Close(world, body, seed[i])) list.Add(seed[i]);
            }
            session.Send(8602, OwnState.Obj("list", list));
        }

        private static bool _Close(World world, JsonData place, JsonData other)
        {
            int degrees = world.Section("nearDegrees") == null ? 0 : (int)world.Section("nearDegrees");
            return Math.Abs(OwnState.Int(place, "longitude") - OwnState.Int(other, "longitude")) <= degrees
                && Math.Abs(OwnState.Int(place, "latitude") - OwnState.Int(other, "latitude")) <= degrees;
        }
    }
}
