using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.GM
{
    /// <summary>
    /// The GM tools: commands typed in the GM panel (or raised as UI_GM_ACTIVE) go to the game
    /// server, except "hide" that hides the panel and "fps" that the battle answers itself; every
    /// log line is kept for the log page while the manager lives.
    /// </summary>
    public class GMManager : TSingleton<GMManager>, IDisposable
    {
        public const int MSG_GM_COMMAND = 9001;
        public const int MSG_GM_RESULT = 9002;

        /// <summary>
        /// The commands sent and the results that came back.
        /// </summary>
        public class CommandMgr
        {
            public List<GMDefine.CommandParam> cmdList = new List<GMDefine.CommandParam>();
            public Action onListChanged;
            public Action<GMDefine.UIOperation> onUIOperation;

            public void SendCommand(string cmd)
            {
                if (string.IsNullOrEmpty(cmd) || cmd.Trim().Length == 0)
                {
                    return;
                }
                cmd = cmd.Trim();
                GMDefine.CommandParam param = new GMDefine.CommandParam();
                param.cmd = cmd;
                cmdList.Add(param);
                if (onListChanged != null)
                {
                    onListChanged();
                }

                string name = cmd.ToLower();
                if (name == "hide")
                {
                    GetResult(0, cmd, "ok");
                    if (onUIOperation != null)
                    {
                        onUIOperation(GMDefine.UIOperation.HIDE);
                    }
                }
                else if (name == "fps")
                {
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Request_GM, cmd);
                }
                else
                {
                    JsonData body = HallRequest.NewBody();
                    body["cmd"] = cmd;
                    HallRequest.Send(MSG_GM_COMMAND, body);
                }
            }

            /// <summary>
            /// Sets the result of the latest command named cmd (the latest command of all when
            /// cmd is null); a non-zero code is shown before the text.
            /// </summary>
            public void GetResult(int code, string cmd, string result)
            {
                for (int i = cmdList.Count - 1; i >= 0; i--)
                {
                    if (cmd == null || cmdList[i].cmd == cmd)
                    {
                        cmdList[i].result = code == 0 ? result : string.Format("({0}) {1}", code, result);
                        break;
                    }
                }
                if (onListChanged != null)
                {
                    onListChanged();
                }
            }

            public void OnResult(JsonData data)
            {
                GetResult(HallRequest.GetInt(data, "result"), HallRequest.GetString(data, "cmd", null), HallRequest.GetString(data, "msg"));
            }

            public void OnGMActive(object param)
            {
                SendCommand(param as string);
            }
        }

        /// <summary>
        /// Log lines caught from the engine, numbered from 0 since the last clear.
        /// </summary>
        public class LogMgr
        {
            public List<GMDefine.LogParam> logList = new List<GMDefine.LogParam>();
            public Action onListChanged;

            public void OnLog(string condition, string stackTrace, LogType type)
            {
                GMDefine.LogParam param = new GMDefine.LogParam();
                param.ID = logList.Count;
                param.type = type;
                param.log = condition;
                logList.Add(param);
                if (onListChanged != null)
                {
                    onListChanged();
                }
            }

            public void ClearLog()
            {
                logList.Clear();
                if (onListChanged != null)
                {
                    onListChanged();
                }
            }
        }

        public CommandMgr CMDMgr = new CommandMgr();
        public LogMgr logMgr = new LogMgr();

        public GMManager()
        {
            HallRequest.Listen(MSG_GM_RESULT, CMDMgr.OnResult);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UI_GM_ACTIVE, CMDMgr.OnGMActive);
            Application.logMessageReceived += logMgr.OnLog;
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_GM_RESULT, CMDMgr.OnResult);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UI_GM_ACTIVE, CMDMgr.OnGMActive);
            Application.logMessageReceived -= logMgr.OnLog;
        }
    }
}
