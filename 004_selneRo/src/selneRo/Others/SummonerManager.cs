using System.Collections.Generic;

namespace selneRo.Others
{
    /// <summary>
    /// The players of the LAN or nearby room this device is in: me, the members and whether this
    /// device hosts the room. The LAN layer (ZapyaAndroid) keeps them as its messages arrive.
    /// </summary>
    public class SummonerManager
    {
        public bool bHost;

        protected Summoner m_mySummoner;
        protected List<Summoner> m_members = new List<Summoner>();

        public virtual Summoner getMySummoner()
        {
            return m_mySummoner;
        }

        public virtual List<Summoner> getMembers()
        {
            return m_members;
        }
    }
}
