/*
 * Displays one equipped-amulet slot. On Awake it reads the slot at amuletSlotIndex from the
 * owner's amulet package, draws either its icon or the click hint, and subscribes to slot-change
 * events; OnDestroy unsubscribes. A click opens AmuletEquipPanel for this slot.
 */
using UnityEngine;
using selneRo.DataManager.Amulet;
using selneRo.GameLogic.Others.AmuletSystem;

namespace selneRo.Project.UIScript
{
    public class AmuletSlot_UI : MonoBehaviour
    {
        /// <summary>
        /// Awake reads this index and the change callback compares against it, so it must hold the
        /// slot index before the object wakes.
        /// </summary>
        public int amuletSlotIndex;
        public UISprite amuletIcon;
        public GameObject objClickTips;



        void Awake()
        {
            // CheckComponent only logs missing widgets and does not stop the rest of Awake.
            CheckComponent();
            var amuletPackageItem = cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().GetClientOwnerPackage()[amuletSlotIndex];
            // An empty package entry skips the first draw, so the icon and hint keep their initial
            // state.
            if (amuletPackageItem != null)
            {
                UpdateSlot(amuletPackageItem.Data);
            }
            cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().GetClientOwnerPackage().AddSlotItemChangedCallback(_OnAmuletSlotItemChanged);
        }

        private void CheckComponent()
        {
            if (amuletIcon == null)
            {
                Debug.LogError("Component init error ");
            }
            if (objClickTips == null)
            {
                Debug.LogError("Component init error ");
            }
        }

        void OnDestroy()
        {
            cybeZo.TSingleton<AmuletSystemMgr>.GetInstance().GetClientOwnerPackage().RemoveSlotItemChangedCallback(_OnAmuletSlotItemChanged);
        }

        void OnClick()
        {
            // NGUI sends OnClick to the clicked object's components; the equip panel is fetched by
            // its prefab key and shown for this slot index.
            PlayerUIManager.UIManager.Instance.GetPanel<AmuletEquipPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["AmuletEquipPanelPrefab"], true).Show(amuletSlotIndex);
        }


        void UpdateSlot(AmuletLevelData amuletLevelData)
        {
            // No data hides the icon and shows the click hint; otherwise the icon shows the level
            // data's sprite and the hint is hidden.
            if (amuletLevelData == null)
            {
                amuletIcon.enabled = false;
                objClickTips.SetActive(true);
            }
            else
            {
                amuletIcon.enabled = true;
                amuletIcon.spriteName = amuletLevelData.Icon;
                objClickTips.SetActive(false);
            }
        }

        void _OnAmuletSlotItemChanged(int slotIndex, AmuletPacakgeItem amuletItem)
        {
            // Events for other slots, and events with a null item, are ignored, so only a non-null
            // item for this slot redraws it.
            if (slotIndex != amuletSlotIndex)
            {
                return;
            }

            if (amuletItem == null)
            {
                return;
            }

            UpdateSlot(amuletItem.Data);
        }
    }
}
