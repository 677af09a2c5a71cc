/*
 * Logs frame-tagged memory lines, each giving the change in Mono and PSS use since the previous
 * line. It also holds shared collections. DevProfiler keeps its last readings in static fields
 * that every Dump call reads and then overwrites. GlobalPool hands out one static int list that
 * all callers reuse.
 */
using System;
using System.Collections.Generic;

namespace cybeZo
{
    public static class DevProfiler
    {

        public static Delegate_PssMem G_Delegate_PssMem = null;

        #region DevProfier

        /// <summary>
        /// This is set while G_Delegate_PssMem is still null, so it starts at 0. The first Dump
        /// after a delegate is assigned therefore reports the whole PSS as its delta.
        /// </summary>
        private static int m_LastPss = GetPssMem();
        private static int m_LastMono = (int)UnityEngine.Profiler.GetMonoUsedSize();

        /// <summary>
        /// Returns only the microsecond part of the current UTC second, from 0 to 999999. Ticks
        /// since 1970 are divided by 10 and the whole seconds are removed, so 12,345,678 µs gives
        /// 345,678.
        /// </summary>
        public static long GetMicrosecond()
        {
            DateTime tBase = new DateTime(1970, 1, 1);
            DateTime tNow = System.DateTime.UtcNow;
            long llTime = tNow.Ticks - tBase.Ticks;
            llTime /= 10;
            int iSec = (int)(llTime / 1000000L);
            long iMicroSec = llTime - (iSec * 1000000L);
            return iMicroSec;

        }

        /// <summary>
        /// The name is ignored; begin and end samples differ only in the B or E prefix of the
        /// logged line.
        /// </summary>
        public static void BeginSample(string name)
        {
            Dump("B");
        }

        public static void BeginSample(string name, UnityEngine.Object targetObject)
        {
            Dump("B");
        }

        public static void EndSample()
        {
            Dump("E");
        }

        public static void Dump(string prefix)
        {
            int mono = (int)UnityEngine.Profiler.GetMonoUsedSize();
            int offmono = mono - m_LastMono;
            m_LastMono = mono;

            int pss = GetPssMem();
            int offpss = pss - m_LastPss;
            m_LastPss = pss;
            UnityEngine.Debug.LogWarning(string.Format("{0}:{1} MEM:({2}){3}/{4};{5}={6}+{7};PSS={8}/{9}k", UnityEngine.Time.frameCount, prefix, offmono, mono, UnityEngine.Profiler.GetMonoHeapSize(), UnityEngine.Profiler.GetTotalReservedMemory(), UnityEngine.Profiler.GetTotalAllocatedMemory(), UnityEngine.Profiler.GetTotalUnusedReservedMemory(), offpss, pss));
        }

        public static int GetPssMem()
        {
            return G_Delegate_PssMem == null ? 0 : (int)G_Delegate_PssMem();
        }

        #endregion
    }

    public static class GlobalPool
    {
        public static List<int> listInt = new List<int>();
        /// <summary>
        /// Clears and returns the same shared list, so a later call empties any list an earlier
        /// caller still holds.
        /// </summary>
        public static List<int> getListInt_Clear()
        {
            listInt.Clear();
            return listInt;
        }

        public static List<object> listPoolType = new List<object>();
        public static void SaveAllPoolType(string sss)
        {
        }

        public static void AddPoolType(object pp)
        {
            listPoolType.Add(pp);
        }


        public static void ResetPoolType()
        {
            string sss = "";
            for (int i=0;i<listPoolType.Count;i++)
            {
                Type tt=listPoolType[i].GetType();
            }
        }
    }
}
