/*
 * Collects the load paths of the game's NGUI panels, dialogs, item templates, cameras and an
 * effect, plus three atlas names, as named static strings so other code refers to a field instead
 * of repeating a literal. Paths are relative, use forward slashes, carry no file extension and
 * mostly start at UIPrefab; the atlas names carry no folder at all. Apart from StorePanel, every
 * member is a public static field rather than a constant, so an assignment anywhere changes the
 * value every later reader gets. StorePanel alone is a get-only property.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// An ordinary class with only static members; instances can be made but hold nothing, so
    /// members are read through the type name.
    /// </summary>
    public class UIDefine
    {
        /// <summary>
        /// Sits at the UIPrefab root, while the PVE room and PVE panels further down live under
        /// MainInterface.
        /// </summary>
        public static string PVEModePrefab = "UIPrefab/PVEModePanel";
        /// <summary>
        /// First of three entries in the UIPrefab/Player folder, beside the equipment list and
        /// player info panels.
        /// </summary>
        public static string PlayerPrefab = "UIPrefab/Player/PlayerPanel";
        /// <summary>
        /// Shares UIPrefab/Player with PlayerPrefab; the file name is the field name without its
        /// Prefab suffix.
        /// </summary>
        public static string EquipListPrefab = "UIPrefab/Player/EquipListPanel";
        /// <summary>
        /// Last Player-folder entry; like the two above, its file name ends in Panel.
        /// </summary>
        public static string PlayerInfoPrefab = "UIPrefab/Player/PlayerInfoPanel";
        #region 特殊界面
        /// <summary>
        /// The three loading panels share the CommonPrefab folder, and this field alone ends in
        /// Prb, so callers must use each name exactly as declared.
        /// </summary>
        public static string LoadingPanelPrb = "UIPrefab/CommonPrefab/LoadingPanel";
        /// <summary>
        /// The field name equals the prefab file name, with no Prefab suffix.
        /// </summary>
        public static string LoadingGrayPanel = "UIPrefab/CommonPrefab/LoadingGrayPanel";
        /// <summary>
        /// Also named exactly like its prefab file inside CommonPrefab.
        /// </summary>
        public static string LoadingNoticePanel = "UIPrefab/CommonPrefab/LoadingNoticePanel";
        #endregion
        #region 登录界面

        /// <summary>
        /// 发布包中不再使用 2016年3月11日
        /// </summary>
        public static string LoginPrefab = "UIPrefab/MainInterface/LoginPanel";

        /// <summary>
        /// The file name GameActive has no Panel suffix, unlike most entries in MainInterface.
        /// </summary>
        public static string GameActivePrefab = "UIPrefab/MainInterface/GameActive";//gameactivePanel.cs  2014年12月29日有效页面


        //20150909帐号管理界面
        public static string LoginRegMgr_LYPrb = "UIPrefab/MainInterface/LoginRegMgr_LY";//LoginRegMgr_LYPanel.cs
        #endregion
        //创建主角界面
        public static string CreateMasterPrefab = "UIPrefab/MainInterface/CreateMaster/CreateMasterPanel";

        //更换头像界面
        public static string ChangeHeadPrefab = "UIPrefab/MainInterface/CharInfo/Decoration/ChangeHeadPanel";

        //改名界面
        public static string ChangeNamePrefab = "UIPrefab/MainInterface/CharInfo/Decoration/ChangeNamePanel";

        // 战斗中选中属性Tip界面
        public static string DetailInfoTipPanelPrefab = "UIPrefab/BattleView0613/DetailInfoTipPanel";

        // 战斗中选中属性Tip界面  
        public static string DetailInfoTipPanelPrefab2V2 = "UIPrefab/BattleView0613/DetailInfoTipPanel2v2";

        /// <summary>
        /// Same BattleView0613 folder as the other DetailInfoTipPanel entries; only the file suffix
        /// changes.
        /// </summary>
        public static string DetailInfoTipPanelPrefab3V3 = "UIPrefab/BattleView0613/DetailInfoTipPanel3v3";

        /// <summary>
        /// The file suffixes use a lowercase v (5v5), while the field names use an uppercase V.
        /// </summary>
        public static string DetailInfoTipPanelPrefab5V5 = "UIPrefab/BattleView0613/DetailInfoTipPanel5v5";

        //主界面菜单
        public static string MainHallPrefab = "UIPrefab/MainHallPanel";
        //战斗模式界面
        public static string CombatModePrefab = "UIPrefab/PVP_Mode/CombatModePanel";
        //主界面子界面
        public static string MainHallSubViewPrefab = "UIPrefab/MainHallSubView";



        //更新表现
        public static string UpdatePanelPrefab = "UIPrefab/UpdatePanel";
        //choice界面表现文本
        public static string NewPlayerChoicePrefab = "UIPrefab/Teach/PlayerChoicePanel";
        //教学结束界面表现
        public static string TeachFinishPrefab = "UIPrefab/Teach/TeachFinishPanel";
        //购买体力钻石界面
        public static string BuyPowerPrefab = "UIPrefab/MainInterface/Power/BuyPowerPanel";

        //商店，购买英雄皮肤的确认框
        public static string StoreBuyConfirmPanel = "UIPrefab/MainInterface/Store/StoreBuyConfirmPanel";
        /// <summary>
        /// Multi-item variant of StoreBuyConfirmPanel, kept in the same MainInterface/Store folder.
        /// </summary>
        public static string StoreBuyManyConfirmPanel = "UIPrefab/MainInterface/Store/StoreBuyManyConfirmPanel";

        // 新版本英雄商店界面
        public static string StoreAvatarPrb = "UIPrefab/MainInterface/Store/StoreAvatarPanel";
        /// <summary>
        /// Points to a camera object rather than a panel, though it sits in the MainInterface/Store
        /// folder.
        /// </summary>
        public static string WeaponCameraPrb = "UIPrefab/MainInterface/Store/WeaponViewCamera";

        //储值界面
        public static string ChargePanelPrb = "UIPrefab/MainInterface/ChargePanel/ChargePanel";
        //月卡介绍界面
        public static string MonthCardDescPrb = "UIPrefab/MainInterface/Store/MonthCardDescPanel";
        //购买月卡界面
        public static string BuyMonthCardPrb = "UIPrefab/MainInterface/Store/BuyMonthCardPanel";

        // 此界面废除
        //选择英雄头像界面
        public static string SelectHeroAvatarPrb =
            "UIPrefab/MainInterface/SelectHeroPanel/SelectHeroAvatarPanel";
        //英雄描述界面
        public static string heroDescriptionPrb = "UIPrefab/MainInterface/HeroDescriptionPanel";

        //商城英雄界面
        public static string StoreHeroPrefab = "UIPrefab/Store/StoreHeroPanel";
        //商城道具界面
        public static string StorePropPrefab = "UIPrefab/Store/StorePropPanel";

        //背包界面
        public static string BagPanel = "UIPrefab/BagPanel";

        //关卡界面
        public static string LevelMapPrefab = "UIPrefab/LevelMapPanel";

        //玩家基本信息界面(查看其它玩家信息)
        public static string CharInfoPrefab = "UIPrefab/MasterInfoPanel";
        //排兵布阵界面
        public static string ArrangementPrefab = "UIPrefab/ArrangementPanel";

        //选择英雄界面
        public static string SelectHeroPrefab = "UIPrefab/MainInterface/SelectHeroPanel/SelectHeroPanel";

        //战斗商店界面
        public static string BattleShopPrefab = "UIPrefab/BattleShop0613/BattleShopPanel";
        /// <summary>
        /// Shares BattleShop0613 with BattleShopPrefab; the file is named ShopSellPrompt, not after
        /// the field.
        /// </summary>
        public static string Shop_SellConfirmPanelPrb = "UIPrefab/BattleShop0613/ShopSellPrompt";

        //战斗商店界面2013.12.03
        public static string ArenaShopPrefab = "UIPrefab/BattleShop/BattleShopPanel";
        //对话框界面
        public static string MessageOKPrefab = "UIPrefab/MessageOKPanel";
        /// <summary>
        /// The dialog prefabs on this and the next lines sit at the UIPrefab root, not under
        /// MainInterface.
        /// </summary>
        public static string MessageSelPrefab = "UIPrefab/MessageSelPanel";
        /// <summary>
        /// The file MessageOKLittlePanel sits beside MessageOKPanel at the root.
        /// </summary>
        public static string MessageOKLittlePrefab = "UIPrefab/MessageOKLittlePanel";
        /// <summary>
        /// Root-level dialog; the file name is the field name with Prefab replaced by Panel.
        /// </summary>
        public static string MessageCheckPrefab = "UIPrefab/MessageCheckPanel";
        /// <summary>
        /// Same root folder and naming pattern as the other Message dialogs above.
        /// </summary>
        public static string MessageWaitPrefab = "UIPrefab/MessageWaitPanel";
        /// <summary>
        /// Input dialog at the root, in the file InputPanel.
        /// </summary>
        public static string InputPrefab = "UIPrefab/InputPanel";
        //钻石购买提示界面
        public static string BuyPromptPrefab = "UIPrefab/DiamondPromptPanel";

        /// <summary>
        /// Shares the GroupInvite folder with GroupInvitePrefab and MsgInvitePrefab, which are
        /// declared much further down.
        /// </summary>
        public static string InviteMessagePrefab = "UIPrefab/MainInterface/GroupInvite/InviteMessagePanel";


        //体力提示界面
        public static string CheckPowerPrefab = "UIPrefab/MainInterface/Power/CheckPowerPanel";

        /// <summary>
        /// The six hero management entries share the HeroManage folder; their field suffixes switch
        /// between Prb and Prefab, so copy the names exactly.
        /// </summary>
        public static string HeroManagePanelPrb = "UIPrefab/MainInterface/HeroManage/HeroManagePanel";
        public static string HeroGemManagePrefab = "UIPrefab/MainInterface/HeroManage/HeroGemManagePanel";
        public static string HeroTalentManagePrefab = "UIPrefab/MainInterface/HeroManage/HeroTalentManagePanel";
        public static string HeroWeaponManagePanelPrb = "UIPrefab/MainInterface/HeroManage/HeroWeaponManagePanel";
        public static string HeroSkillManagePanelPrb = "UIPrefab/MainInterface/HeroManage/HeroSkillManagePanel";
        /// <summary>
        /// The field name is the file name with Prb appended.
        /// </summary>
        public static string HeroSkinManagePanelPrb = "UIPrefab/MainInterface/HeroManage/HeroSkinManagePanel";

        //服务器组信息界面
        public static string ServerInfoPrefab = "UIPrefab/ServerInfoPanel";

        //战斗结束界面
        public static string BattleEnd_Common_Prefab = "UIPrefab/BattleEnd/BattleEndPanel_Common";
        /// <summary>
        /// The PVE and PVP end panels use the BattleEnd folder, separate from the BattleView end
        /// panels for 1v1 through 5v5 below.
        /// </summary>
        public static string BattleEnd_PVE_Prefab = "UIPrefab/BattleEnd/BattleEndPanel_PVE";
        /// <summary>
        /// PVP end panel in BattleEnd, paired with the PVE one above.
        /// </summary>
        public static string BattleEnd_PVP_Prefab = "UIPrefab/BattleEnd/BattleEndPanel_PVP";

        //注册界面
        public static string RegistPanelPrefab = "UIPrefab/MainInterface/RegisterPanel";

        // PVE的挑战界面
        public static string RankChallengePrefab = "UIPrefab/Rank/RankChallengePanel";
        /// <summary>
        /// Sits in the Rank folder with the challenge, reward and list panels around it.
        /// </summary>
        public static string PVERankLogPrefab = "UIPrefab/Rank/PVERankLogPanel";
        // 排行榜的奖励界面
        public static string RankRewardPrefab = "UIPrefab/Rank/RankRewardPanel";
        //排行榜界面
        public static string RankListPrefab = "UIPrefab/Rank/RankListPanel";
        //游戏设置界面
        public static string SettingPanelPrefab = "UIPrefab/SettingPanel";
        //英雄强化界面
        public static string StrengthenPanelPrefab = "UIPrefab/StrengthenPanel";
        /// <summary>
        /// Placed at the UIPrefab root next to StrengthenPanelPrefab.
        /// </summary>
        public static string WashPanelPrefab = "UIPrefab/WashPanel";
        //任务奖励界面
        public static string MissionRewardPrefab = "UIPrefab/MissionReward/MissionRewardPanel";
        //社交界面
        public static string SocialPrefab = "UIPrefab/Social/SocialPanel";
        //邮件界面
        public static string MailPanelPrefab = "UIPrefab/Mail/MailPanel";
        //英雄培养界面
        public static string StoreHeroLevelUpPrefab = "UIPrefab/StoreHeroLevelUpPanel";
        /// <summary>
        /// The only entry pointing into a PlayerDepot folder.
        /// </summary>
        public static string PlayerDepotPrefab = "UIPrefab/PlayerDepot/PlayerDepotPanel";
        //玩家寻宝奖励界面
        public static string ShowBoxContentPrefab = "UIPrefab/Store/ShowBoxContentPanel";
        //商城英雄Tag显示页面
        public static string HeroDescriptionPrefab = "UIPrefab/Store/StoreHeroInfoPanel";

        //房间界面
        public static string RoomPanel_Prefab = "UIPrefab/Room/RoomPanel";
        //邀请界面
        public static string InviteListPrefab = "UIPrefab/Room/InviteListPanel";
        //战斗匹配界面
        public static string CombatMatchWaitPrefab = "UIPrefab/PVP_Mode/CombatMatchWaitPanel";
        //PVE挑战界面
        public static string PVEChallengePrefab = "UIPrefab/Rank/PVEChallengePanel";
        //PVE房间界面
        public static string PVERoomPrefab = "UIPrefab/MainInterface/PVERoomPanel";
        /// <summary>
        /// Sibling of PVERoomPrefab in MainInterface, distinct from PVEModePrefab at the UIPrefab
        /// root.
        /// </summary>
        public static string PVEPrefab = "UIPrefab/MainInterface/PVEPanel";

        //符文 20140324
        public static string AmuletPanelPrefab = "UIPrefab/AmuletSystem/AmuletPanel";
        /// <summary>
        /// Second entry in the AmuletSystem folder, beside AmuletPanelPrefab.
        /// </summary>
        public static string AmuletEquipPanelPrefab = "UIPrefab/AmuletSystem/AmuletEquipPanel";
        //符文石重构201411年11月
        public static string InscriptionMainPrefab = "UIPrefab/MainInterface/Inscription/InscriptionMainPanel";
        //宝石201411年11月
        public static string GemMainPrefab = "UIPrefab/MainInterface/Gem/GemMainPanel";

        //附近的人界面
        public static string NearPanelPrefab = "UIPrefab/Near/NearPanel";

        // 英雄信息界面
        public static string HeroPanelPrefab = "UIPrefab/MainInterface/CharInfo/CharInfoHeroPanel";

        //调查界面
        public static string SuggestPanelPrefab = "UIPrefab/MainInterface/UserSuggestion/UserSuggestPanel";

        //礼包赠送界面
        public static string PackageAwardPanelPrb = "UIPrefab/MainInterface/PackageAward/PackageAwardPanel";
        /// <summary>
        /// Points into the Package folder, not the PackageAward folder of the line above; the file
        /// is PackageMenuPanel.
        /// </summary>
        public static string PackageMainPrefab = "UIPrefab/MainInterface/Package/PackageMenuPanel";

        /// <summary>
        /// Neither the field nor the file carries a Panel or Prefab suffix; it shares the Package
        /// folder.
        /// </summary>
        public static string AccumulateAward = "UIPrefab/MainInterface/Package/AccumulateAward";
        //商品折扣界面
        public static string DiscountCommodityPrefab = "UIPrefab/MainInterface/Package/DiscountPanel";

        //寻宝界面
        public static string TreasurePrefab = "UIPrefab/MainInterface/Treasure/TreasurePanel";

        /// <summary>
        /// Lives in the MainInterface/Treasure folder with TreasurePrefab.
        /// </summary>
        public static string TreasureResultPrefab = "UIPrefab/MainInterface/Treasure/TreasureResultPanel";
        /// <summary>
        /// A camera object kept in the MainInterface/Store folder, not in the Treasure folder of
        /// the two treasure panels above.
        /// </summary>
        public static string TreasureCameraPrefab = "UIPrefab/MainInterface/Store/TreasureCamera";

        //活跃度界面
        public static string ActiveProfilePrefab = "UIPrefab/MainInterface/Package/ActiveProfilePanel";

        //天赋界面
        public static string TalentPrefab = "UIPrefab/MainInterface/Talent/TalentPanel";
        //英雄升星界面
        public static string HeroStarPrefab = "UIPrefab/MainInterface/Talent/HeroStarPanel";

        //消息界面
        public static string MessagePrefab = "UIPrefab/MainInterface/Message/MessagePanel";

        //教学界面
        public static string TeachPanelPrefab = "UIPrefab/MainInterface/TeachPanel";

        //新手引导服务器指引界面
        public static string ButtonTeachPanelPrefab = "UIPrefab/MainInterface/ButtonTeachPanel";

        //菜单
        public static string MenuPrefab = "UIPrefab/MainInterface/MenuPanel";


        //模式选择界面
        public static string ModePrefab = "UIPrefab/MainInterface/ModePanel";

        //匹配界面
        public static string MatchWaitPrefab = "UIPrefab/MainInterface/MatchWaitPanel";

        //战斗结束奖励界面
        public static string BattleEndRewardPrefab = "UIPrefab/BattleView/BattleEndRewardPanel";

        //战斗结束1v1界面
        public static string BattleEnd_1v1_Prefab = "UIPrefab/BattleView/BattleEndPanel_1v1";

        //战斗结束2v2界面
        public static string BattleEnd_2v2_Prefab = "UIPrefab/BattleView/BattleEndPanel_2v2";

        // 战斗结束3v3界面
        public static string BattleEnd_3v3_Prefab = "UIPrefab/BattleView/BattleEndPanel_3v3";

        // 战斗结束5v5界面
        public static string BattleEnd_5v5_Prefab = "UIPrefab/BattleView/BattleEndPanel_5v5_2";
        /// <summary>
        /// The field name says Ladder, but its file is the plain BattleEndPanel_5v5, while
        /// BattleEnd_5v5_Prefab above points to BattleEndPanel_5v5_2.
        /// </summary>
        public static string BattleEnd_5v5_Ladder = "UIPrefab/BattleView/BattleEndPanel_5v5";

        // 天梯战场结束界面
        public static string LadderBattleEndPrefab = "UIPrefab/BattleView/LadderBattleEndPanel";
        /// <summary>
        /// League counterpart of LadderBattleEndPrefab in the same BattleView folder.
        /// </summary>
        public static string LeagueBattleEndPrefab = "UIPrefab/BattleView/LeagueBattleEndPanel";

        // 战斗汇报界面
        public static string BattleReportPrefab = "UIPrefab/BattleView/ReportPanel";

        // 封魔战场界面
        public static string GodBattleEndPrefab = "UIPrefab/BattleView/GodBattleEndPanel";

        /// <summary>
        /// In the BattleView folder, like the end and report panels around it.
        /// </summary>
        public static string BattleNoticePrefab = "UIPrefab/BattleView/BattleNoticePanel";

        /// <summary>
        /// Uses the BattleView0613 folder and a file named GiveUp_New_Panel, which differs from the
        /// field name.
        /// </summary>
        public static string BattleCapitulateNewPrefab = "UIPrefab/BattleView0613/GiveUp_New_Panel";


        /// <summary>
        /// 微信分享界面
        /// </summary>
        public static string WeChatPanelPrb = "UIPrefab/MainInterface/WeChatShare/WeChatPanel";//WeChatPanel.cs

        #region 好友_系统好友界面_201507-20150622
        //好友系统界面
        public static string FriendsPrefab = "UIPrefab/MainInterface/Friends/FriendsPanel";
        //聊天组群模式界面
        /// <summary>
        /// form mod friend 4.0
        /// </summary>
        public static string GroupModePrefab = "UIPrefab/MainInterface/Friends/GroupModePanel";
        #endregion

        //排行榜201406
        public static string RankMainPrefab = "UIPrefab/MainInterface/Rank/RankMainPanel";

        #region 玩家信息界面2014年11月10日
        //玩家信息界面 2014年11月28日
        public static string CharInfoMainPrefab = "UIPrefab/MainInterface/CharInfo/CharInfoMainPanel";
        //玩家信息-玩家资料界面
        public static string CharInfoDataPrefab = "UIPrefab/MainInterface/CharInfo/CharInfoDataPanel";
        //玩家信息-装修界面
        public static string CharInfoDecorationPrefab = "UIPrefab/MainInterface/CharInfo/Decoration/CharInfoDecorationPanel";
        //玩家信息-留言板界面
        public static string CharInfoMsgPrefab = "UIPrefab/MainInterface/CharInfo/CharInfoMsgPanel";
        #endregion

        //玩家近战场201311月
        public static string LocalPrefab = "UIPrefab/MainInterface/LocalPanel";

        //501B房间，0903.2013
        public static string LocalRoomPrefab = "UIPrefab/MainInterface/LocalRoomPanel";

        //公告界面 0531.2013
        public static string BroadcastPrefab = "UIPrefab/MainInterface/BroadcastPanel";


        #region 登录、重新登录关闭游戏提示相关界面
        //进入游戏公告界面
        public static string LoginNoticePrefab = "UIPrefab/LoginNotice/LoginNoticePanel";
        //关闭服务界面
        public static string StopServiceNoticePrefab = "UIPrefab/LoginNotice/StopServicePanel";

        #endregion

        #region 组队、报名相关
        /// <summary>
        /// 组队邀请
        /// </summary>
        public static string GroupInvitePrefab = "UIPrefab/MainInterface/GroupInvite/GroupInvitePanel";
        /// <summary>
        /// Second path into the GroupInvite folder declared in this region; InviteMessagePrefab
        /// above points there too.
        /// </summary>
        public static string MsgInvitePrefab = "UIPrefab/MainInterface/GroupInvite/MsgInvitePanel";
        #endregion

        // 201406 排行榜
        public static string PlayerRankPrefab = "UIPrefab/MainInterface/RankPanel";

        //每日登陆奖励界面
        public static string DailyRewardPrefab = "UIPrefab/MainInterface/DailyReward/DailyRewardPanel";

        // 警告界面

        public static string WarningPanelPrefab = "UIPrefab/MainInterface/WarningPanel";


        #region 6v6 自定义 改为最新的界面 20150302


        //6v6 玩家房间列表
        public static string RoomListPanelPrb = "UIPrefab/MainInterface/CustomRoom/RoomListPanel";
        //6v6 创建房间界面
        public static string CreateRoomPanelPrb = "UIPrefab/MainInterface/CustomRoom/CreateRoomPanel";
        //6v6 自定义房间界面
        public static string CustomRoomPanelPrb = "UIPrefab/MainInterface/CustomRoom/CustomRoomPanel";

        //6v6 聊天界面
        public static string ChatPanelPrb = "UIPrefab/ChatSystem/ChatPanel";

        //局域网6v6 玩家房间列表
        public static string LanRoomPanelPrb = "UIPrefab/MainInterface/LAN/LanPanel";
        //局域网6v6 创建房间界面
        public static string LanCreateRoomPanelPrb = "UIPrefab/MainInterface/LAN/CreateLANRoomPanel";


        #endregion

        // 战队界面
        public static string CorpsPanelPrefab = "UIPrefab/MainInterface/Team/TeamPanel";
        // 战队成员管理界面
        public static string CorpsMemberMgrPrefab = "UIPrefab/MainInterface/Team/TeamManagePrompt";

        #region 联赛
        //联赛主界面 201409
        public static string LeaguePanelPrefab = "UIPrefab/MainInterface/League/LeaguePanel";
        /// <summary>
        /// Points into the Observer folder although it is declared inside the league region.
        /// </summary>
        public static string ObPanelPrefab = "UIPrefab/MainInterface/Observer/ObMainPanel";


        #endregion



        /// <summary>逻辑菜单的封面界面</summary>
        //banPick选英雄界面
        public static string BanSelHeroPrefab = "UIPrefab/MainInterface/SelectHero_Ban/BanPickHeroPanel";
        /// <summary>头像单选界面</summary>
        public static string BanSelHeroAvatarPrb = "UIPrefab/MainInterface/SelectHero_Ban/BanPickAvatarList";
        //界面资源引用通用组件
        public static string BuffIconPrefab = "UIPrefab/BuffIcon";
        /// <summary>
        /// The template prefabs on this and the next lines sit at the UIPrefab root, like
        /// BuffIconPrefab.
        /// </summary>
        public static string EquipmentIconPrefab = "UIPrefab/EquipmentIcon";
        public static string ButtonClickAnimPrefab = "UIPrefab/ButtonClickAnim";
        /// <summary>
        /// The field and the file are both named StoreItem, with no Prefab suffix.
        /// </summary>
        public static string StoreItem = "UIPrefab/StoreItem";
        /// <summary>
        /// The file name matches the field name SeH_HeroItem as written.
        /// </summary>
        public static string SeH_HeroItem = "UIPrefab/SeH_HeroItem";
        //排行榜加载
        public static string RankLoadingPrefab = "UIPrefab/Rank/RankLoadingPrefab";
        //排行榜列表
        public static string RankListItem_iPhone5 = "UIPrefab/Rank/RankListItem_iPhone5";

        // 战斗中的飞金币
        public static string FlyGoldPrefab = "UIPrefab/FlyGoldPrefab";
        /// <summary>
        /// Root-level label template declared beside FlyGoldPrefab.
        /// </summary>
        public static string NormalLabelPrefab = "UIPrefab/NormalLabel";

        // 集中收录UI界面需要用到的图集
        public static string HeroHeadAtlas = "HeroHeadAtlas";
        /// <summary>
        /// Like HeroHeadAtlas above, a bare atlas name with no folder, unlike the UIPrefab paths.
        /// </summary>
        public static string SkillIconAtlas = "SkillIconAtlas";
        /// <summary>
        /// Third bare atlas name, following the same pattern as the two above.
        /// </summary>
        public static string BattleDynamicAtlas = "BattleDynamicAtlas";

        // 战斗加载界面专用的UIEffect
        public static string BattleLoadingEffect = "UIEffect/BattleLoadingEffect";



        /// <summary>
        /// 商城通用面板(此处开启远场StorePanel，包括金币商店 源程序)
        /// </summary>
        public static string StorePanel
        {
            // Runs on every read of StorePanel and returns the same MainInterface/Store path each
            // time.
            get
            {
                float ratio = (Screen.width + 0.0f) / Screen.height;
                // Same MainInterface/Store folder as StoreAvatarPrb, StoreBuyConfirmPanel and the
                // month card panels.
                return "UIPrefab/MainInterface/Store/StorePanel";
            }
        }
    }
}
