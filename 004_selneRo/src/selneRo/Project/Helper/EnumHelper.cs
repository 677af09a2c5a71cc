/*
 * Maps game enums and numeric codes to display text or icon sprite names. Text comes from two
 * string tables, UIHelper.getString and UIStringHelper.GetUIStringInfo, looked up by fixed ids,
 * while icon names are returned as literals. Most methods yield string.Empty for an unmapped
 * input. BossBuffTips instead still looks up id 0, and OperatorActivityItemButtonDesc falls back
 * to 4605. The PropClassType overloads let prop classes reach the same icon names as their
 * dedicated enums.
 */
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.Prop;
using GameProp = selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.GameLogic.GameHallLogic.Chip;

namespace selneRo.Project.Helper
{
    /// <summary>
    /// Static helpers only; the class holds no state.
    /// </summary>
    public class EnumHelper
    {
        /// <summary>
        /// My corps' sign-up check of a league match (LeagueMatchInfo.curCorpsCheck): 2 once approved.
        /// </summary>
        public enum MatchCheck
        {
            AuditThrough = 2,
        }

        /// <summary>
        /// The switch picks a string-table id per status. The format string with a lone {0} returns
        /// the looked-up text unchanged, and any other status returns string.Empty.
        /// </summary>
        public static string FriendStatusToString(FriendStatus state)
        {
            string stateString = string.Empty;

            switch (state)
            {
                case FriendStatus.FS_Idle:
                    stateString = string.Format("{0}", UIHelper.getString(244));
                    break;
                case FriendStatus.FS_Adventure:
                    stateString = string.Format("{0}", UIHelper.getString(245));
                    break;
                case FriendStatus.FS_Mine:
                    stateString = string.Format("{0}", UIHelper.getString(246));
                    break;
                case FriendStatus.FS_Battle:
                    stateString = string.Format("{0}", UIHelper.getString(247));
                    break;
            }

            return stateString;
        }

        /// <summary>
        /// Reuses the friend-status ids: OFFLINE shows text 244 like FS_Idle, ONLINE shows 245 like
        /// FS_Adventure, and IN_BATTLE shows 247 like FS_Battle. No member state maps to 246, and
        /// any other state returns string.Empty.
        /// </summary>
        public static string CorpsMemberStateToString(CorpsDefine.MemberState state)
        {
            string stateString = string.Empty;

            switch (state)
            {
                case CorpsDefine.MemberState.OFFLINE:
                    stateString = UIHelper.getString(244);
                    break;
                case CorpsDefine.MemberState.ONLINE:
                    stateString = UIHelper.getString(245);
                    break;
                case CorpsDefine.MemberState.IN_BATTLE:
                    stateString = UIHelper.getString(247);
                    break;
            }

            return stateString;
        }

        /// <summary>
        /// Corps types are looked up in the UIStringHelper table. Any type other than the two
        /// listed returns string.Empty.
        /// </summary>
        public static string CorpsTypeToString(CorpsDefine.CorpsType type)
        {
            string s = string.Empty;
            switch (type)
            {
                case CorpsDefine.CorpsType.CT_NORMAL:
                    s = UIStringHelper.GetUIStringInfo(4108);
                    break;
                case CorpsDefine.CorpsType.CT_HEAVEN:
                    s = UIStringHelper.GetUIStringInfo(4109);
                    break;
            }

            return s;
        }

        /// <summary>
        /// Ranks map to ids 4123 to 4125, highest rank first. An unlisted status returns
        /// string.Empty.
        /// </summary>
        public static string CorpsMemberStatusToString(CorpsDefine.MemberStatus status)
        {
            string s = string.Empty;
            switch(status)
            {
                case CorpsDefine.MemberStatus.KING_LEADER:
                    s = UIStringHelper.GetUIStringInfo(4123);
                    break;
                case CorpsDefine.MemberStatus.MINISTER:
                    s = UIStringHelper.GetUIStringInfo(4124);
                    break;
                case CorpsDefine.MemberStatus.ORDINARY:
                    s = UIStringHelper.GetUIStringInfo(4125);
                    break;
            }

            return s;
        }

        /// <summary>
        /// Maps a boss effect id to a tip id from 4507 to 4514. An effect id that is not listed
        /// leaves id at 0 and still calls GetUIStringInfo(0), so unknown effects get whatever that
        /// lookup returns for 0.
        /// </summary>
        public static string BossBuffTips(int effectId)
        {
            int id = 0;
            switch(effectId)
            {
                case 47009011:
                    id = 4507;
                    break;
                case 47005011:
                    id = 4508;
                    break;
                case 47011011:
                    id = 4509;
                    break;
                case 47007011:
                    id = 4510;
                    break;
                case 47001011:
                    id = 4511;
                    break;
                case 47003011:
                    id = 4512;
                    break;
                case 47012011:
                    id = 4513;
                    break;
                case 47013011:
                    id = 4514;
                    break;
            }

            return UIStringHelper.GetUIStringInfo(id);
        }

