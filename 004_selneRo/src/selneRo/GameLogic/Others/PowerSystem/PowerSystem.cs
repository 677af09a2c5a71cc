using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.PowerSystem
{
    /// <summary>
    /// Stamina (power): its limits and buy prices from the server, the stamina a battle used, and
    /// the buy and battle award requests.
    /// </summary>
    public class PowerSystem : TSingleton<PowerSystem>, IDisposable
    {
        public const int MSG_USER_POWER = 7401;
        public const int MSG_BUY_POWER = 7402;
        public const int MSG_BATTLE_AWARD = 7403;

        /// <summary>My stamina now.</summary>
        public TSimpleNotifier<int> userPower = new TSimpleNotifier<int>();

        private int[] m_maxLimits = new int[2];
        private List<int> m_buyPrices = new List<int>();

        public PowerSystem()
        {
            HallRequest.Listen(MSG_USER_POWER, OnUserPower);
            HallRequest.Listen(MSG_BUY_POWER, OnBuyPower);
            HallRequest.Listen(MSG_BATTLE_AWARD, OnBattleAward);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_USER_POWER, OnUserPower);
            HallRequest.Unlisten(MSG_BUY_POWER, OnBuyPower);
            HallRequest.Unlisten(MSG_BATTLE_AWARD, OnBattleAward);
        }

        /// <summary>Stamina limit (0 normal, 1 god mode).</summary>
        public int GeMaxPowerLimit(int type)
        {
            return type >= 0 && type < m_maxLimits.Length ? m_maxLimits[type] : 0;
        }

        /// <summary>Price of the buyTime-th purchase; past the list the last price holds.</summary>
        public int BuyPowerCost(BuyPowerCostType type, int buyTime)
        {
            if (m_buyPrices.Count == 0)
                return 0;
            return m_buyPrices[Math.Max(0, Math.Min(buyTime, m_buyPrices.Count - 1))];
        }

        /// <summary>Takes the stamina a finished battle used (the server does the same).</summary>
        public void BattleConsumePower(int cost)
        {
            userPower.Value = Math.Max(0, userPower.Value - cost);
        }

        public void RequestUserPower()
        {
            HallRequest.Send(MSG_USER_POWER, HallRequest.NewBody());
        }

        public void RequestBuyUserPower(BuyPowerCostType type, int num)
        {
            JsonData body = HallRequest.NewBody();
            body["type"] = (int)type;
            body["num"] = num;
            HallRequest.Send(MSG_BUY_POWER, body);
        }

        public void RequestGetBattleAward()
        {
            HallRequest.Send(MSG_BATTLE_AWARD, HallRequest.NewBody());
        }

        /// <summary>The server's answer to the battle award request: the end panels hear its result (0 given).</summary>
        public void OnBattleAward(JsonData data)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_GET_BATTLE_AWARD_RESULT, HallRequest.GetInt(data, "result"));
        }

        /// <summary>The server's answer to a stamina buy: the buy panel hears its result (0 bought); a refused buy's error text is shown.</summary>
        public void OnBuyPower(JsonData data)
        {
            int result = HallRequest.GetInt(data, "result");
            OnUserPower(data);
            if (result != 0)
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_BUY_POER, result);
        }

        public void OnUserPower(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            userPower.Value = HallRequest.GetInt(data, "power", userPower.Value);
            UserData user = TSingleton<UserData>.GetInstance();
            user.BuyPowerTime = HallRequest.GetInt(data, "buyTimes", user.BuyPowerTime);
            m_maxLimits[0] = HallRequest.GetInt(data, "maxPower", m_maxLimits[0]);
            m_maxLimits[1] = HallRequest.GetInt(data, "maxGodPower", m_maxLimits[1]);
            List<JsonData> prices = HallRequest.GetList(data, "buyPrices");
            if (prices.Count > 0)
                m_buyPrices = prices.ConvertAll(p => (int)p);
        }
    }
}
