/*
 * Keeps the battle shop's current selection in static fields, so the whole process shares one
 * selection, and broadcasts changes through UIEventManager. SelectItem records the parameter's
 * type, item ID and slot index, marks its highlight and raises BattleShop_OnSelectItem.
 * ClearAllSelection resets the selection to None and -1, clears the BattleShopItem highlights and
 * raises BattleShop_OnClearAllSelection.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.DataManager.Item;

namespace selneRo.Project.UIScript
{
    //处理商店界面的所有选中记录
    //  将商品格子当成一个共同的物品格子
    public class BattleShopSelection
    {
        private static int curSelectItemID = -1;
        private static int curSelectBagSlotIndex = -1;
        private static BattleShopDefines.ItemBelongType curSelectItemType;

        public static BattleShopDefines.ItemBelongType CurSelectItemType { get { return curSelectItemType; } }
        public static int CurSelectItemID { get { return curSelectItemID; } }
        public static int CurSelectBagSlotIndex { get { return curSelectBagSlotIndex; } }

        //包装属性：节省UI发布事件的代码量
        public static void SelectItem(BattleShopDefines.SelectItemParam selectParam)
        {
            // selectParam must not be null. All three values are copied whatever belongType is, so
            // the unused one keeps what the caller passed.
            curSelectItemType = selectParam.belongType;
            curSelectItemID = selectParam.ItemTemplateID;
            curSelectBagSlotIndex = selectParam.BagSlotIndex;

            if(selectParam.selectItemHighLight != null)
            {
                selectParam.selectItemHighLight.IsSelected = true;
            }

            UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_OnSelectItem, selectParam);
        }

        public static void ClearAllSelection()
        {
            curSelectItemType = BattleShopDefines.ItemBelongType.None;
            curSelectItemID = -1;
            curSelectBagSlotIndex = -1;

            UIItemSelectState.ClearSelectedStateByType(SelectItemDefine.ItemType.BattleShopItem);

            UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.BattleShop_OnClearAllSelection, null);
        }
    }
}
