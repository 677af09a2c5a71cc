using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.OB;

namespace selneRo.GameLogic.OB
{
    /// <summary>
    /// A tournament match: its mode, each side's score and the recorded games of it.
    /// </summary>
    public class OBTourmentInfo
    {
        public enum Team
        {
            TEAM_BLUE_INDEX = 0,
            TEAM_RED_INDEX = 1,
        }

        public string m_mode;
        public int[] m_Score = new int[2];
        public List<CRecordInfo> m_Records = new List<CRecordInfo>();
    }
}
