using System;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// What the match waiting panels share: the wait the match server estimated (seconds), and
    /// WaitJoin, a join into a found match left pending until the hall's wait button is up.
    /// </summary>
    public class MatchWaitMgr : cybeZo.TSingleton<MatchWaitMgr>, IDisposable
    {
        public int EstimatedWaitTime = 0;
        public bool WaitJoin = false;

        public void Dispose()
        {
            EstimatedWaitTime = 0;
            WaitJoin = false;
        }
    }
}
