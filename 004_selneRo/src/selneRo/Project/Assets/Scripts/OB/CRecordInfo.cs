namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// A recorded game: its id, mode, cost, the teams and how far its download has come. Listeners
    /// hear every change of the download.
    /// </summary>
    public class CRecordInfo
    {
        public enum Index
        {
            Index_Team1 = 0,
            Index_Team2 = 1,
        }

        public delegate void OnRecordInfoChanged();

        public long m_iID;
        public int m_idx;
        public int m_cCombatMode;
        public int m_cRecommendFlag;
        public int m_iAvgScore;
        public int m_iCost;
        public int m_iElapseTime;
        public int m_iFans;
        public long m_iMVPID;
        public string m_strTourmentStep = string.Empty;
        public string m_strFile = string.Empty;
        public OBTeamInfo[] m_ObTeamInfo = new OBTeamInfo[] { new OBTeamInfo(), new OBTeamInfo() };
        public OnRecordInfoChanged m_onRecordInfChanged = null;

        private int m_Progress = 0;

        /// <summary>
        /// Download progress in percent; 100 means the record is on this device.
        /// </summary>
        public int m_iDownLoadProgress
        {
            get { return m_Progress; }
            set
            {
                m_Progress = value;
                if (m_onRecordInfChanged != null)
                    m_onRecordInfChanged();
            }
        }

        /// <summary>
        /// Whether its battle is over (a record still being made is not); the lists tell it.
        /// </summary>
        public bool m_bFinish = false;

        public bool IsFinish()
        {
            return m_bFinish;
        }
    }
}
