/*
 * Sends the hall store's requests and keeps the one answer it handles itself: the featured hero's
 * id, taken from message 6501 by a handler registered in the constructor and removed in Dispose.
 * The hero page reads everything else from GameStoreDataManager each time it is asked, so it holds
 * no list of its own. The cloud requests only send a body under CloudSystem's message ids; this
 * class reads none of their answers.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.GameLogic.GameHallLogic
{
    /// <summary>
    /// Store requests of the hall store pages: the hero page (heroes on sale and the featured
    /// hero) and the cloud store requests, whose answers CloudSystem keeps.
    /// </summary>
    public class StoreLogic : TSingleton<StoreLogic>, IDisposable
    {
        public const int MSG_SPECIAL_HERO = 6501;

        /// <summary>The featured hero the server names.</summary>
        public class StoreSpecialHero
        {
            public int specialHeroID;

            public StoreItem CurSpecialHeroStoreItem
            {
                get
                {
                    // 0 or less means the server has named no featured hero, so there is no store
                    // item to look up.
                    if (specialHeroID <= 0)
                        return null;
                    return TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Hero, specialHeroID);
                }
            }

            public bool IsSpecialHero(int heroID)
            {
                // The same guard keeps heroID 0 from matching when no featured hero is set.
                return specialHeroID > 0 && heroID == specialHeroID;
            }
        }

        /// <summary>The store's hero page.</summary>
        public class StoreHeroPage
        {
            public StoreSpecialHero storeSpecialHero = new StoreSpecialHero();

            /// <summary>Heroes on sale now.</summary>
            public List<StoreItem> storeHeroList
            {
                // A new copy on every read, so callers may sort or trim it without changing the
                // data manager's list.
                get { return new List<StoreItem>(TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem(StoreItem.BelongingType.Hero)); }
            }
        }

        public StoreHeroPage storeHeroPage = new StoreHeroPage();

        public StoreLogic()
        {
            // Listening from construction means the featured hero is caught even before the store
            // page opens.
            HallRequest.Listen(MSG_SPECIAL_HERO, OnSpecialHero);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_SPECIAL_HERO, OnSpecialHero);
        }

        public void OnSpecialHero(JsonData data)
        {
            // Overwrites any earlier featured hero; the page resolves it lazily through
            // CurSpecialHeroStoreItem.
            storeHeroPage.storeSpecialHero.specialHeroID = HallRequest.GetInt(data, "heroID");
        }

        public void ReqCloudStoreInfo(params object[] param)
        {
            HallRequest.Send(Others.CloudSystem.CloudSystem.MSG_CLOUD_STORE_INFO, HallRequest.NewBody());
        }

        public void ReqCloudBuyList(params object[] param)
        {
            HallRequest.Send(Others.CloudSystem.CloudSystem.MSG_CLOUD_BUY_LIST, HallRequest.NewBody());
        }

        /// <summary>param[0] is the item's keyId.</summary>
        public void ReqCloudDetailInfo(params object[] param)
        {
            JsonData body = HallRequest.NewBody();
            // A missing or non-int first argument sends keyId 0.
            body["keyId"] = _KeyId(param);
            HallRequest.Send(Others.CloudSystem.CloudSystem.MSG_CLOUD_DETAIL, body);
        }

        /// <summary>param[0] is the item's keyId.</summary>
        public void ReqCloudItemAwardList(params object[] param)
        {
            JsonData body = HallRequest.NewBody();
            body["keyId"] = _KeyId(param);
            HallRequest.Send(Others.CloudSystem.CloudSystem.MSG_CLOUD_AWARD_LIST, body);
        }

        /// <summary>Buys shares; what they give comes only with the server's answer.</summary>
        public void ReqCloudStoreBuy(int keyId, int buyNum, int costType)
        {
            JsonData body = HallRequest.NewBody();
            body["keyId"] = keyId;
            body["buyNum"] = buyNum;
            body["costType"] = costType;
            HallRequest.Send(Others.CloudSystem.CloudSystem.MSG_CLOUD_BUY, body);
        }

        private static int _KeyId(object[] param)
        {
            // Only a boxed int is taken; a long, a string or a null first element gives 0 instead
            // of throwing.
            if (param == null || param.Length == 0 || !(param[0] is int))
                return 0;
            return (int)param[0];
        }
    }
}
