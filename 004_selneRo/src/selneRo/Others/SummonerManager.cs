using System.Collections.Generic;

namespace selneRo.Others
{
    /// <summary>
    /// The players of the nearby room this device is in: this device's own summoner, the room's
    /// members in join order, and whether this device hosts the room. The nearby-room connection
    /// (ZapyaAndroid) keeps its room through it.
    /// </summary>
    public class SummonerManager
    {
        public bool bHost;

        protected Summoner m_mySummoner;
        protected List<Summoner> m_members = new List<Summoner>();

        public Summoner getMySummoner()
        {
            return m_mySummoner;
        }

        public List<Summoner> getMembers()
        {
            return m_members;
        }
    }
}
