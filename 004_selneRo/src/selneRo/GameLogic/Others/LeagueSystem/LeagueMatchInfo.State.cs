using System;
using System.Collections.Generic;

namespace selneRo.GameLogic.Others.LeagueSystem
{
    public partial class LeagueMatchInfo
    {
        public MatchState matchState
        {
            get { return (MatchState)matchStateValue; }
            set { matchStateValue = (int)value; }
        }
    }
}
