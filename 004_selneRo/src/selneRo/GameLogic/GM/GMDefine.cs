using UnityEngine;

namespace selneRo.GameLogic.GM
{
    /// <summary>
    /// What the GM panel shows: the commands typed with their results, the log lines caught, and
    /// what a command may ask of the panel itself.
    /// </summary>
    public class GMDefine
    {
        public enum UIOperation
        {
            HIDE,
        }

        public class CommandParam
        {
            public string cmd = string.Empty;
            public string result = string.Empty;
        }

        public class LogParam
        {
            public int ID;
            public LogType type;
            public string log = string.Empty;
        }
    }
}
