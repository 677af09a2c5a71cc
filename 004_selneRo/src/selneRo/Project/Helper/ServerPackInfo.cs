using System;
using System.Collections.Generic;
using cybeZo;

namespace selneRo.Project.Helper
{
    /// <summary>
    /// Bytes received from the server, summed per tenth of a second since 1970 UTC, for the
    /// network graph; the last 30 seconds are kept.
    /// </summary>
    public class ServerPackInfo : TSingleton<ServerPackInfo>, IDisposable
    {
        private const long KeepTenths = 300;

        private Dictionary<long, long> m_packSizes = new Dictionary<long, long>();

        private static long _NowTenth()
        {
            return (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks / 10000 / 100;
        }

        /// <summary>
        /// Counts a received message of the given size in the current tenth.
        /// </summary>
        public void AddPackMsg(int size)
        {
            long now = _NowTenth();
            long old;
            m_packSizes.TryGetValue(now, out old);
            m_packSizes[now] = old + size;
            List<long> stale = new List<long>();
            foreach (long t in m_packSizes.Keys)
            {
                if (t < now - KeepTenths)
                {
                    stale.Add(t);
                }
            }
            foreach (long t in stale)
            {
                m_packSizes.Remove(t);
            }
        }

        /// <summary>
        /// Bytes received in the given tenth of a second.
        /// </summary>
        public long getPackMsgSize(long tenth)
        {
            long size;
            return m_packSizes.TryGetValue(tenth, out size) ? size : 0;
        }

        /// <summary>
        /// Bytes received in the last full second.
        /// </summary>
        public long getLastPackRate()
        {
            long now = _NowTenth();
            long sum = 0;
            for (long t = now - 10; t < now; t++)
            {
                sum += getPackMsgSize(t);
            }
            return sum;
        }

        public void Dispose()
        {
            m_packSizes.Clear();
        }
    }
}
