using System;
using System.Collections.Generic;
using LitJson;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.PackageSystem
{
    public partial class DoubleActivityMgr
    {
        private List<DoubleActivityParam> m_activities = new List<DoubleActivityParam>();

        /// <summary>The activity running now by server time, or null.</summary>
        public DoubleActivityParam GetValidActivity()
        {
            DateTime now = ServerTime.CurServerTime;
            return m_activities.Find(a => a.beginTime <= now && now <= a.endTime);
        }

        partial void _ClearActivities()
        {
            m_activities.Clear();
        }

        partial void _ReadActivities(JsonData data)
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
