using System;
using LitJson;
using System.Collections.Generic;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>Double-award activities: the configured ones and the one valid now.</summary>
    public class DoubleActivityMgr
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

        private List<DoubleActivityParam> m_activities = new List<DoubleActivityParam>();

        /// <summary>The activity running now by server time, or null.</summary>
        public DoubleActivityParam GetValidActivity()
        {
            DateTime now = ServerTime.CurServerTime;
            return m_activities.Find(a => a.beginTime <= now && now <= a.endTime);
        }

        private void _ClearActivities()
        {
            m_activities.Clear();
        }

        private void _ReadActivities(JsonData data)
        {
            m_activities.Clear();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
            {
                DoubleActivityParam param = new DoubleActivityParam();
                param.type = (selneRo.GameLogic.Others.Config.ConfigDefine.ConfigType)HallRequest.GetInt(one, "type");
                param.descID = HallRequest.GetInt(one, "descID");
                param.beginTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(one, "beginTime"));
                param.endTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(one, "endTime"));
                m_activities.Add(param);
            }
        }
    }
}
