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
	// HeroDescription's spellings: root hidden, picture, description, skills; Skin shows the picture
	None = ShowNothing,
	HeroPicture = ShowHeroOnly,
	HeroHead = ShowHeroDesc,
	SkillInfo = ShowHeroAndSkill,
	Skin = ShowHeroOnly,
}

public enum HighLightType
{
	OneStateHighLight,
	TwoStateHighLight,
	// CommonHighLight's spellings: one object toggled, or a selected/unselected pair
	T1 = OneStateHighLight,
	T2 = TwoStateHighLight,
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
    X = Horizontal,
    Y = Vertical,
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
    // HeroDescription's spellings of the host pages
    StoreAvatarPage = StorePage,
    HeroManagePage = HeroManage,
    Hero = HeroManage,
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
    // The spellings of the 004 panels: a store item's first price is in diamonds, its second in
    // coins, its third in lucky stones; shenbi is the god money; Invaild marks an unbound slot.
    BPT_DRAMOND = Diamond, DIAMOND = Diamond, recharge = Diamond, BPT_ONE = Diamond, Store_Item = Diamond, PolishMany = Diamond,
    BPT_COIN = Coin, add = Coin, CoinAdd = Coin, BPT_TWO = Coin, Store_Buy = Coin,
    BPT_DRAGONCRYSTAL = Crystal,
    RECHARGE_LUCKY = LuckyStone, Store_Lucky = LuckyStone,
    shenbi = 31, GoldAdd = shenbi,
    Invaild = -1,
}

public enum BasePriceItemType
{
    None = 0,
    One = 1,
    Two = 2,
    Three = 3,
    // The 004 spellings: the plain price, the price with one old price, with two old prices.
    BPIT_PRICE = One, BPIT_ONE_OLDPRICE = Two, BPIT_TWO_OLDPRICE = Three,
}

public enum TreasureResultType
{
    None = 0,
    OneAward = 1,
    ManyAward = 2,
    SINGLE_PANEL = OneAward,
    THREE_PANEL = ManyAward,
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
    TreasureAwardType_Max,
    // the spellings of the 004 callers
    EN_TREASURE_HERO = Hero,
    EN_TREASURE_GEM = Gem,
    EN_TREASURE_PRECIOUSBOX = PreciousBox,
    EN_TREASURE_SKIN = Skin,
    EN_TREASURE_WEAPON = Weapon,
    EN_TREASURE_TALENT = Talent,
    EN_TREASURE_HEAD_FRAME = HeadFrame,
}

public enum AwardItemSize
{
    Little = 1,
    Middle = 2,
    Big_2 = 3,
    ThreeD = 4,
    // the spellings of the 004 callers (AwardManager: Normal/Big/Big_2/Big_3 pick the Little/Mid/Big/3D templates)
    Normal = Little, SMALL = Little, Scale_Small = Little, E_SMALL = Little, E_GEM_SMALL = Little,
    SMALL_AVATAR = Little, Size_36 = Little, SIZE60 = Little, Size_80 = Little, SIZE_80 = Little,
    Big = Middle, MID = Middle, SIZE_96 = Middle, Size100 = Middle, SIZE110 = Middle, _120_120_ = Middle,
    NORMAL_SIZE = Middle,
    BIG = Big_2, BIG_SIZE = Big_2, LARGER = Big_2, XL = Big_2, _150_150_ = Big_2, Size50 = Big_2,
    Big_3 = ThreeD, E_BIG = ThreeD, Size150 = ThreeD,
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
    Head = UserFrame, // ActivityKingsSkinItem's spelling: the head frame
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
    MUSIC = 1,
    EFFECT = 2,
    MOBILE_TYPE_VIBRATION = 3,
    Map5v5 = 4,
    ANTI_ALIASING = 5,
}

public enum PlayerRankTypeDefine
{
    Honor = 0,
    God = 1,
    Ladder = 2,
    Ladder3v3 = 3,
    // the spellings of the 004 callers (Ladder is the 5v5 ladder, Ladder3v3 the 3v3 one)
    PRTD_Honor = Honor, HONOR = Honor, kHonor = Honor, PT_Honor = Honor, PRT_HONOR = Honor, TYPE_KING = Honor,
    PLAYER_RANK_NORMAL = Honor, PlayerRankType_Personal = Honor, Local = Honor, JJC = Honor, RankType_Daily = Honor,
    GOD = God, kGod = God, PT_God = God, PLAYER_RANK_GOD = God,
    PRTD_Ladder = Ladder, kLadder = Ladder, PT_Ladder = Ladder, TYPE_5V5_LADDER = Ladder, PRT_LADDER_5V5 = Ladder,
    PlayerRankType_5v5 = Ladder, Ladder5v5 = Ladder, ARENA = Ladder,
    PRTD_33ladder = Ladder3v3, LadderPlayerDefine = Ladder3v3, TYPE_LADDER = Ladder3v3, PRT_LADDER_3V3 = Ladder3v3,
    PlayerRankType_3v3 = Ladder3v3, PT_Honor_Gift = Ladder3v3,
}

public enum PlayerRankPositionDefine
{
    First = 0,
    Second = 1,
    Third = 2,
    Fourth = 3,
    Fifth = 4,
    kLeft = First, kTop = Second, kRight = Third, kBottomLeft = Fourth, kBottomRight = Fifth,
}

public enum BattleEndAwardType
{
    Coin = 0,
    LadderHonor = 1,
    CorpsScore = 2,
    LeagueScore = 3,
    // The names the ladder end panel uses.
    COIN = Coin,
    HONOUR = LadderHonor,
    CORPS_CONTRIBUTION = CorpsScore,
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
    // The names the battle panels give the same words: no word picked is the normal state, and a
    // sent word is its number 1-5 (the notice texts 4525-4529 and the minimap sign icons follow it).
    EM_TYPE_NORMAL = None,
    FIND_ME = Attack, GANK_REQUEST = Defend, ON_MY_WAY = Miss, UNDER_ATTACK = PushTower, HELP_ME = Hide,
    DropBomb = Attack, Ready = Defend, Buy = Miss, Bushes = PushTower, Watch = Hide,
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
    RankRefreshTime = 7, // the tip kinds UITipsDisplay names, after the currencies
    TacticsDesc = 8,
    MyCorpsCDTime = 9,
    OB_WarTime = 10,
    OB_EnterTime = 11,
    OB_ForBidenWord = 12,
    Gem_AttrAdd = 13,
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
