using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// One team's running battle figures: kills by role type, towers left, soldiers its heroes
    /// killed, total gold, its camp and where its base stands.
    /// </summary>
    public class TeamStatics
    {
        public CampType TeamCamp = CampType.Sentinel;
        public Vector3 m_campLoc = Vector3.zero;
        public Dictionary<CharactorDataDefine.EACTORROLETYPE, TSimpleNotifier<int>> m_KillRoles = new Dictionary<CharactorDataDefine.EACTORROLETYPE, TSimpleNotifier<int>>();
        public TSimpleNotifier<int> m_RemainTowers = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<int> m_TeamHeroKillSoidler = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<int> m_TotalGold = new TSimpleNotifier<int>(0);

        public TeamStatics()
        {
            foreach (CharactorDataDefine.EACTORROLETYPE type in System.Enum.GetValues(typeof(CharactorDataDefine.EACTORROLETYPE)))
            {
                if (!m_KillRoles.ContainsKey(type))
                    m_KillRoles.Add(type, new TSimpleNotifier<int>(0));
            }
        }

        /// <summary>
        /// Counts one kill of a unit of the given role type.
        /// </summary>
        public void AddKill(CharactorDataDefine.EACTORROLETYPE type)
        {
            m_KillRoles[type].Value = m_KillRoles[type].Value + 1;
            if (type == CharactorDataDefine.EACTORROLETYPE.EROLE_SOLIDER)
                m_TeamHeroKillSoidler.Value = m_TeamHeroKillSoidler.Value + 1;
        }
    }
}
