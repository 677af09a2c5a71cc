using UnityEngine;
using selneRo.DataManager;

namespace selneRo
{
    /// <summary>
    /// A charge item as the charge list shows it: its table row, what the player may still buy of it,
    /// the bonus diamonds it gives over its base and its row colour.
    /// </summary>
    public class DynamicChargeData
    {
        public ChargeItemData StaticData;

        public bool IsLimitedItem;

        public int CurCanBuyTime;

        public int RealAddCredit;

        public Color BgColor = Color.white;
    }
}
