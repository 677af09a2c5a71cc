/*
 * Once, on Awake, fills the StoreHeroItem_UI on the same object with StoreLogic's current
 * special-hero store item. Without that component it does nothing.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class StoreSpecialHeroItem : MonoBehaviour
    {      
        private StoreHeroItem_UI mStoreHeroItem;

        void Awake()
        {
            mStoreHeroItem = GetComponent<StoreHeroItem_UI>();

            ShowSpecialHeroInfo();
        }

        private void ShowSpecialHeroInfo()
        {
            if (mStoreHeroItem != null)
            {
                StoreItem storeItem = cybeZo.TSingleton<StoreLogic>.GetInstance().storeHeroPage.storeSpecialHero.CurSpecialHeroStoreItem;
                mStoreHeroItem.UpdateItemInfo(storeItem);
            }
        }
    }
}
