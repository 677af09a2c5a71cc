using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others.PackageSystem;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// Watches the operator activities by the server clock: when a page begins (leaves its preheat)
    /// or ends, the activity states are asked for again so the activity panels show the change.
    /// </summary>
    public class PromoteActivityMgr : TSingleton<PromoteActivityMgr>, IDisposable
    {
        private HashSet<int> m_validPages = null;
        private long m_lastScanSecond = -1;

        /// <summary>
        /// Called each fixed frame by the hall scene; scans at most once per server second.
        /// </summary>
        public void ScanPromote()
        {
            long second = ServerTime.CurServerTime.Ticks / TimeSpan.TicksPerSecond;
            if (second == m_lastScanSecond)
            {
                return;
            }
            m_lastScanSecond = second;

            PackageSystem.PackageSystem activityMgr = TSingleton<PackageSystem.PackageSystem>.GetInstance().operatorActivityMgr;
            if (activityMgr == null || activityMgr.activityDic.Count == 0)
            {
                // No list yet (or a new login cleared it): the next list is taken as it comes.
                m_validPages = null;
                return;
            }
            Dictionary<int, OperatorActivityInfo> valid = activityMgr.GetValidActivityDic();
            if (m_validPages == null)
            {
                m_validPages = new HashSet<int>(valid.Keys);
                return;
            }
            if (valid.Count == m_validPages.Count && m_validPages.IsSupersetOf(valid.Keys))
            {
                return;
            }
            m_validPages = new HashSet<int>(valid.Keys);
            activityMgr.RequestUpdateActivityState();
        }

        public void Dispose()
        {
            m_validPages = null;
            m_lastScanSecond = -1;
        }
    }
}
