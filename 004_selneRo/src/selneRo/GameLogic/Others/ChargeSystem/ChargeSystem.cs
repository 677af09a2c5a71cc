using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine;
using selneRo.DataManager;

namespace selneRo.GameLogic.Others.ChargeSystem
{
    /// <summary>
    /// Charging (top-ups and cards). A purchase only asks: nothing is given here. What was
    /// bought, and the total charged, come with the server's answer, which is passed on to
    /// OnNotifyChargeResult.
    /// </summary>
    public partial class ChargeSystem : TSingleton<ChargeSystem>, IDisposable
    {
        public const int MSG_CHARGE = 7301;
        public const int MSG_CHARGE_BY_MONEY = 7302;
        public const int MSG_BUY_RELIVE = 7303;
        public const int MSG_CHARGE_RESULT = 7304;
        public const int MSG_CHARGE_INFO = 7305;

        /// <summary>The error code that sends the player to the charge panel (not enough diamonds).</summary>
        public int QuickJumpChargeErrorID = 1045;
        public TSimpleNotifier<int> TotalChargeMoney = new TSimpleNotifier<int>();
        /// <summary>Told the result code of a purchase (0 bought).</summary>
        public event Action<int> OnNotifyChargeResult;

        private static readonly Color s_bgColorA = new Color(1f, 1f, 1f, 1f);
        private static readonly Color s_bgColorB = new Color(0.85f, 0.85f, 0.85f, 1f);
        private Dictionary<int, int> m_boughtTimes = new Dictionary<int, int>();
        private Dictionary<int, int> m_limitTimes = new Dictionary<int, int>();

        public ChargeSystem()
        {
            HallRequest.Listen(MSG_CHARGE_RESULT, OnChargeResult);
            HallRequest.Listen(MSG_CHARGE_INFO, OnChargeInfo);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_CHARGE_RESULT, OnChargeResult);
            HallRequest.Unlisten(MSG_CHARGE_INFO, OnChargeInfo);
            m_boughtTimes.Clear();
            m_limitTimes.Clear();
        }

        /// <summary>Asks to buy a real-money item (the channel's payment and the server decide).</summary>
        public void RequestCharge(int id)
        {
            JsonData body = HallRequest.NewBody();
            body["id"] = id;
            HallRequest.Send(MSG_CHARGE, body);
        }

        /// <summary>Asks to buy a card with diamonds or gold.</summary>
        public void RequestChargeByMoney(int id, ChargePriceType priceType)
        {
            JsonData body = HallRequest.NewBody();
            body["id"] = id;
            body["priceType"] = (int)priceType;
            HallRequest.Send(MSG_CHARGE_BY_MONEY, body);
        }

        /// <summary>Asks to buy an instant revive in battle.</summary>
        public void RequestBuyRelive()
        {
            HallRequest.Send(MSG_BUY_RELIVE, HallRequest.NewBody());
        }

        /// <summary>The server's answer to a purchase.</summary>
        public void OnChargeResult(JsonData data)
        {
            int result = HallRequest.GetInt(data, "result");
            if (result == 0)
            {
                int id = HallRequest.GetInt(data, "id");
                int times;
                m_boughtTimes.TryGetValue(id, out times);
                m_boughtTimes[id] = times + 1;
                TotalChargeMoney.Value = HallRequest.GetInt(data, "totalCharge", TotalChargeMoney.Value);
            }
            if (OnNotifyChargeResult != null)
                OnNotifyChargeResult(result);
        }

        /// <summary>What I charged so far and the buy limits.</summary>
        public void OnChargeInfo(JsonData data)
        {
            TotalChargeMoney.Value = HallRequest.GetInt(data, "totalCharge", TotalChargeMoney.Value);
            foreach (JsonData one in HallRequest.GetList(data, "items"))
            {
                int id = HallRequest.GetInt(one, "id");
                m_boughtTimes[id] = HallRequest.GetInt(one, "bought");
                m_limitTimes[id] = HallRequest.GetInt(one, "limit");
            }
        }
    }
}
