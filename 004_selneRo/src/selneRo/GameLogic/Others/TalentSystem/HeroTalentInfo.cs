using System.Collections.Generic;
using selneRo.DataManager.Talent;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>
    /// A hero's talents: the active ones and the talent stones. Rows open one after another:
    /// a row is open when the row before has an active talent; one talent a row is active.
    /// </summary>
    public class HeroTalentInfo
    {
        public int heroID;
        public List<int> ActivedTalentList = new List<int>();
        /// <summary>The active list before a reset was prepared.</summary>
        public List<int> ActivedTalentListBackup = new List<int>();
        public int TalentStoneTotalCount;
        private int m_stonesBackup;

        /// <summary>The server lists the hero among mine.</summary>
        public bool IsOwn
        {
            get { return cybeZo.TSingleton<UserItemOwnStateMgr>.GetInstance().GetItemOwnState(StoreItem.BelongingType.Hero, heroID); }
        }

        /// <summary>Some talent can be activated now.</summary>
        public bool couldActive
        {
            get
            {
                foreach (TalentData data in cybeZo.TSingleton<TalentDataManager>.GetInstance().GetDataListByHeroID(heroID))
                {
                    if (GetTalentState(data.TalentID) == HeroTalentState.Next && TalentStoneTotalCount >= data.DepleteCount)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Active: on. Inactive: another talent of its row is on. Next: its row is open and free.
        /// Lock: its row is not open yet (or the talent is unknown or closed).
        /// </summary>
        public HeroTalentState GetTalentState(int talentID)
        {
            if (ActivedTalentList.Contains(talentID))
                return HeroTalentState.Active;
            TalentDataManager table = cybeZo.TSingleton<TalentDataManager>.GetInstance();
            TalentData data = table.GetDataByTalentID(talentID);
            if (data == null || !data.IsOpen)
                return HeroTalentState.Lock;
            if (_ClusterActive(data.Cluster))
                return HeroTalentState.Inactive;
            List<TalentData> all = table.GetDataListByHeroID(data.HeroID);
            bool first = !all.Exists(d => d.Cluster < data.Cluster);
            if (first || _ClusterActive(_PrevCluster(all, data.Cluster)))
                return HeroTalentState.Next;
            return HeroTalentState.Lock;
        }

        /// <summary>Turns the talent on (the other of its row goes off).</summary>
        public void AddActivedTalentID(int talentID)
        {
            TalentData data = cybeZo.TSingleton<TalentDataManager>.GetInstance().GetDataByTalentID(talentID);
            if (data != null)
                ActivedTalentList.RemoveAll(id => id != talentID && _ClusterOf(id) == data.Cluster);
            if (!ActivedTalentList.Contains(talentID))
                ActivedTalentList.Add(talentID);
        }

        public void DepleteTalentStone(int count)
        {
            TalentStoneTotalCount -= count;
            if (TalentStoneTotalCount < 0)
                TalentStoneTotalCount = 0;
        }

        /// <summary>true: bring the backup back (as the talent screens roll back a reset); false: keep the active
        /// list in the backup. The stones go with the list.</summary>
        public void SyncActivedList(bool fromBackup)
        {
            if (fromBackup)
            {
                ActivedTalentList = new List<int>(ActivedTalentListBackup);
                TalentStoneTotalCount = m_stonesBackup;
            }
            else
            {
                ActivedTalentListBackup = new List<int>(ActivedTalentList);
                m_stonesBackup = TalentStoneTotalCount;
            }
        }

        private bool _ClusterActive(int cluster)
        {
            return ActivedTalentList.Exists(id => _ClusterOf(id) == cluster);
        }

        private static int _ClusterOf(int talentID)
        {
            TalentData data = cybeZo.TSingleton<TalentDataManager>.GetInstance().GetDataByTalentID(talentID);
            return data == null ? -1 : data.Cluster;
        }

        private static int _PrevCluster(List<TalentData> all, int cluster)
        {
            int prev = -1;
            foreach (TalentData d in all)
            {
                if (d.Cluster < cluster && d.Cluster > prev)
                    prev = d.Cluster;
            }
            return prev;
        }
    }
}
