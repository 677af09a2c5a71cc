using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using selneRo;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.GameLogic.Others.HonorSystem;

public enum ItemUseState:int
{
    Unused,
    Used,
}
public enum TeachTextureMode:int
{
    Introduce,
    ShowSkill,
    TowerWarn,
    GlassWarn
}
/// <summary>
/// None is explicitly 0, so an unset value is None.
/// </summary>
public enum TeachType : int
{
    None = 0,
    UnLock,
    Goal
}
/// <summary>
/// None is 0, and the first-time entries follow from 1.
/// </summary>
public enum ButtonTeachType:int
{ 
    None=0,
    FirstStart,
    FirstPvEMenu,
    First1v1PvP,
    First2v2PvP,
    First3v3PvP,
    FirstTianTiMenu,
    First3v3TianTi,
    First5v5PvP,
    First5v5TianTi,
    First5v5PvPMenu,
    First5v5NewPvP,
    FirstRoomMenu,
    ByPass
}

/// <summary>
/// The static fields are shared by all DragonInstance values, and the struct itself holds no data.
/// Both ids start at 0.
/// </summary>
public struct DragonInstance
{
	public static int smallDragonInstanceId = 0;
	public static int largeDragonInstanceId = 0;
}

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// None is last (3), so an unset value reads as Common, not None.
    /// </summary>
    public enum InfoModeMenuType
    {
        Common,
        Rank3V3,
        Rank5V5,
        None
    }
}
public enum TouchState
{
    TouchUp,
    TouchDown,
    TouchDrag
}
public enum AnimState
{
    Hide,
    Normal,
    CD
}
public enum BackHomeState
{
    None,
    Show,
    Hide
}
public enum MapType
{
    All,
    ThreeVsThree,		//三v三
    ProThreeVsThree,	//超凡三v三
    FiveVsFive,			//五v五..
    ProFiveVsFive,		//超凡五v五
    WCA,
    FPL,
    NEST,
    GOLD,
    EST,
}
public enum SetterEnum
{
    /// <summary>
    /// Numbering starts at 1 (MIDDLE 2, HIGH 3, OTHER 4), so default(SetterEnum), which is 0,
    /// matches no member.
    /// </summary>
    LOW = 1,
    MIDDLE,
    HIGH,
    OTHER
}
public enum SkillPressEffect
{
    PRESS_NONE,
    PRESS_LINE,
    PRESS_SECTOR,
    PRESS_RECT,
    PRESS_CIRCLE,
    PRESS_MOVE,
    PRESS_GROUP
}

public enum GemPage
{
    None,
    PageList,   // 列表
    Upgrade,    // 升级
    Decompose,  // 分解
    Recommend,  // 推荐
    Talent,     // 宫殿 天赋
    WeaponRebuild, // 英雄武装重建
    PrepareBattle, // 备战页面
    BatchFusion, //批量合成
    Equip,      //圣物装备
    Fusion,     //合成
    Polish     //抛光
}

public enum GemPanelType
{
    Default,
    League,
    // The player's own gem pages (not a league's).
    Single = Default,
}
/// <summary>
/// None is 4, so the default value is RecruitPanel.
/// </summary>
public enum RecruitMenuStatues
{
    RecruitPanel,
    RecruitFriendPanel,
    RecruitTaskPanel,
    RecruitStorePanel,
    None
}
public enum PrepareBattleBagStatues
{
    Normal,
    Del
}
public enum TimeSort
{
    Up,
    Down,
}

public struct FlashCD
{
	public float CDTime;
}
public enum EFowClientType
{
	Player,
	Enemy,
	AIObject,
	EnemyTower
}
namespace selneRo.Project.UIScript
{
    //HerosPanel中的页面
    public enum HeroManagePageState
    {
        Default,
        Rune,
        Talent,
        Weapon,
        Skill,
        Skin
    }
}
namespace selneRo.Project.Assets.GameScripts.UIScript.BattleStage.SkillButtonObj.SkillButtonState
{
    public enum HeroModelType : int
    {
        Normal_Type = 0,	//英雄正常原画
        Cding_Type,		//英雄技能CD状态
        Active_Type,		//英雄技能Active状态
        PushDown_Type,	//点击技能的中间状态
        JoyStick_Type,	//特殊技能使用状态

