namespace selneRo.Project.UIScript
{
public enum AvatarType
{
	Skin,
	Weapon,
}
    
public enum ShowState
{
	ShowNothing ,
	ShowHeroOnly,
	ShowHeroDesc,
	ShowHeroAndSkill,
}

public enum HighLightType
{
	OneStateHighLight,
	TwoStateHighLight,
}

public enum XDataTeamType
{
	FriendTeam,
	EnemyTeam,
}

public enum MoveDirection
{
    Horizontal,
    Vertical,
}

public enum UsePage
{
    /// <summary>
    /// Explicit 0 start; the later members follow as 1, 2, 3.
    /// </summary>
    SelectHeroPage = 0,
    StoreAvatarPage,
    HeroMangePage,
    BanSelectHeroPage,
}

public enum UIHighLightType
{
    Default,
    StoreTab,
    StoreHeroSkinItem,
    StoreHeroWeaponItem,
    SuggestPanelTab,
    PackageAwardMenu,
    HeroSkinListTab,
    SelectHeroItem,
    Sel_SkillIcon,
    GameHallMenu,
    HeroManageMenu,
    MenuPanel,
    ShineTaget,
}

public enum UsePageDes
{
    SelectHeroPage = 0,
    StorePage,
    HeroManage,
}

/// <summary>
/// Numbering starts at 1, so 0 is not a valid service type.
/// </summary>
public enum XMonthCardServiceType
{
    Power = 1,//体力
    CombatAward = 2,//战令
    WinCard = 3, //上分卡
}
    
}

public enum GemType
{
    None = 0,
    Attack = 1,
    Defend = 2,
    Renew = 3,
    Strong = 4,
    OpenBoth = 5,
}

/// <summary>
/// All = 0 means every level; Iron is 1 and the rest follow as 2 to 5.
/// </summary>
public enum GemLevelType
{
    All = 0,
    Iron = 1,
    Bronze,
    Silver,
    Gold,
    Platinum,
}

/// <summary>
/// Values are explicit and out of order, so never read them by order or renumber them.
/// </summary>
public enum BasePriceType
{
    Free = 0,
    Diamond = 8,
    Coin = 7,
    Crystal = 22,
    LuckyStone = 30,
}

public enum BasePriceItemType
{
    None = 0,
    One = 1,
    Two = 2,
    Three = 3,
}

public enum TreasureResultType
{
    None = 0,
    OneAward = 1,
    ManyAward = 2,
}

public enum TreasureAwardType
{
    Hero,
    Gem,
    PreciousBox,
    Skin,
    Weapon,
    Talent,
    HeadFrame,
    Other,
}

public enum AwardItemSize
{
    Little = 1,
    Middle = 2,
    Big = 3,
    ThreeD = 4,
}

/// <summary>
/// The explicit numbers stay fixed; Card and Chip keep their slots so the numbers after them don't
/// shift.
/// </summary>
public enum AwardItemType
{
    Coin = 0, //金币
    Diamond = 1, //钻石
    Gem = 2, //宝石
    TalentStone = 3, //天赋卡
    Hero = 4, //英雄
    Skin = 5, //皮肤
    Card = 6, //已无需维护
    Weapon = 7, //武器
    UserFrame = 8, //头像框
    Chip = 9, //已无需维护
    Crystal = 10, //晶体
    RecruitCoin = 11, //招募点数
    LuckyStone = 12, //幸运石
    LeagueTicket = 13,  //联赛入场券，墨水
    GemStone = 14,  //宝石升级材料
    LuckyPackage = 15,//幸运卡包
    Package = 16,//成长卡包
}

/// <summary>
/// Group sizes are 0-based codes, not player counts: GT_5V5 is 3.
/// </summary>
public enum GroupType
{
    GT_1V1 = 0,
    GT_2V2 = 1,
    GT_3V3 = 2,
    GT_5V5 = 3,
}

public enum ObMatchType
{
    None = 0,
    FPL = 1,
    WCA = 2,
    NEST = 3,
    OM_NONE = None,
    OM_ONLINE = 4,
    OM_LOCAL = 5,
    OM_COMPETITION = 6,
    Now = OM_ONLINE,
    Normal = OM_NONE,
    Basic = OM_ONLINE,
    LanBind = OM_LOCAL,
    Flash = OM_COMPETITION,
}

public enum SystemSettingType
{
    Default = 0,
    Music = 1,
    Sound = 2,
    Vibrancy = 3,
    Map5v5 = 4,
}

public enum PlayerRankTypeDefine
{
    Honor = 0,
    God = 1,
    Ladder = 2,
    Ladder3v3 = 3,
}

public enum PlayerRankPositionDefine
{
    First = 0,
    Second = 1,
    Third = 2,
    Fourth = 3,
    Fifth = 4,
}

public enum BattleEndAwardType
{
    Coin = 0,
    LadderHonor = 1,
    CorpsScore = 2,
    LeagueScore = 3,
}

public enum LoadingShowType
{
    Default = 0,
    Collider = 1,
    LoadingShowType_Label = 2,
    WaitAnim = 3,
}

public enum WarnPlaceType
{
    None = 0,
    Gem = 1,
    Gem_Equip = 2,
    Talent = 3,
    Store = 4,
    Store_Hero = 5,
    WPT_Gem = Gem,
    WPT_GemEquip = Gem_Equip,
    WPT_Talent = Talent,
    WPT_Store = Store,
    WPT_StoreHero = Store_Hero,
    MenuGem = Gem,
    MenuTalent = Talent,
    MenuStore = Store,
}

public enum TermWordType
{
    None = 0,
    Attack, //攻击词条
    Defend, //防守词条
    Miss, //MISS词条
    PushTower, //推塔词条
    Hide, //隐藏词条
}
public enum UITipsTypeDefine
{
    Coin = 0, //金币
    Crystal = 1, //晶片
    HeroChip = 2, //英雄碎片
    SkinChip = 3, //皮肤碎片
    WeaponChip = 4,//武器碎片
    LuckyStone = 5,//幸运石
    GemStone = 6,//宝石碎片
}


/// <summary>
/// Player1 is 0, so a tag is one less than the player number.
/// </summary>
public enum XDataPlayerTag
{
    Player1 = 0,
    Player2,
    Player3,
    Player4,
    Player5,
    Player6,
    Player7,
    Player8,
    Player9,
    Player10,
}
