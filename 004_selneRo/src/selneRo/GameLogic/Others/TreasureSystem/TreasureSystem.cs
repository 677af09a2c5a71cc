using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others.TreasureSystem
{
    /// <summary>
    /// Treasure digging (a raffle paid with coin or diamonds, free now and then): the requests,
    /// and the free-time and result answers handed to the treasure panels. What a dig gives comes
    /// only from the server.
    /// </summary>
    public class TreasureSystem : TSingleton<TreasureSystem>, IDisposable
    {
        public const int MSG_RAFFLE = 7901;
        public const int MSG_FREE_TIME = 7902;

        public TreasureSystem()
        {
            HallRequest.Listen(MSG_RAFFLE, OnRaffle);
            HallRequest.Listen(MSG_FREE_TIME, OnFreeTime);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_RAFFLE, OnRaffle);
            HallRequest.Unlisten(MSG_FREE_TIME, OnFreeTime);
        }

        public void RequestTreasurteFreeTime()
        {
            HallRequest.Send(MSG_FREE_TIME, HallRequest.NewBody());
        }

        /// <summary>What the dig gave; a refused dig's error text is shown.</summary>
        public void OnRaffle(JsonData data)
        {
            int result = HallRequest.GetInt(data, "result");
            if (result != 0)
            {
                UILogicManager.GetInstance().ShowErrorMessage(result);
                return;
            }
            List<TreasureResultItemData> items = new List<TreasureResultItemData>();
            foreach (JsonData one in HallRequest.GetList(data, "items"))
            {
                TreasureResultItemData item = new TreasureResultItemData();
                item.ItemID = HallRequest.GetInt(one, "itemID");
                item.ItemCount = HallRequest.GetInt(one, "count");
                item.Quality = HallRequest.GetInt(one, "quality");
                item.Duration = HallRequest.GetInt(one, "duration");
                item.IsHeroExchange = HallRequest.GetBool(one, "heroExchange");
                items.Add(item);
            }
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.TreasureRaffleResult, items);
        }

        /// <summary>Seconds until each free dig (0 or less: free now).</summary>
        public void OnFreeTime(JsonData data)
        {
            _RaiseFreeTime(HallRequest.GetInt(data, "coinTime"), HallRequest.GetInt(data, "diamondTime"));
        }

        public void RequestTreasureRaffle(CostType costType, RaffleType raffleType)
        {
            JsonData body = HallRequest.NewBody();
            body["costType"] = (int)costType;
            body["raffleType"] = (int)raffleType;
            HallRequest.Send(MSG_RAFFLE, body);
        }

        private void _RaiseFreeTime(int coinTime, int diamondTime)
        {
            FreeTime time = new FreeTime();
            time.CoinTime = coinTime;
            time.DiamondTime = diamondTime;
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.TreasureFreeTime, time);
        }
    }
}