        public static string OperatorActivityItemButtonDesc(ButtonJumpType type)
        {
            // 4605 is the starting value, so unlisted jump types give the same text as the five
            // cases that set 4605 explicitly. Only Activity (4601), Pay (4602) and Vip (4606)
            // differ.
            int id = 4605;
            switch(type)
            {
                case ButtonJumpType.ButtonJumpTypeActivity:
                    id = 4601;
                    break;
                case ButtonJumpType.ButtonJumpTypePay:
                    id = 4602;
                    break;
                case ButtonJumpType.ButtonJumpTypeForge:
                    id = 4605;
                    break;
                case ButtonJumpType.ButtonJumpTypeGemStone:
                    id = 4605;
                    break;
                case ButtonJumpType.ButtonJumpTypeNewHero:
                    id = 4605;
                    break;
                case ButtonJumpType.ButtonJumpTypeShop:
                    id = 4605;
                    break;
                case ButtonJumpType.ButtonJumpTypeTreasure:
                    id = 4605;
                    break;
                case ButtonJumpType.ButtonJumpTypeVip:
                    id = 4606;
                    break;
            }

            return UIStringHelper.GetUIStringInfo(id);
        }

        /// <summary>
        /// Only PT_MVP has a sprite name; PT_NULL and every other value give string.Empty.
        /// </summary>
        public static string BattlePraiseName(PraiseType type)
        {
            string s = string.Empty;
            switch(type)
            {
                case PraiseType.PT_NULL:
                    s = string.Empty;
                    break;
                case PraiseType.PT_MVP:
                    s = "Mvp_1";
                    break;
                default:
                    s = string.Empty;
                    break;
            }

            return s;
        }

        /// <summary>
        /// Levels 1 to 5 map in order to ids 312 to 316, e.g. level 3 gives 314. Any other level,
        /// including 0 or a negative one, returns string.Empty without a lookup.
        /// </summary>
        public static string GemLevelName(int level)
        {
            int id = 0;
            switch (level)
            {
                case 1:
                    id = 312;
                    break;
                case 2:
                    id = 313;
                    break;
                case 3:
                    id = 314;
                    break;
                case 4:
                    id = 315;
                    break;
                case 5:
                    id = 316;
                    break;
                default:
                    id = 0;
                    break;
            }

            if(id > 0)
            {
                return UIStringHelper.GetUIStringInfo(id);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Literal sprite names per chip type; an unlisted type gives string.Empty.
        /// </summary>
        public static string ChipIconName(ChipType type)
        {
            switch(type)
            {
                case ChipType.eHeroChip:
                    return "Hero1";
                case ChipType.eSkinChip:
                    return "Skin1";
                case ChipType.eWeaponChip:
                    return "Weapons1";
                case ChipType.eTalentChip:
                    return "Talent1";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The icon of a chip prop, by its class (the four chip classes the award templates know).
        /// </summary>
        public static string ChipIconName(GameProp.PropClassType type)
        {
            // Resolves the prop class through ChipTypeOf, then reuses the icon names of the
            // ChipType overload.
            return ChipIconName(ChipTypeOf(type));
        }

        /// <summary>
        /// The chip kind a chip prop class stands for; All for a class that is no chip.
        /// </summary>
        public static ChipType ChipTypeOf(GameProp.PropClassType type)
        {
            switch (type)
            {
                case GameProp.PropClassType.HeroChip:
                    return ChipType.Hero;
                // Equipment chips and fashion chips both count as skin chips.
                case GameProp.PropClassType.EquipmentChip:
                case GameProp.PropClassType.FashionChip:
                    return ChipType.Skin;
                case GameProp.PropClassType.GodWeaponChip:
                    return ChipType.Weapon;
                case GameProp.PropClassType.TalentStoneCoreChip:
                    return ChipType.HeroTalentChip;
                default:
                    return ChipType.All;
            }
        }

        /// <summary>
        /// Icon sprite per currency kind of user data. The PropClassType overload below returns the
        /// same three names for the matching prop classes.
        /// </summary>
        public static string MoneyIcon(UserData.USERDATETYPE type)
        {
            switch(type)
            {
                case UserData.USERDATETYPE.GOLD:
                    return "Icon_coin";
                case UserData.USERDATETYPE.CRYSTAL:
                    return "Icon_crystal";
                case UserData.USERDATETYPE.NEW_CRYSTAL:
                    return "Icon_NewCrystal";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Sub-classes 1 to 4 map to ids 96 to 99, e.g. 2 gives 97. Other values return
        /// string.Empty without a lookup.
        /// </summary>
        public static string GemTypeName(int gemSubClass)
        {
            int id = 0;
            switch(gemSubClass)
            {
                case 1:
                    id = 96;
                    break;
                case 2:
                    id = 97;
                    break;
                case 3:
                    id = 98;
                    break;
                case 4:
                    id = 99;
                    break;
                default:
                    id = 0;
                    break;
            }

            return id > 0 ? UIStringHelper.GetUIStringInfo(id) : string.Empty;
        }

        /// <summary>
        /// Uses the same names as the USERDATETYPE overload, keyed here by prop class. Other
        /// classes give string.Empty.
        /// </summary>
        public static string MoneyIcon(GameProp.PropClassType moneyType)
        {
            switch(moneyType)
            {
                case GameProp.PropClassType.GOLD:
                    return "Icon_coin";
                case GameProp.PropClassType.CRYSTAL:
                    return "Icon_crystal";
                case GameProp.PropClassType.NEW_CRYSTAL:
                    return "Icon_NewCrystal";
                default:
                    return string.Empty;
            }
        }
    }
}
