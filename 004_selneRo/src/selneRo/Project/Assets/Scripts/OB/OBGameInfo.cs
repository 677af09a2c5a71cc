namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// A live game that can be watched: its id, server, time played and both teams.
    /// </summary>
    public class OBGameInfo
    {
        public enum eOBGameType
        {
            HightLevel = 0,
            Exhibition = 1,
            SpecialFlash = 2,
            LanBind = 3,
            Search = 4,
            OB_Local = 5,
            OBGameType_Researih_Sniper = 6,
        }

        public long GameID;
        public int ServerID;
        public int ElapseTime;
        public OBTeamInfo[] m_ObTeamInfo = new OBTeamInfo[] { new OBTeamInfo(), new OBTeamInfo() };
    }
}
