/*
 * Holds the weapon id selected in the store in a single static notifier that starts at -1. Select
 * and Clear write the value, and the listeners receive two ints, which StoreWeaponItem reads as
 * the current and previous ids. Null listeners are ignored on add and remove.
 */
using UnityEngine;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class StoreWeaponSelection
    {
        static TSimpleNotifier<int> curSelectWeaponID = new TSimpleNotifier<int>(-1);
        /// <summary>
        /// Returns the selected weapon id despite its name.
        /// </summary>
        public static int CurSelectSkinID { get { return curSelectWeaponID.Value; } }

        public static void SelectItem(int weaponId)
        {
            curSelectWeaponID.Value = weaponId;
        }

        public static void AddSelectionListener(UnityEngine.Events.UnityAction<int, int> listener)
        {
            if (listener == null) return;
            curSelectWeaponID.AddListener(listener);
        }

        public static void RemoveSelectionListener(UnityEngine.Events.UnityAction<int, int> listener)
        {
            if (listener == null) return;
            curSelectWeaponID.RemoveListener(listener);
        }

        public static void Clear()
        {
            // Restores the same -1 the notifier starts with.
            curSelectWeaponID.Value = -1;
        }
    }
}
