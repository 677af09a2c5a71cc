using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// One team of a battle: its id and its players in seat order.
    /// </summary>
    public class CombatTeamInfo
    {
        public int teamid = 0;
        public List<CombatCharInfo> teamCharList = new List<CombatCharInfo>();

        /// <summary>
        /// Adds a player, or replaces the entry a player already has.
        /// </summary>
        public void setCharInfo(CombatCharInfo charInfo)
        {
            for (int i = 0; i < teamCharList.Count; ++i)
            {
                if (teamCharList[i].charId == charInfo.charId)
                {
                    teamCharList[i] = charInfo;
                    return;
                }
            }
            teamCharList.Add(charInfo);
        }
    }
}
