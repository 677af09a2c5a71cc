// Stand-in for the game's servers, which are not in the repo: the game server's teams formed for a group match.
using LitJson;

namespace GameServer
{
    /// <summary>
    /// A friend invited to my team (6004 {charID, mapMode, teamMode}): the invited must be one of my friends ("friends"
    /// list); a stand-in player answers after a moment (ANSWER_MS, as a player takes to accept), joining when on line
    /// (his card's status 1) and refusing otherwise (6004 {charID, result: 1 joined, 0 refused}). The team (the members
    /// who joined, the modes) is kept with the inviter.
    /// </summary>
    public class GroupHandlers : IHandlers
    {
        private const int MSG_INVITE_GROUP = 6004;
        private const int STATUS_ONLINE = 1;
        private const int ANSWER_MS = 1000;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, MSG_INVITE_GROUP, _OnInvite);
        }

        private static void _OnInvite(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int charId = OwnState.Int(body, "charID");
            JsonData card = HallPlayers.Card(session.Server.World, charId);
            bool friend = OwnState.Ints(OwnState.Own(session, "friends"), "list").Contains(charId);
            int result = friend && card != null && OwnState.Int(card, "status") == STATUS_ONLINE ? 1 : 0;
            if (result == 1)
            {
                JsonData team = session.Values.ContainsKey("group") ? (JsonData)session.Values["group"] : null;
                if (team == null || OwnState.Int(team, "mapMode") != OwnState.Int(body, "mapMode"))
                {
                    team = OwnState.Obj("mapMode", OwnState.Int(body, "mapMode"), "teamMode", OwnState.Int(body, "teamMode"), "members", World.NewArray());
                    session.Values["group"] = team;
                }
                if (!HallPlayers.Has(team["members"], charId)) team["members"].Add(charId);
            }
            session.Server.After(ANSWER_MS, () => session.Send(MSG_INVITE_GROUP, OwnState.Obj("charID", charId, "result", result)));
        }
    }
}
