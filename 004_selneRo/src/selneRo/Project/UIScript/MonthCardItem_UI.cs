/*
 * Charge item view for month cards; its only change from ChargeItem_UI is reporting
 * "MonthCardItem" as its item type.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    public class MonthCardItem_UI:ChargeItem_UI
    {
        public override string GetItemType()
        {
            return "MonthCardItem";
        }
    }
}
