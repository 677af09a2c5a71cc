using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.DataManager.CombatReporter
{
    /// <summary>
    /// The praise players gave each other in the report (kept apart because PraiseType is the
    /// hall's).
    /// </summary>
    public partial class CombatReporterData
    {
        private Dictionary<int, PraiseType> m_Praise = new Dictionary<int, PraiseType>();

        public void SetPlayerPraise(int charId, PraiseType praise)
        {
            m_Praise[charId] = praise;
        }

        public PraiseType GetPlayerPraise(int charId)
        {
            PraiseType praise;
            m_Praise.TryGetValue(charId, out praise);
            return praise;
        }
    }
}
