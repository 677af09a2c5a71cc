// Stand-in for the game's servers, which are not in the repo: the game server's player feedback.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Feedback (7701 options, 7702 commit, 7703 history, 7704 replies read). Seed sections "suggestOptions" (list
    /// {id, type, content}) and "questions" (each account's own: list {type (0 player, 1 service), content}, hasNew). A
    /// commit is kept as the player's question: the chosen options' texts, then the text.
    /// </summary>
    public class SuggestHandlers : IHandlers
    {
        private const int RECORD_PLAYER = 0;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 7701, (s, b) => s.Send(7701, OwnState.Obj("list", s.Server.World.Section("suggestOptions") ?? World.NewArray())));
            server.Handlers.On(ServerKind.Game, 7702, _OnCommit);
            server.Handlers.On(ServerKind.Game, 7703, (s, b) => { if (s.Account != null) s.Send(7703, OwnState.Own(s, "questions")); });
            server.Handlers.On(ServerKind.Game, 7704, (s, b) => { if (s.Account != null) OwnState.Own(s, "questions")["hasNew"] = false; });
        }

        /// <summary>
        /// {type, options[], text}: {result: 0 kept}.
        /// </summary>
        private static void _OnCommit(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            string content = string.Empty;
            JsonData options = session.Server.World.Section("suggestOptions");
            foreach (int id in OwnState.Ints(body, "options"))
            {
                JsonData option = OwnState.Find(options, "id", id);
                if (option != null) content += OwnState.Str(option, "content") + "\n";
            }
            content += OwnState.Str(body, "text");
            OwnState.List(OwnState.Own(session, "questions"), "list").Add(OwnState.Obj("type", RECORD_PLAYER, "content", content));
            session.Send(7702, OwnState.Obj("result", 0));
        }
    }
}
