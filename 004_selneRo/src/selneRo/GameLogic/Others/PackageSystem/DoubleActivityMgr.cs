using System;
using LitJson;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>Double-award activities: the configured ones and the one valid now (the list
    /// itself is kept in DoubleActivityMgr.Params.cs).</summary>
    public partial class DoubleActivityMgr
    {
        public const int MSG_DOUBLE_CONFIG = 5701;

        public event Action onReceiveConfig;

        public DoubleActivityMgr()
        {
            HallRequest.Listen(MSG_DOUBLE_CONFIG, OnConfig);
        }

        public void Clear()
        {
            HallRequest.Unlisten(MSG_DOUBLE_CONFIG, OnConfig);
            _ClearActivities();
        }

        public void RequestConfig()
        {
            HallRequest.Send(MSG_DOUBLE_CONFIG, HallRequest.NewBody());
        }

        public void OnConfig(JsonData data)
        {
            _ReadActivities(data);
            if (onReceiveConfig != null)
                onReceiveConfig();
        }

        partial void _ClearActivities();
        partial void _ReadActivities(JsonData data);
    }
}