        /// <summary>
        /// Type_Max is set to 8, not the count of named states (5), so values 5 to 7 have no name.
        /// </summary>
        Type_Max = 8		//英雄技能状态总数
    };
}
public enum DirectionType
{
    left,
    right,
}
public enum ViewType
{
    AutomaticView,
    HandView
}
public struct TalentItemInfo
{
    public int talentID;
    public HeroTalentState talentItemState;
}
namespace selneRo.Project.UIScript
{
    public enum AmuletPanelTag
    {
        Amulet,
        Melt,
    }
    //FriendListPanel中的状态
   public  enum FriendsUIState
    {
        None,
        MyFriends,
        AddFriends,
        GroupMode,
        NearFriends
    }
    //LoginPanel中的状态

    public enum LoginCountryState
    {
        None,
        CreateMaster,
        CharInfoData,
        MenuPanel,
    }
}
namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Members without a value continue from the previous one, so KingsSkin is 2 and KingFrame is
    /// 4. Inserting a member among them shifts the later numbers, while the explicit values stay
    /// fixed.
    /// </summary>
    public enum PackageType
    {
        None,                   //  0：不知道
        AccumulateAward = 1,  //  累计奖励  
        KingsSkin,              //  2：帝王霸主礼包    
        ChargeActivity,         //  3：充值活动
        KingFrame,              //  4：王者荣誉蓝框
        TempTextureActivity = 60,//  60：临时图片活动
        TempActivity=80,        //  80.临时活动
        OperatorActivity=100,   // 100:运营活动
        No_OperatorActivity=900, //900：除运营以外的活动
        DiscountCommodity=1000,  //1000:折扣商品
        WeekFreeHero=1001,    //1001: 英雄周免    //增加对周免的包的判断
        Presell=1002,       //  1002: 限时预售
        TempPresell = 1003,       //  1003: 限时预售临时
    	ManyTextures =1004, // 1004:多图展示
        StoreRecommend=1005,// 1005：商城推荐礼包
        FreedomLeague  = 1006,//1006:自选联赛礼包
    	ActivityCode = 9999,//9999:活动码
        // Other spellings of the pages above: the kings skin page, the sign-in (accumulate) page
        // and the online gift (charge activity) page.
        Skin = KingsSkin,
        Sign = AccumulateAward,
        OnlineGift = ChargeActivity,
        // The kings activity panel's names: the pharaoh page is the kings skin page (skin bought
        // through the store), the profile skin page is the king frame page (head frame).
        KingsPharah = KingsSkin,
        ProfileSkin = KingFrame,
    };
}
public enum ChargeAwardItemState
{
    CanGet =0,
    CannotGet=1,
    Got=2
};
/// <summary>
/// None is 8, so the default value is PlayVideo.
/// </summary>
public enum VideoButtonStatuesType
{
    PlayVideo = 0,
    PayMoneyPlay,
    PayMoneyDownLoad,
    DownLoad,
    DownLoadProgress,//显示进度
    Delete,
    Playing,
    DownLoadingProgress,
    None
}
/// <summary>
/// None is 5, so the default value is HotMatch.
/// </summary>
public enum VideoHallMenuType
{
    HotMatch,
    HightLevelVideo,
    LocalVideo,
    SearchVideo,
    InteractionVideo,
    None,
}
namespace selneRo.Project.UIScript
{
    public enum SearchPanelType
    {
        SearchMenuPane,
        SerachVideoListPanel,
    }
}
public enum GroupPlayerState
{
    None,
    Waitting,
    Ready
}
public enum BattleAlarmType
{
    /// <summary>
    /// Numbering starts at 1, so a zero value is not a named alarm.
    /// </summary>
    Attack=1,
    Defend=2,
}
namespace selneRo.Project.UIScript
{
    public enum BPI_StateType
    {
        None,
        BanState,
        SelectState,
        Finish
    }
    public enum BanTips_StateType
    {
        None,
        BanState,
        SelectState,
        Finish
    }
    /// <summary>
    /// none is 2, so the default value is All.
    /// </summary>
    public enum BattleInfoCountSwitchType
    {
        All,
        Current20,
        none
    }
    public interface IUIItemHighLight
    {
        bool IsSelected
        {
            set;
            get;
        }
    }
    public enum RoomListPage
    {
        None,
        NormalRoomPage,
        FriendRoomPage,
    }

