using System.Collections.Generic;
using cybeZo;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// Keeps PackageSystem.hasGotWarn (the package button's red point) true while any operator
    /// activity page has an award to claim.
    /// </summary>
    public class PackageWarnMgr
    {
        private PackageSystem m_owner;
        private List<TSimpleNotifier<bool>> m_watched = new List<TSimpleNotifier<bool>>();

        public PackageWarnMgr(PackageSystem owner)
        {
            m_owner = owner;
        }

        public void AddOperatorActivityListener()
        {
            foreach (TSimpleNotifier<bool> notifier in m_owner.operatorActivityMgr.GetAllAwardNotifiers())
            {
                notifier.AddListener(OnAwardStateChanged);
                m_watched.Add(notifier);
            }
            _Refresh();
        }

        public void RemoveOperatorActivityListener()
        {
            foreach (TSimpleNotifier<bool> notifier in m_watched)
                notifier.RemoveListener(OnAwardStateChanged);
            m_watched.Clear();
        }

        private void OnAwardStateChanged(bool cur, bool last)
        {
            _Refresh();
        }

        private void _Refresh()
        {
            m_owner.hasGotWarn.Value = m_watched.Exists(n => n.Value);
        }
    }
}
