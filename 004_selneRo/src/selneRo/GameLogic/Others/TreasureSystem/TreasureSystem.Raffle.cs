using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others.TreasureSystem
{
    /// <summary>A treasure draw, paid by the cost type the player picks, and the free-dig times.</summary>
    public partial class TreasureSystem
    {
        public void RequestTreasureRaffle(CostType costType, RaffleType raffleType)
        {
            JsonData body = HallRequest.NewBody();
            body["costType"] = (int)costType;
            body["raffleType"] = (int)raffleType;
            HallRequest.Send(MSG_RAFFLE, body);
        }

        partial void _RaiseFreeTime(int coinTime, int diamondTime)
        {
            FreeTime time = new FreeTime();
            time.CoinTime = coinTime;
            time.DiamondTime = diamondTime;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.TreasureFreeTime, time);
        }
    }
}
