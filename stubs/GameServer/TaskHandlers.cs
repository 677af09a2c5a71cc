// Stand-in for the game's servers, which are not in the repo: the game server's recruit tasks and the activity and
// everyday-task config files.
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Recruit tasks (8001 list, 8003 award claim) and the config files (8801 activities, 8802 everyday tasks). Seed
    /// sections: "recruitTasks" (each account's own: tasks {ID, taskType, description, conditionItemID,
    /// conditionCount, buttonJumpType, finishNum, gotAward, awards {itemID, itemCount, endTime}}), "activityConfig" and
    /// "everydayTaskConfig" (each {version, list}). A claim of a finished task not yet claimed gives its awards; a
    /// config is sent whole when the client's version differs, else as version 0.
    /// </summary>
    public class TaskHandlers : IHandlers
    {
        public void Register(Server server)
        {
            server.Handlers.On(ServerKind.Game, 8001, _OnTaskList);
            server.Handlers.On(ServerKind.Game, 8003, _OnGetAward);
            server.Handlers.On(ServerKind.Game, 8801, (s, b) => _OnConfig(s, b, 8801, "activityConfig"));
            server.Handlers.On(ServerKind.Game, 8802, (s, b) => _OnConfig(s, b, 8802, "everydayTaskConfig"));
        }

        /// <summary>
        /// {}: {tasks[]}.
        /// </summary>
        private static void _OnTaskList(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            session.Send(8001, OwnState.Obj("tasks", OwnState.List(OwnState.Own(session, "recruitTasks"), "tasks")));
        }

        /// <summary>
        /// {ID}: {result (0 given, 1 not finished or claimed), ID, finishNum, gotAward}.
        /// </summary>
        private static void _OnGetAward(Session session, JsonData body)
        {
            if (session.Account == null)
            {
                return;
            }
            int id = OwnState.Int(body, "ID");
            JsonData task = OwnState.Find(OwnState.List(OwnState.Own(session, "recruitTasks"), "tasks"), "ID", id);
            if (task == null || OwnState.Bool(task, "gotAward") || OwnState.Int(task, "finishNum") < OwnState.Int(task, "conditionCount"))
            {
                session.Send(8003, OwnState.Obj("result", 1, "ID", id));
                return;
            }
            task["gotAward"] = true;
            foreach (JsonData award in OwnState.List(task, "awards"))
            {
                DepotHandlers.Give(session, OwnState.Int(award, "itemID"), OwnState.Int(award, "itemCount"));
            }
            session.Send(8003, OwnState.Obj("result", 0, "ID", id, "finishNum", OwnState.Int(task, "finishNum"), "gotAward", true));
        }

        /// <summary>
        /// {version}: the file when its version is another, else {version: 0, list: []}.
        /// </summary>
        private static void _OnConfig(Session session, JsonData body, int msgId, string section)
        {
            JsonData file = session.Server.World.Section(section);
            if (file == null || OwnState.Int(file, "version") == OwnState.Int(body, "version"))
            {
                session.Send(msgId, OwnState.Obj("version", 0, "list", World.NewArray()));
                return;
            }
            session.Send(msgId, file);
        }
    }
}
