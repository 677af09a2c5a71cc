using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using evvaRa.Charactor;
using selneRo.DataManager.Stroe.HeroLevelAttributeData;
using selneRo.GameLogic.Others;

namespace selneRo.GameLogic.Store.StoreHeroLevelMgr
{
    /// <summary>
    /// Hero levels bought in the store. The level-up screen picks a hero; the manager tells it
    /// the hero's level, the attributes at that level and at the top level (from the hero level
    /// table), the next level's cost and the hero stones owned. A level-up is only asked for: the
    /// level and the stones change when the server answers.
    /// </summary>
    public class StoreHeroLevelInfoManager : TSingleton<StoreHeroLevelInfoManager>, IDisposable
    {
        public const int MSG_HERO_LEVEL_UP = 9101;
        public const int MSG_HERO_LEVEL_NOTIFY = 9102;
        public const int MSG_GM_HERO_LEVEL_UP = 9103;

        /// <summary>
        /// The shown hero's attributes now and at the top level; listeners hear each value that
        /// changes.
        /// </summary>
        public class DisplayInfo
        {
            private Dictionary<CharactorDataDefine.EACTORDATA, int> m_values = new Dictionary<CharactorDataDefine.EACTORDATA, int>();
            private Dictionary<CharactorDataDefine.EACTORDATA, int> m_maxValues = new Dictionary<CharactorDataDefine.EACTORDATA, int>();
            private UnityAction<CharactorDataDefine.EACTORDATA, int> m_changed;
            private UnityAction<CharactorDataDefine.EACTORDATA, int> m_maxChanged;

            public int GetValue(CharactorDataDefine.EACTORDATA type)
            {
                int value;
                return m_values.TryGetValue(type, out value) ? value : 0;
            }

            public int GetMaxValue(CharactorDataDefine.EACTORDATA type)
            {
                int value;
                return m_maxValues.TryGetValue(type, out value) ? value : 0;
            }

            public void AddAttributeChangeListener(UnityAction<CharactorDataDefine.EACTORDATA, int> fun)
            {
                m_changed += fun;
            }

            public void AddMaxAttributeChangeListener(UnityAction<CharactorDataDefine.EACTORDATA, int> fun)
            {
                m_maxChanged += fun;
            }

            public void RemoveAttributeChangeListener(UnityAction<CharactorDataDefine.EACTORDATA, int> fun)
            {
                m_changed -= fun;
            }

            public void RemoveMaxAttributeChangeListener(UnityAction<CharactorDataDefine.EACTORDATA, int> fun)
            {
                m_maxChanged -= fun;
            }

            internal void Set(StoreHeroLevel level, StoreHeroLevel maxLevel, IList<CharactorDataDefine.EACTORDATA> types)
            {
                for (int i = 0; i < types.Count; i++)
                {
                    _Set(m_values, types[i], _Value(level, types[i]), m_changed);
                    _Set(m_maxValues, types[i], _Value(maxLevel, types[i]), m_maxChanged);
                }
            }

            private static int _Value(StoreHeroLevel level, CharactorDataDefine.EACTORDATA type)
            {
                StoreHeroAttributeData data = level != null ? level.GetAttributeByType(type) : null;
                return data != null ? data.AttributeValue : 0;
            }

            private static void _Set(Dictionary<CharactorDataDefine.EACTORDATA, int> values, CharactorDataDefine.EACTORDATA type, int value,
                UnityAction<CharactorDataDefine.EACTORDATA, int> changed)
            {
                int last;
                if (values.TryGetValue(type, out last) && last == value)
                    return;
                values[type] = value;
                if (changed != null)
                    changed(type, value);
            }
        }

        private static readonly CharactorDataDefine.EACTORDATA[] s_displayTypes =
        {
            CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
            CharactorDataDefine.EACTORDATA.HERO_CURR_AD,
            CharactorDataDefine.EACTORDATA.HERO_CURR_AP,
            CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR,
            CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK,
        };

        private TSimpleNotifier<int> m_heroID = new TSimpleNotifier<int>();
        private TSimpleNotifier<int> m_level = new TSimpleNotifier<int>();
        private Dictionary<int, int> m_heroLevels = new Dictionary<int, int>();
        private DisplayInfo m_displayInfo = new DisplayInfo();
        private int m_heroStoneCount;

        public StoreHeroLevelInfoManager()
        {
            HallRequest.Listen(MSG_HERO_LEVEL_UP, OnHeroLevel);
            HallRequest.Listen(MSG_HERO_LEVEL_NOTIFY, OnHeroLevel);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_HERO_LEVEL_UP, OnHeroLevel);
            HallRequest.Unlisten(MSG_HERO_LEVEL_NOTIFY, OnHeroLevel);
            m_heroLevels.Clear();
        }

        /// <summary>The attributes the level-up screen shows, in its order.</summary>
        public IList<CharactorDataDefine.EACTORDATA> DisplayTypes
        {
            get { return s_displayTypes; }
        }

