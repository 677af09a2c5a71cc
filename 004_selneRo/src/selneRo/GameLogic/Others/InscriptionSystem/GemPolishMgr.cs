/*
 * Holds the client side of gem polishing: a price table per polish mode, which the server sends to
 * OnPolishConfig, and the results of many-times polishing and of choosing a polished attribute.
 * Requests only send a message under InscriptionSystem's ids. Replies fill newGemArray and
 * giveGemDict and report success through the events as a bool. Discount checks compare each mode's
 * begin and end times with server time.
 */
using System;
using selneRo.GameLogic.GameStrategy;
using System.Collections.Generic;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// Gem polishing: the price modes and their discounts, many-times polishing (its new gems and
    /// the gems given with it) and the choice of a polished attribute.
    /// </summary>
    public class GemPolishMgr
    {
        public enum PolishMode
        {
            Single = 0,
            /// <summary>
            /// Many and PolishMode_Many are two names for the same value 1.
            /// </summary>
            Many = 1, PolishMode_Many = 1,
            DIAMOND = 2,
            ITEM = 3,
        }

        public event Action<bool> onManyPolishResult;
        public event Action<bool> onChooseAttrResult;

        /// <summary>Item ids of the gems the last many-times polish made.</summary>
        public int[] newGemArray = new int[0];
        /// <summary>Gems given with the last polish: item id to count.</summary>
        public Dictionary<int, int> giveGemDict = new Dictionary<int, int>();

        /// <summary>
        /// Maps a mode to its prices. Each OnPolishConfig replaces it whole, and it is empty until
        /// the first one arrives.
        /// </summary>
        private Dictionary<PolishMode, GemPolishModeInfo> m_modeDict = new Dictionary<PolishMode, GemPolishModeInfo>();

        /// <summary>
        /// The mode's prices; with checkTime a mode whose discount time has passed is still
        /// returned (its prices hold), without it only a mode is returned.
        /// </summary>
        public GemPolishModeInfo GetPolishModeInfo(PolishMode mode, bool checkTime = true)
        {
            GemPolishModeInfo info;
            return m_modeDict.TryGetValue(mode, out info) ? info : null;
        }

        /// <summary>True while the mode's discount runs by server time.</summary>
        public bool HasPolishDiscount(PolishMode mode)
        {
            GemPolishModeInfo info = GetPolishModeInfo(mode);
            if (info == null)
                return false;
            DateTime now = ServerTime.CurServerTime;
            // Both ends are excluded. For example, with a window from 10:00 to 12:00, 11:00 gives
            // true while 10:00 and 12:00 give false. A mode with no config has no discount.
            return info.discountBeginTime < now && now < info.discountEndTime;
        }

        public void RequestManyPolish(byte priceType, int instanceID)
        {
            JsonData body = HallRequest.NewBody();
            body["priceType"] = priceType;
            body["instanceID"] = instanceID;
            HallRequest.Send(InscriptionSystem.MSG_MANY_POLISH, body);
        }

        public void ChoosePolishGemAttribute(byte index)
        {
            JsonData body = HallRequest.NewBody();
            body["index"] = index;
            HallRequest.Send(InscriptionSystem.MSG_CHOOSE_ATTR, body);
        }

        public void ClearGiveGemDict()
        {
            // Given gems add up across polishes until this is called.
            giveGemDict.Clear();
        }

        public void OnPolishConfig(JsonData data)
        {
            // Modes that are missing from the new config disappear.
            m_modeDict.Clear();
            foreach (JsonData m in HallRequest.GetList(data, "modes"))
            {
                GemPolishModeInfo info = new GemPolishModeInfo();
                info.mode = (PolishMode)HallRequest.GetInt(m, "mode");
                // Times arrive as seconds and are converted to server time.
                info.discountBeginTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(m, "discountBegin"));
                info.discountEndTime = ServerTime.GetServerTimeFromSeconds(HallRequest.GetLong(m, "discountEnd"));
                foreach (JsonData p in HallRequest.GetList(m, "prices"))
                {
                    GemPolishPriceParam param = new GemPolishPriceParam();
                    param.gemLevel = HallRequest.GetInt(p, "level");
                    param.coinPrice = HallRequest.GetInt(p, "coin");
                    param.diamondPrice = HallRequest.GetInt(p, "diamond");
                    // Each discount list becomes an int array with one entry per JSON element.
                    param.coinDiscount = HallRequest.GetList(p, "coinDiscount").ConvertAll(j => (int)j).ToArray();
                    param.diamondDiscount = HallRequest.GetList(p, "diamondDiscount").ConvertAll(j => (int)j).ToArray();
                    // Every price row copies its mode's discount window, so a row on its own
                    // carries its discount times.
                    param.discountBeginTime = info.discountBeginTime;
                    param.discountEndTime = info.discountEndTime;
                    info.priceList.Add(param);
                }
                m_modeDict[info.mode] = info;
            }
        }

        public void OnManyPolish(JsonData data)
        {
            bool ok = HallRequest.GetInt(data, "result") == 0;
            if (ok)
            {
                // Only on success: the new gems replace the previous array, while given gems are
                // added to the existing counts. For example, 2 of a gem followed by 3 more makes
                // 5.
                newGemArray = HallRequest.GetList(data, "newGems").ConvertAll(j => (int)j).ToArray();
                foreach (JsonData g in HallRequest.GetList(data, "give"))
                {
                    int itemID = HallRequest.GetInt(g, "itemID");
                    int count;
                    // A missing key leaves count at 0, so the first gift of an item starts from
                    // zero.
                    giveGemDict.TryGetValue(itemID, out count);
                    giveGemDict[itemID] = count + HallRequest.GetInt(g, "count");
                }
            }
            // The event also runs on failure, with false, and in that case no stored result has
            // changed.
            if (onManyPolishResult != null)
                onManyPolishResult(ok);
        }

        public void OnChooseAttr(JsonData data)
        {
            // Nothing is stored for an attribute choice; only the success flag is passed on.
            if (onChooseAttrResult != null)
                onChooseAttrResult(HallRequest.GetInt(data, "result") == 0);
        }
    }
}
