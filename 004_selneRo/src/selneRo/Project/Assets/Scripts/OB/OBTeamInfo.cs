using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// A team of a watched or recorded game with its players.
    /// </summary>
    public class OBTeamInfo
    {
        public int TEAMID;
        public string TeamName = string.Empty;
        public int TeamServerID;
        public int HeadIcon;
        public int Score;
        public List<OBPlayerInfo> mLstPlayerInfos = new List<OBPlayerInfo>();
    }
}