        public DisplayInfo GetDisplayInfo
        {
            get { return m_displayInfo; }
        }

        /// <summary>The shown hero's top level in the hero level table.</summary>
        public int MaxLevel
        {
            get { return TSingleton<StoreHeroLevelDataManager>.GetInstance().GetMaxLevel(m_heroID.Value); }
        }

        public void AddHeroIDChangeListener(UnityAction<int, int> fun)
        {
            m_heroID.AddListener(fun);
        }

        public void AddLevelChangeListener(UnityAction<int, int> fun)
        {
            m_level.AddListener(fun);
        }

        public void RemoveHeroIDChangeListener(UnityAction<int, int> fun)
        {
            m_heroID.RemoveListener(fun);
        }

        public void RemoveLevelChangeListener(UnityAction<int, int> fun)
        {
            m_level.RemoveListener(fun);
        }

        /// <summary>Shows another hero: its level and attributes follow.</summary>
        public void ChangeSelectHeroID(int heroId)
        {
            m_heroID.Value = heroId;
            _Refresh();
        }

        public int GetHeroStoneCount()
        {
            return m_heroStoneCount;
        }

        /// <summary>
        /// What the shown hero's next level costs in that money; 0 at the top level or where the
        /// level cannot be paid in it.
        /// </summary>
        public int GetCost(StoreMoneyType type)
        {
            StoreHeroLevel next = TSingleton<StoreHeroLevelDataManager>.GetInstance().GetAttributeListByLevel(m_heroID.Value, _GetHeroLevel(m_heroID.Value) + 1);
            if (next == null)
                return 0;
            switch (type)
            {
                case StoreMoneyType.E_GOLD: return next.GoldCost;
                case StoreMoneyType.E_DIAMOND: return next.DiamondCost;
                case StoreMoneyType.STONE: return next.StoneCost;
                case StoreMoneyType.TICKET: return next.TicketCost;
            }
            return 0;
        }

        /// <summary>
        /// The hero's power at its level: the sum of the shown attributes.
        /// </summary>
        public int GetHeroBattlePower(int heroId)
        {
            StoreHeroLevel level = TSingleton<StoreHeroLevelDataManager>.GetInstance().GetAttributeListByLevel(heroId, _GetHeroLevel(heroId));
            if (level == null)
                return 0;
            int power = 0;
            for (int i = 0; i < s_displayTypes.Length; i++)
            {
                StoreHeroAttributeData data = level.GetAttributeByType(s_displayTypes[i]);
                if (data != null)
                    power += data.AttributeValue;
            }
            return power;
        }

        /// <summary>The hero's level as the server last told it (1 before that).</summary>
        private int _GetHeroLevel(int heroId)
        {
            int level;
            return m_heroLevels.TryGetValue(heroId, out level) ? level : 1;
        }

        /// <summary>Asks the server to level the hero up, paid in that money.</summary>
        public void RequestLevelUp(StoreMoneyType type, int heroId)
        {
            if (heroId <= 0 || _GetHeroLevel(heroId) >= TSingleton<StoreHeroLevelDataManager>.GetInstance().GetMaxLevel(heroId))
                return;
            JsonData body = HallRequest.NewBody();
            body["heroID"] = heroId;
            body["moneyType"] = (int)type;
            HallRequest.Send(MSG_HERO_LEVEL_UP, body);
        }

        /// <summary>The GM test panel asks the server to level both heroes up.</summary>
        public void GMNotifyHeroLevelUp(int heroId1, int heroId2)
        {
            JsonData body = HallRequest.NewBody();
            body["heroID1"] = heroId1;
            body["heroID2"] = heroId2;
            HallRequest.Send(MSG_GM_HERO_LEVEL_UP, body);
        }

        /// <summary>
        /// {heroID, level, heroStone, errorCode}: a hero's level (after a level-up, or told by the
        /// server) and the hero stones left; a refused level-up (errorCode not 0) changes nothing.
        /// </summary>
        public void OnHeroLevel(JsonData data)
        {
            if (HallRequest.GetInt(data, "errorCode") != 0)
                return;
            int heroId = HallRequest.GetInt(data, "heroID");
            m_heroLevels[heroId] = HallRequest.GetInt(data, "level", 1);
            m_heroStoneCount = HallRequest.GetInt(data, "heroStone", m_heroStoneCount);
            if (heroId == m_heroID.Value)
                _Refresh();
        }

        private void _Refresh()
        {
            int heroId = m_heroID.Value;
            StoreHeroLevelDataManager table = TSingleton<StoreHeroLevelDataManager>.GetInstance();
            m_level.Value = _GetHeroLevel(heroId);
            m_displayInfo.Set(table.GetAttributeListByLevel(heroId, m_level.Value), table.GetAttributeListByLevel(heroId, table.GetMaxLevel(heroId)), s_displayTypes);
        }
    }
}