	public enum RoomSlotUIStateType
	{
		None,
		HostSlot,
		HostMode_GuestSlot_HasPlayer,
		HostMode_GuestSlot_NoPlayer,
		GuestMode_GuestSlot_HasPlayer,//客队的房主和房客都唯一
		GuestMode_GuestSlot_NoPlayer,
		/// <summary>
		/// Max equals 6, the number of states before it, counting None.
		/// </summary>
		Max
	}
    public enum TreasureResultHideType
    {
        Hide,
        HideAndRequest,
        // TreasurePanel's spelling: closed with no new draw pending, so its loading mask goes too
        HideAll = Hide,
    }
    
    /// <summary>
    /// None is 2, so the default value is AccountInfo.
    /// </summary>
    public enum TabMenuType
    {
        AccountInfo,
        BattleInfo,
        None,
    }
    /// <summary>
    /// none is 4, so the default value is DownLoad.
    /// </summary>
    public enum ButtonStatues
    {
        DownLoad,
        DownLoading,
        Play,
        Cancel,
        none
    }
    
    public struct BattleEndRewardItemData
    {
        public int ItemID;
        public int ItemCount;   
    }
    
    public struct AwardContentParam
    {
        public int ItemID;
        public int ItemCount;
        public bool HasTimeLimit;
        public string TimeLimit;
    }
    public struct HonorItemParam
    {
        public PlayerRankTypeDefine type;
        public PlayerHonorInfo data;
    }
    public enum CharInfoPage
    {
        None,
        Data,
        Hero,
        Friends,
        Battle,
        Bj
    }
    public enum MenuType
    {
        None = -1,
        Mode,
        Inscription,
        Talent,
        Honor,
        Store,
        Userinfo,
        HeroHost,
    }
    public struct AttributeStringContent
    {
        public string Name;
        public string Value;
    }
    /// <summary>
    /// Default is 2, so an unset value is Normal, not Default.
    /// </summary>
    public enum DepotItemState
    {
        Normal,
        Sell,
        Default,
    }
    /// <summary>
    /// This uses the same numbering as DepotItemState, so an unset value is Normal.
    /// </summary>
    public enum DepotPanelState
    {
        Normal,
        Sell,
        Default,
    }
    public struct ShapeFrameItemParam
    {
        public selneRo.Project.Assets.Scripts.Prop.GameProp.PropSubClass_Decoration frameType;
        public int frameID;
    }
}
namespace selneRo.Project.BattleView
{
        /// <summary>
        /// Number is 1 and Percent is 2; 0 is unnamed.
        /// </summary>
        public enum CalculateMode
    {
        Number = 1,//所有的数量描述
        Percent,//百分比数值

    }
    /// <summary>
    /// BasicAttr is 1, CurrentAttr 2 and EquipAttr 3; 0 is unnamed.
    /// </summary>
    public enum AddAspect
    {
        BasicAttr = 1,
        CurrentAttr,
        EquipAttr,
    }
}
namespace Voice
{
    /// <summary>
    /// Init and SetUserId take the user id as an int, while Join takes it as a string.
    /// </summary>
    public interface IVoice
    {
        //初始化时userid为0
        void Init(int userid);

        void Uninit();

        //使用移动流量
        void UseMobileNetwork(bool use);

        void SetCallback();

        //userid不为0
        void Join(string roomId, string userid);

        void Leave(string roomId);

        void SetMicrophoneMute(bool value);

        void SetSpeakerMute(bool value);

        bool GetMicrophoneMute();

        bool GetSpeakerMute();

        void SetUserId(int userid);

        bool IsInConference();
    }

    public delegate void VoiceCallback(int errcode, string parameters);
    
