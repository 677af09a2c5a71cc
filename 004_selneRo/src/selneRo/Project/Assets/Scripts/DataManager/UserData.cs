using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The logged-in player: account, character, currencies, switches the server sends, and how
    /// far each login step has got. Currencies live in one table keyed by USERDATETYPE, so the
    /// char* properties and the property listeners read and tell the same values.
    /// </summary>
    public class UserData : TSingleton<UserData>, IDisposable
    {
        /// <summary>
        /// Currencies and owned properties. The screens spell one currency several ways; each
        /// spelling names the same value.
        /// </summary>
        public enum USERDATETYPE
        {
            USER_CREDIT = 1,
            USER_GOLD = 2,
            DT_PRESENTCREDIT = 3,
            CHAR_LUCKYSTONE = 4,
            CRYSTAL = 5,
            NEW_CRYSTAL = 6,
            DT_GOD_DIAMOND_ID = 7,
            TYPE_TOKEN = 8,
            GEM_STONE = 9,
            GOD_POWER = 10,
            MONEY_AS = 11,

            DT_CREDIT = USER_CREDIT,
            DIAMOND = USER_CREDIT,
            DIAMAOND = USER_CREDIT,
            DT_DIAMOND = USER_CREDIT,
            DT_USER_DIAMOND = USER_CREDIT,
            GOLD_COINS = USER_CREDIT,
            TICKET = USER_CREDIT,
            CHARGE = USER_CREDIT,
            E_ACCOUNT_RMBYuan = USER_CREDIT,
            GOLD = USER_GOLD,
            COIN = USER_GOLD,
            GOLD_CASH = USER_GOLD,
            DT_USER_GOLD = USER_GOLD,
            DT_MONEY = USER_GOLD,
            DT_SILVER = USER_GOLD,
            DT_GIVE_COIN_ID = USER_GOLD,
            BINDCASH = DT_PRESENTCREDIT,
            DT_CRYSTAL_ID = USER_CREDIT,
            DT_GEM_DIAMOND_ID = NEW_CRYSTAL,
            TYPE_JEWEL = NEW_CRYSTAL,
        }

        /// <summary>
        /// Bits of FunctionFlag that switch a feature on.
        /// </summary>
        public enum FunctionFlagDefine
        {
            Activity = 1,
        }

        /// <summary>
        /// The result of each login step; LoginProcessController waits while a step is in process.
        /// </summary>
        public class LoginStepData
        {
            public LoginProcessResult ServerListRet = LoginProcessResult.LPR_INPROCESS;
            public LoginProcessResult SelectServerRet = LoginProcessResult.LPR_INPROCESS;
            public LoginProcessResult GameUpdateRet = LoginProcessResult.LPR_INPROCESS;
            public LoginProcessResult GameActiveRet = LoginProcessResult.LPR_INPROCESS;
            public LoginProcessResult CreateMasterRet = LoginProcessResult.LPR_INPROCESS;
            public LoginProcessResult NewPlayerCourseRet = LoginProcessResult.LPR_INPROCESS;
            public LoginProcessResult LoginNoticeRet = LoginProcessResult.LPR_INPROCESS;
            public bool HasFinishedNewPlayerCourse = false;
        }

        /// <summary>
        /// The head frame the player shows, and the frames of each sub class he owns.
        /// </summary>
        public class ShapeFrameInfo
        {
            public TSimpleNotifier<int> UsingHeadFrame = new TSimpleNotifier<int>(0);

            private Dictionary<int, int[]> m_frameLists = new Dictionary<int, int[]>();

            /// <summary>The frames of the sub class the player owns (empty when none).</summary>
            public int[] GetFrameListByType(selneRo.Project.Assets.Scripts.Prop.GameProp.PropSubClass_Decoration type)
            {
                int[] list;
                return m_frameLists.TryGetValue((int)type, out list) ? list : new int[0];
            }

            public void SetFrameList(selneRo.Project.Assets.Scripts.Prop.GameProp.PropSubClass_Decoration type, int[] frames)
            {
                m_frameLists[(int)type] = frames ?? new int[0];
            }
        }

        public static UserData Instance
        {
            get { return TSingleton<UserData>.GetInstance(); }
        }

        private TEventDispatcher<object> m_eventDispatcher = new TEventDispatcher<object>();
        private Dictionary<USERDATETYPE, int> m_properties = new Dictionary<USERDATETYPE, int>();
        private Dictionary<USERDATETYPE, UnityAction<int, int>> m_propertyListeners = new Dictionary<USERDATETYPE, UnityAction<int, int>>();

        public LoginStepData LoginData = new LoginStepData();
        public ShapeFrameInfo ShapeFrameData = new ShapeFrameInfo();

        public bool UserLoginState = false;
        public string strLoginNotice = string.Empty;

        public int accountId;
        public int serverId;
        public int charId;
        public string charName = string.Empty;
        public int charHead;
        public int charCountry;
        public int charCreateTime;
        public int char_status;
        public string sign = string.Empty;
        public bool COUNTRY;
        public int countryChangeTimes;
        public DateTime currentLoginDateTime = DateTime.Now;
        public DateTime lastLoginDateTime = DateTime.Now;

        public int charHonorValue;
        public int charLadderValue;
        public int charLadder5v5Value;
        public int ladderTotalNum;
        public int ladder5v5TotalCount;
        public int charBattleTimes;
        public int charTaskScore;
        public int charWeekTaskScore;
        public int charWinDoubleCardCount;
        public int charGodMoney;
        public int charGodPowerMax;
        public int cloudBuyTimes;
        public int commission;
        public int employerTime;
        public int BuyPowerTime;

        public int TeachStep;
        public int FinishTeachStep;
        public int FunctionFlag;
        public int PrepareBattleIsOpen;
        public bool IsMatchingGame;
        public bool IsSignCouldStore;
        public bool OB;
        public bool HDEnable;
        public bool YuYinEnable;
        public bool YuYinOpen;
        public bool RoomYuYinOpen;
        public bool VideoColse;
        public bool GoldVideoColse;
        public bool HightVideoClose;
        public bool LocalVideoClose;
        public bool SearchVideoClose;
        public bool WebVideoColse;
        public bool NewGuildVideo;
        public bool PolishColse;
        public bool RANDOMNAME;
        public bool SwapHeroEnable;
        public bool IsPlay5v5Match;
        public bool IsPrepareBuy;
        public int RelierSign;
        public int charCreditValue;
        public int charGodValue;

        public List<int> selectedheroList = new List<int> { 0 };
        public List<int> selectedheroListskin = new List<int> { 0 };
        public List<int> selectedEnemyListSkin = new List<int>();

        public UserData()
        {
            _OnCreate();
        }

        public int charCredit
        {
            get { return GetUserProperty(USERDATETYPE.USER_CREDIT); }
            set { SetUserProperty(USERDATETYPE.USER_CREDIT, value); }
        }

        public int charGold
        {
            get { return GetUserProperty(USERDATETYPE.USER_GOLD); }
            set { SetUserProperty(USERDATETYPE.USER_GOLD, value); }
        }

        public int charLuckyStone
        {
            get { return GetUserProperty(USERDATETYPE.CHAR_LUCKYSTONE); }
            set { SetUserProperty(USERDATETYPE.CHAR_LUCKYSTONE, value); }
        }

        public int charGemStoneCount
        {
            get { return GetUserProperty(USERDATETYPE.GEM_STONE); }
            set { SetUserProperty(USERDATETYPE.GEM_STONE, value); }
        }

        public int charGodPower
        {
            get { return GetUserProperty(USERDATETYPE.GOD_POWER); }
            set { SetUserProperty(USERDATETYPE.GOD_POWER, value); }
        }

        public int charMoneyAS
        {
            get { return GetUserProperty(USERDATETYPE.MONEY_AS); }
            set { SetUserProperty(USERDATETYPE.MONEY_AS, value); }
        }

        public void setCharHead(int iconId)
        {
            charHead = iconId;
            RaiseEvent("USER_DATA_UPDATECHARINFO", this, EventArgs.Empty);
        }

        public int GetUserProperty(USERDATETYPE type)
        {
            int value;
            return m_properties.TryGetValue(type, out value) ? value : 0;
        }

        /// <summary>
        /// Stores the value and tells the type's listeners the new and the previous value.
        /// </summary>
        public void SetUserProperty(USERDATETYPE type, int value)
        {
            int last = GetUserProperty(type);
            m_properties[type] = value;
            UnityAction<int, int> listeners;
            if (last != value && m_propertyListeners.TryGetValue(type, out listeners) && listeners != null)
            {
                listeners(value, last);
            }
        }

        public void AddUserPropertyListener(USERDATETYPE type, UnityAction<int, int> listener)
        {
            UnityAction<int, int> listeners;
            m_propertyListeners.TryGetValue(type, out listeners);
            m_propertyListeners[type] = listeners + listener;
        }

        public void RemoveUserPropertyListener(USERDATETYPE type, UnityAction<int, int> listener)
        {
            UnityAction<int, int> listeners;
            if (m_propertyListeners.TryGetValue(type, out listeners))
            {
                m_propertyListeners[type] = listeners - listener;
            }
        }

        public void AddEventListener(string eventId, EventHandler<EventArgs> handler)
        {
            m_eventDispatcher.AddListener(eventId, handler);
        }

        public void RemoveEventListener(string eventId, EventHandler<EventArgs> handler)
        {
            m_eventDispatcher.RemoveListener(eventId, handler);
        }

        public void RaiseEvent(string eventId, object raiser, EventArgs args)
        {
            m_eventDispatcher.RaiseEvent(eventId, raiser, args);
        }

        public void RaiseEvent(string eventId, object raiser)
        {
            RaiseEvent(eventId, raiser, EventArgs.Empty);
        }

        /// <summary>
        /// Forgets the player, e.g. on logout; the next GetInstance starts a fresh login.
        /// </summary>
        public void Dispose()
        {
            _OnDispose();
            m_eventDispatcher.Dispose();
            m_properties.Clear();
            m_propertyListeners.Clear();
        }

        // The player's items: what the depot panel lists, read from PlayerDepot.
        /// <summary>Classes of props used in battle (the depot's competitive props page).</summary>
        private static readonly HashSet<PropClassType> s_competitiveProps = new HashSet<PropClassType>
        {
            PropClassType.SkillProp,
            PropClassType.PhysicalMedicine,
            PropClassType.MagicMedicine,
            PropClassType.Card,
            PropClassType.HeartOfIceCard,
            PropClassType.TowerCard,
            PropClassType.TowerCardChip,
        };

        /// <summary>Walks the depot items that match.</summary>
        public IEnumerator FinderItemByFun(Predicate<AbstractProp> match)
        {
            return TSingleton<PlayerDepot>.GetInstance().GetPropList(match).GetEnumerator();
        }

        /// <summary>
        /// The depot items of a page (Default: every item). A maxQuality above 0 keeps only items
        /// of that quality or lower, as the sell list asks.
        /// </summary>
        public List<AbstractProp> GetItemTypeList(DepotItemType type, int maxQuality = 0)
        {
            return TSingleton<PlayerDepot>.GetInstance().GetPropList(prop =>
                (maxQuality <= 0 || prop.Quality <= maxQuality)
                && (type == DepotItemType.Default
                    || (type == DepotItemType.CompetitiveProps) == s_competitiveProps.Contains(prop.ClassType)));
        }

        // The player's heroes, skins and weapons: heroList holds the owned heroes, CanUseHeroList those
        // the player may play now.
        /// <summary>
        /// The player's weapons, and the weapon picked for the next local (multiple challenge)
        /// fight, which the hero selection takes and clears.
        /// </summary>
        public class WeaponInfo
        {
            public int CurCombatSelectWeaponID;

            /// <summary>The ids of the weapons the player owns, in table order.</summary>
            public List<int> GetAllWeaponList()
            {
                List<int> weapons = new List<int>();
                foreach (selneRo.DataManager.WeaponData.WeaponData data in cybeZo.TSingleton<selneRo.DataManager.WeaponData.WeaponeDataManager>.GetInstance().GetAllData())
                {
                    if (data.IsOwn)
                    {
                        weapons.Add(data.ID);
                    }
                }
                return weapons;
            }
        }

        public WeaponInfo WeaponData = new WeaponInfo();
        public List<CharHeroData> heroList = new List<CharHeroData>();
        public List<CharHeroData> CanUseHeroList = new List<CharHeroData>();

        /// <summary>
        /// Walks the owned heroes that match.
        /// </summary>
        public IEnumerator FinderHeroByFun(Predicate<CharHeroData> match)
        {
            for (int i = 0; i < heroList.Count; ++i)
            {
                if (match(heroList[i]))
                {
                    yield return heroList[i];
                }
            }
        }

        /// <summary>
        /// The ids of the skins the player owns (as the server lists them), in table order.
        /// </summary>
        public List<int> GetAllSkins()
        {
            List<int> skins = new List<int>();
            foreach (selneRo.DataManager.HeroSkins.HeroSkinsData data in TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager>.GetInstance().GetAllData())
            {
                if (TSingleton<selneRo.GameLogic.Store.UserItemOwnStateMgr>.GetInstance().GetItemOwnState(Stroe.StoreItem.BelongingType.HeroSkin, data.ID))
                {
                    skins.Add(data.ID);
                }
            }
            return skins;
        }

        // The character kept on the device for offline play.
        private static string _LocalDataPath()
        {
            return Application.persistentDataPath + "/ServerConfigFiles/UserData";
        }

        /// <summary>
        /// Keeps the character for offline play: the fields as JSON, written as a string of bits
        /// with its CRC in the prefs, which StartModePanel checks before offering offline play.
        /// </summary>
        public void SaveUserLocalData()
        {
            JsonData data = new JsonData();
            data["accountId"] = accountId;
            data["serverId"] = serverId;
            data["charId"] = charId;
            data["charName"] = charName;
            data["charHead"] = charHead;
            data["charCountry"] = charCountry;
            data["charHonorValue"] = charHonorValue;
            data["charCredit"] = charCredit;
            data["charGold"] = charGold;
            byte[] bytes = Encoding.UTF8.GetBytes(data.ToJson());

            StringBuilder bits = new StringBuilder(bytes.Length * 8);
            for (int i = 0; i < bytes.Length; ++i)
            {
                bits.Append(Convert.ToString(bytes[i], 2).PadLeft(8, '0'));
            }
            string path = _LocalDataPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, bits.ToString());
            PlayerPrefs.SetString(GlobalDefine.OFFLINE_USERDATA_CRC, SevenZip.CRC.CalculateDigest(bytes, 0, (uint)bytes.Length).ToString("X"));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Loads the character kept by SaveUserLocalData, for offline play; nothing changes when
        /// there is none.
        /// </summary>
        public void ReadUserLocalData()
        {
            string path = _LocalDataPath();
            if (!File.Exists(path))
            {
                return;
            }
            string bits = File.ReadAllText(path);
            byte[] bytes = new byte[bits.Length / 8];
            for (int i = 0; i < bytes.Length; ++i)
            {
                bytes[i] = Convert.ToByte(bits.Substring(i * 8, 8), 2);
            }
            JsonData data = JsonMapper.ToObject(Encoding.UTF8.GetString(bytes));
            accountId = (int)data["accountId"];
            serverId = (int)data["serverId"];
            charId = (int)data["charId"];
            charName = (string)data["charName"];
            charHead = (int)data["charHead"];
            charCountry = (int)data["charCountry"];
            charHonorValue = (int)data["charHonorValue"];
            charCredit = (int)data["charCredit"];
            charGold = (int)data["charGold"];
        }

        // What UserData sends to and hears from the game server.
        private void _OnCreate()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_AGREE_RELIEF, _OnAgreeRelief);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_SET_COUNTRY, _OnSetCountry);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UILogic_Event_ModifyNationality, _OnModifyNationality);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_SET_CHAR_HEAD, _OnSetCharHead);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.OnSummonerIconUpdateRequest, _OnSummonerIconUpdateRequest);
        }

        private void _OnDispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_AGREE_RELIEF, _OnAgreeRelief);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_SET_COUNTRY, _OnSetCountry);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogic_Event_ModifyNationality, _OnModifyNationality);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_SET_CHAR_HEAD, _OnSetCharHead);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.OnSummonerIconUpdateRequest, _OnSummonerIconUpdateRequest);
        }

        /// <summary>
        /// Sends the disclaimers the player has agreed to (bits); the server's answer stores them.
        /// </summary>
        public void SendAgreeRelief(int sign)
        {
            JsonData req = new JsonData();
            req["sign"] = sign;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_AGREE_RELIEF, req);
        }

        private void _OnAgreeRelief(JsonData data)
        {
            RelierSign = (int)data["sign"];
            // The disclaimers' bits (MessageDisclaimerPanel.PanelType), as the cloud store and the presell ask them.
            IsPrepareBuy = (RelierSign & (int)MessageDisclaimerPanel.PanelType.Presell) != 0;
            IsSignCouldStore = (RelierSign & (int)MessageDisclaimerPanel.PanelType.Cloud) != 0;
        }

        /// <summary>
        /// The country the player picked in game (stCountryInfoParam); the server's answer sets it.
        /// </summary>
        private void _OnModifyNationality(object param)
        {
            stCountryInfoParam info = (stCountryInfoParam)param;
            JsonData req = new JsonData();
            req["countryID"] = info.countryID;
            req["costType"] = info.costType;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_SET_COUNTRY, req);
        }

        /// <summary>
        /// {result, countryID}: the new country, told to the flags; a refusal shows its error.
        /// </summary>
        private void _OnSetCountry(JsonData data)
        {
            int result = (int)data["result"];
            if (result != 0)
            {
                TSingleton<UILogicManager>.GetInstance().ShowErrorMessage(result);
                return;
            }
            charCountry = (int)data["countryID"];
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SET_COUNTRY, charCountry);
        }

        /// <summary>
        /// The head the player picked (ReqUpdateSummonerSend.SummonerSendData): a built-in one by its id, or the photo
        /// at its path, sent with it.
        /// </summary>
        private void _OnSummonerIconUpdateRequest(object param)
        {
            selneRo.RemoteScript.ReqUpdateSummonerSend.SummonerSendData head = (selneRo.RemoteScript.ReqUpdateSummonerSend.SummonerSendData)param;
            JsonData req = new JsonData();
            req["iconId"] = head.iconId;
            req["photo"] = string.IsNullOrEmpty(head.strPath) ? string.Empty : Convert.ToBase64String(File.ReadAllBytes(head.strPath));
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_SET_CHAR_HEAD, req);
        }

        /// <summary>
        /// {iconId}: the player's new head (0: refused), told to the pages that show it (they set it).
        /// </summary>
        private void _OnSetCharHead(JsonData data)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.OnSummonerIconUpdateResult, (int)data["iconId"]);
        }
    }
}
