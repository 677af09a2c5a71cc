using System;
using cybeZo;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Gems (inscriptions): the gem table, the gems I own, gem pages and their settings,
    /// upgrades, decomposing and hero recommendations.
    /// </summary>
    public class GemSystem : TSingleton<GemSystem>, IDisposable
    {
        public const int MSG_GEM_LIST = 5801;
        public const int MSG_GEM_ADD = 5802;
        public const int MSG_PAGE_LIST = 5803;
        public const int MSG_CREATE_PAGE = 5804;
        public const int MSG_MODIFY_PAGE_NAME = 5805;
        public const int MSG_OPEN_SLOT = 5806;
        public const int MSG_CHOOSE_PAGE = 5807;
        public const int MSG_UPDATE_PAGE_SETTING = 5808;
        public const int MSG_UPGRADE = 5809;
        public const int MSG_DECOMPOSE = 5810;
        public const int MSG_HERO_RECOMMEND = 5811;

        public GemDataMgr dataMgr;
        public GemItemMgr itemMgr;
        public GemPageMgr pageMgr;
        public GemEquipMgr equipMgr;
        public GemUpgradeMgr upgradeMgr;
        public GemDecomposeMgr decomposeMgr;
        public GemRecommendMgr recommendMgr;
        public GemLuaMgr luaMgr;

        public GemSystem()
        {
            dataMgr = new GemDataMgr();
            itemMgr = new GemItemMgr(dataMgr);
            pageMgr = new GemPageMgr();
            equipMgr = new GemEquipMgr(this);
            upgradeMgr = new GemUpgradeMgr(this);
            decomposeMgr = new GemDecomposeMgr(this);
            recommendMgr = new GemRecommendMgr(this);
            luaMgr = new GemLuaMgr();

            HallRequest.Listen(MSG_GEM_LIST, itemMgr.OnGemList);
            HallRequest.Listen(MSG_GEM_ADD, itemMgr.OnGemAdd);
            HallRequest.Listen(MSG_PAGE_LIST, pageMgr.OnPageList);
            HallRequest.Listen(MSG_CREATE_PAGE, pageMgr.OnCreatePage);
            HallRequest.Listen(MSG_MODIFY_PAGE_NAME, pageMgr.OnModifyPageName);
            HallRequest.Listen(MSG_OPEN_SLOT, pageMgr.OnOpenSlot);
            HallRequest.Listen(MSG_UPDATE_PAGE_SETTING, equipMgr.OnUpdatePageSetting);
            HallRequest.Listen(MSG_UPGRADE, upgradeMgr.OnUpgrade);
            HallRequest.Listen(MSG_DECOMPOSE, decomposeMgr.OnDecompose);
            HallRequest.Listen(MSG_HERO_RECOMMEND, recommendMgr.OnHeroRecommend);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_GEM_LIST, itemMgr.OnGemList);
            HallRequest.Unlisten(MSG_GEM_ADD, itemMgr.OnGemAdd);
            HallRequest.Unlisten(MSG_PAGE_LIST, pageMgr.OnPageList);
            HallRequest.Unlisten(MSG_CREATE_PAGE, pageMgr.OnCreatePage);
            HallRequest.Unlisten(MSG_MODIFY_PAGE_NAME, pageMgr.OnModifyPageName);
            HallRequest.Unlisten(MSG_OPEN_SLOT, pageMgr.OnOpenSlot);
            HallRequest.Unlisten(MSG_UPDATE_PAGE_SETTING, equipMgr.OnUpdatePageSetting);
            HallRequest.Unlisten(MSG_UPGRADE, upgradeMgr.OnUpgrade);
            HallRequest.Unlisten(MSG_DECOMPOSE, decomposeMgr.OnDecompose);
            HallRequest.Unlisten(MSG_HERO_RECOMMEND, recommendMgr.OnHeroRecommend);
            itemMgr.Clear();
            pageMgr.Clear();
            equipMgr.tempEquipArray = null;
        }
    }
}
