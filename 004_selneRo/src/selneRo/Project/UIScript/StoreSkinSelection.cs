/*
 * Keeps the currently selected skin id in one static notifier that every StoreSkinItem listens to.
 * SelectItem sets it, and listeners receive two ids, which StoreSkinItem names cur and last. Clear
 * resets it to -1, the starting value, which means no skin is selected. Null listeners are
 * ignored.
 */
using UnityEngine.Events;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class StoreSkinSelection
    {
        private static TSimpleNotifier<int> curSelectSkinID = new TSimpleNotifier<int>(-1);

        public static int CurSelectSkinID
        {
            get{ return curSelectSkinID.Value; }
        }

        public static void SelectItem(int skinId)
        {
            curSelectSkinID.Value = skinId;
        }

        public static void AddSelectionListener(UnityAction<int, int> listener)
        {
            if(null == listener)
            {
                return;
            }
            curSelectSkinID.AddListener(listener);
        }

        public static void RemoveSelectionListener(UnityAction<int, int> listener)
        {
            if(null == listener)
            {
                return;
            }
            curSelectSkinID.RemoveListener(listener);
        }

        public static void Clear()
        {
            curSelectSkinID.Value = -1;
        }
    }
}
