using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.DataManager;

namespace selneRo.GameLogic.Others.ChargeSystem
{
    /// <summary>The products the charge panels list, with what is left to buy of each.</summary>
    public partial class ChargeSystem
    {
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
            dyn.RealAddCredit = data.Credit;
            return dyn;
        }
    }
}
