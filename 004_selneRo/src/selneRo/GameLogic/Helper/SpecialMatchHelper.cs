using System.Collections.Generic;
using cybeZo;
using selneRo.GameLogic.Others.Config;
using selneRo.GameLogic.Others.GemSystem;

namespace selneRo.GameLogic.Helper
{
    /// <summary>
    /// The special match: while the server's rewards-pool config (REWARDS_POOL) turns it on, players
    /// pick their inscription pages from the config's preset pages instead of their own, and the
    /// hero-choice screens treat the match specially.
    /// </summary>
    public static class SpecialMatchHelper
    {
        /// <summary>The config's shape: the switch and the preset pages (gem id in each slot).</summary>
        public class SpecialMatchConfig
        {
            public bool specialMatch;
            public List<SpecialPage> pages;
        }

        public class SpecialPage
        {
            public int pageID;
            public string name;
            public int[] gems;
        }

        public static bool SpcialMatch = false;
        public static List<GemPageInfo> SpcialInscriptionList = new List<GemPageInfo>();

        /// <summary>
        /// Reads the switch and the preset pages from the rewards-pool config once it has arrived;
        /// without it the special match is off and there are no preset pages.
        /// </summary>
        public static void InitSpcialInscriptionList()
        {
            SpcialInscriptionList = new List<GemPageInfo>();
            SpecialMatchConfig config = TSingleton<ServerConfigManager>.GetInstance().GetConfigData<SpecialMatchConfig>((int)global::PacketDefine.ConfigProperName.REWARDS_POOL);
            SpcialMatch = config != null && config.specialMatch;
            if (config == null || config.pages == null)
            {
                return;
            }
            foreach (SpecialPage page in config.pages)
            {
                GemPageInfo info = new GemPageInfo();
                info.pageID = page.pageID;
                info.name = page.name ?? string.Empty;
                int count = page.gems != null ? page.gems.Length : 0;
                info.slotArray = new GemPageSlotInfo[count];
                for (int i = 0; i < count; ++i)
                {
                    GemPageSlotInfo slot = new GemPageSlotInfo();
                    slot.pageID = page.pageID;
                    slot.index = i;
                    slot.equipInstanceID = page.gems[i];
                    info.slotArray[i] = slot;
                }
                SpcialInscriptionList.Add(info);
            }
        }
    }
}
