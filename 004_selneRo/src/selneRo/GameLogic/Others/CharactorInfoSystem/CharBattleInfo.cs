/*
 * Keeps my overall battle statistics and my used-hero list for the profile pages. The five
 * statistics live in one dictionary keyed by CharBattleInfoType. Each property goes through _Get
 * and _Set, and _Set calls every callback added with AddInfoChangedCallback only when the stored
 * value really changes. The hero list has its own callback, which fires on every SetUseHeroList.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>My battle statistics and most used heroes; setting a value tells its listeners.</summary>
    public class CharBattleInfo
    {
        /// <summary>
        /// A missing key reads as 0, so a statistic never written shows 0.
        /// </summary>
        private Dictionary<CharBattleInfoType, int> m_values = new Dictionary<CharBattleInfoType, int>();
        private UnityAction<CharBattleInfoType, int> m_infoChanged;

        /// <summary>
        /// These are plain fields, so unlike the properties below, writing them tells no listener.
        /// </summary>
        public int ladderTotalNum;
        public int ladderWinNum;

        public int TotalTimes { get { return _Get(CharBattleInfoType.TotalTimes); } set { _Set(CharBattleInfoType.TotalTimes, value); } }
        public int WinTimes { get { return _Get(CharBattleInfoType.WinTimes); } set { _Set(CharBattleInfoType.WinTimes, value); } }
        public int KillHeroNum { get { return _Get(CharBattleInfoType.KillHeroNum); } set { _Set(CharBattleInfoType.KillHeroNum, value); } }
        public int KillSoldierNum { get { return _Get(CharBattleInfoType.KillSoldierNum); } set { _Set(CharBattleInfoType.KillSoldierNum, value); } }
        public int GameTime { get { return _Get(CharBattleInfoType.GameTime); } set { _Set(CharBattleInfoType.GameTime, value); } }

        public void AddInfoChangedCallback(UnityAction<CharBattleInfoType, int> callback) { m_infoChanged += callback; }


        private int _Get(CharBattleInfoType type)
        {
            int value;
            return m_values.TryGetValue(type, out value) ? value : 0;
        }

        private void _Set(CharBattleInfoType type, int value)
        {
            // Skipping an equal value keeps listeners quiet when the server resends the same
            // number. A first write of 0 still fires, because the key was absent.
            if (m_values.ContainsKey(type) && m_values[type] == value)
                return;
            m_values[type] = value;
            if (m_infoChanged != null)
                m_infoChanged(type, value);
        }

        private UnityAction<IList<UsedHeroData>> m_useHeroListChanged;
        public List<UsedHeroData> UseHeroList = new List<UsedHeroData>();
        public void AddUseHeroListChangedCallback(UnityAction<IList<UsedHeroData>> callback) { m_useHeroListChanged += callback; }
        public void SetUseHeroList(List<UsedHeroData> list)
        {
            // The list is taken as given, and the callbacks fire even when its contents did not
            // change.
            UseHeroList = list;
            if (m_useHeroListChanged != null)
                m_useHeroListChanged(UseHeroList);
        }
    }
}
