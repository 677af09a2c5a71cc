using System;
using selneRo.GameLogic.Others.Config.ConfigDefine;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// A double-reward activity: its kind, its text and when it runs.
    /// </summary>
    public class DoubleActivityParam
    {
        public ConfigType type;
        public int descID;
        public DateTime beginTime;
        public DateTime endTime;
    }
}