    public delegate UISprite MicStatusCallback(string userid);
    //这个代理UI去设置
}
#if !LITJSON_PACKAGE
namespace LitJson
{
    /// <summary>
    /// None is 0, so an unset type reads as None.
    /// </summary>
    public enum JsonType
    {
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
#endif
#if !YOUME_SDK
namespace YouMe
{
    public enum YouMeEvent
    {
        YOUME_INIT_OK,
        YOUME_INIT_NOK
    }
    public enum ConferenceState
    {
        STATE_CONNECTING,
        STATE_CONNECTED,
        STATE_TERMINATING,
        STATE_TERMINATED,
    }
    public enum YouMeCallEvent
    {
        YOUME_CALL_INCOMING,   // 来电事件，随后将振铃，当主叫显示正在呼叫，被叫端有来电响铃。
        YOUME_CALL_INPROGRESS, // 呼叫事件，消息来自主叫，被叫的反馈状态。如主叫将收到呼叫正在进行状态的反馈。
        YOUME_CALL_RINGING,    // 振铃事件，有时可能会跳过，直接转向YOUME_CALL_CONNECTED，视用户定制的配置而定。当主叫显示对方振铃，被叫端被响铃，表示被叫端已响铃。
        YOUME_CALL_CONNECTED,  // 通话接通事件，表示主叫被叫已接通，文字和语音消息服务已开启正常服务。
        YOUME_CALL_TERMWAITING,// 呼叫状态，通常无特定显示。
        YOUME_CALL_TERMINATED, // 通话结束事件,通话结束状态。
        YOUME_CALL_FAILED,     // 通话失败事件。
    }
}
#endif
namespace Assets.GameScripts.Others
{
    public delegate int IUpdateProgress(int state, int progress);

}
public  enum  MessageTipType
{
    Default,
    Long,
    Nothing
}
public struct chatMessageParam
{
    public int strID;
    public string msg;
}
#if !LITJSON_PACKAGE
	namespace LitJson
	{
		/// <summary>
		/// The non-generic form works on object and is internal; the generic form below is the
		/// public, typed variant.
		/// </summary>
		internal delegate object ImporterFunc (object input);
		public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
		public delegate IJsonWrapper WrapperFactory ();
	}
#endif
public enum SystemMessageType
{
	Default,
	Special
}
namespace LitJson
{
	internal enum Condition {
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
namespace LitJson
{

	/// <summary>
	/// IsField tells whether Info is a field or a property, and Type is that member's type.
	/// </summary>
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
}
#if !LITJSON_PACKAGE
namespace LitJson
{
    
    /// <summary>
    /// This combines the list and dictionary interfaces so one value can be an array or an object.
    /// The Is flags and GetJsonType tell which it is, and the Get and Set pairs read or write the
    /// scalar.
    /// </summary>
    public interface IJsonWrapper : IList, ICollection, IDictionary,
                                    IEnumerable, IOrderedDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }
        
        bool   GetBoolean ();
        double GetDouble ();
        int    GetInt ();
        JsonType GetJsonType ();
        long   GetLong ();
        string GetString ();
        
        void SetBoolean (bool val);
        void SetDouble (double val);
        void SetInt (int val);
        void SetJsonType (JsonType type);
        void SetLong (long val);
        void SetString (string val);
        
        string ToJson ();
        void   ToJson (JsonWriter writer);
    }
	
}
#endif
#if !LITJSON_PACKAGE
namespace LitJson
{
    
    public enum JsonToken
    {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }
}
#endif
namespace LitJson
{

	/// <summary>
	/// None starts at UInt16.MaxValue + 1 (65536), so every parser token lies above any char value
	/// (0 to 65535). An int can then hold either one without collision; for example, Number is
	/// 65537.
	/// </summary>
	internal enum ParserToken {
		// Parser Stack-only tokens
		None      = System.UInt16.MaxValue + 1,
		Number,
		True,
		False,
		Null,
		CharSeq,
		Char,
		Text,
		Object,
		ObjectPrime,
		Pair,
		PairRest,
		Array,
		ArrayPrime,
		Value,
		ValueRest,
		String,

		End,
		Epsilon
	}
}
namespace LitJson
{

	#region Exporter delegates
	/// <summary>
	/// This pairs an internal object form with a public typed form, as the importer delegates do.
	/// </summary>
	internal delegate void        ExporterFunc (object obj, JsonWriter writer);
	public delegate      void        ExporterFunc<T>  (T obj, JsonWriter writer);
	#endregion
}
