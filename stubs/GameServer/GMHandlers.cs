// Stand-in for the game's servers, which are not in the repo: the game server's GM commands.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// GM commands (9001 → 9002): "$addgold n", "$addcredit n" (diamonds) and "$addhonor n", as the GM test panel
    /// sends them ("$" may be left out), add to the player's money or honor; the answer tells the new value, as the
    /// player's data (1006) does. Any other command is answered with code 1.
    /// </summary>
    public class GMHandlers : IHandlers
    {
        private const int MSG_GM_RESULT = 9002;

        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 9001, _OnCommand);
        }

        /// <summary>
        /// {cmd}: runs it; {result, cmd, msg}.
        /// </summary>
        private static void _OnCommand(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            string cmd = OwnState.Str(body, "cmd");
            string[] words = cmd.TrimStart('$').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string key = null;
            switch (words.Length > 0 ? words[0].ToLower() : string.Empty)
            {
                case "addgold": key = "charGold"; break;
                case "addcredit": key = "charCredit"; break;
                case "addhonor": key = "charHonorValue"; break;
            }
            int amount;
            if (key == null || words.Length != 2 || !int.TryParse(words[1], out amount))
            {
                session.Send(MSG_GM_RESULT, OwnState.Obj("result", 1, "cmd", cmd, "msg", "unknown command"));
                return;
            }
            OwnState.AddMoney(session, key, amount);
            session.Send(MSG_GM_RESULT, OwnState.Obj("result", 0, "cmd", cmd, "msg", key + " " + (int)session.Account.Player[key]));
        }
    }
}
