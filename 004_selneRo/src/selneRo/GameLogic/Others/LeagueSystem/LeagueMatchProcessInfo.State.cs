using System;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    public partial class LeagueMatchProcessInfo
    {
        public MatchProcessType type
        {
            get { return (MatchProcessType)typeValue; }
            set { typeValue = (int)value; }
        }
    }
}
