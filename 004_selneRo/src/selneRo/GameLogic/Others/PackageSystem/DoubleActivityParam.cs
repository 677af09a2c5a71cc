using System;
using selneRo.GameLogic.Others.Config.ConfigDefine;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// A double-award activity as the server configures it: its kind, the text id that
    /// describes it and the time it runs.
    /// </summary>
    public class DoubleActivityParam
    {
        public ConfigType type;
        public int descID;
        public DateTime beginTime;
        public DateTime endTime;
    }
}
