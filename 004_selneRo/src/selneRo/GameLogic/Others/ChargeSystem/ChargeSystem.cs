using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine;
using selneRo.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.GameLogic.Others.ChargeSystem
{
    /// <summary>
    /// Charging (top-ups and cards). A purchase only asks: nothing is given here. What was
    /// bought, and the total charged, come with the server's answer, which is passed on to
    /// OnNotifyChargeResult.
    /// </summary>
    public class ChargeSystem : TSingleton<ChargeSystem>, IDisposable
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

        /// <summary>Asks to buy an instant revive in battle; its price goes by the seconds my hero has left to wait.</summary>
        public void RequestBuyRelive()
        {
            JsonData body = HallRequest.NewBody();
            DynamicCharactor hero = DynamicCharactorMgr.GetInstance().FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID());
            body["time"] = hero != null ? hero.ReliveCD.Value : 0;
            HallRequest.Send(MSG_BUY_RELIVE, body);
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

        public DynamicChargeData GetProductData(int id)
        {
            ChargeItemData data;
            return TSingleton<ChargeDataManager>.GetInstance().GetData(id, out data) ? _ToDynamic(data) : null;
        }

        public List<DynamicChargeData> GetShowProductList_Diamond()
        {
            return _List(d => d.chargeType == ChargeType.Static);
        }

        public List<DynamicChargeData> GetShowProductList_MonthCard()
        {
            return _List(d => d.chargeType != ChargeType.Static && d.chargeType != ChargeType.CHARGE_TYPE_NULL && d.chargeType != ChargeType.CashCardBegin);
        }

        /// <summary>Rows take turns between two background colours.</summary>
        public void UpdateBgColor(List<DynamicChargeData> list)
        {
            if (list == null)
                return;
            for (int i = 0; i < list.Count; i++)
                list[i].BgColor = i % 2 == 0 ? s_bgColorA : s_bgColorB;
        }

        private List<DynamicChargeData> _List(Predicate<ChargeItemData> filter)
        {
            List<DynamicChargeData> list = new List<DynamicChargeData>();
            foreach (ChargeItemData data in TSingleton<ChargeDataManager>.GetInstance().GetDataListByFunc(filter))
                list.Add(_ToDynamic(data));
            return list;
        }

        private DynamicChargeData _ToDynamic(ChargeItemData data)
        {
            DynamicChargeData dyn = new DynamicChargeData();
            dyn.StaticData = data;
            int limit, bought;
            m_limitTimes.TryGetValue(data.ID, out limit);
            m_boughtTimes.TryGetValue(data.ID, out bought);
            dyn.IsLimitedItem = limit > 0;
            dyn.CurCanBuyTime = Math.Max(0, limit - bought);
            dyn.RealAddCredit = data.Credit - data.NormalCredit;
            return dyn;
        }
    }
}
