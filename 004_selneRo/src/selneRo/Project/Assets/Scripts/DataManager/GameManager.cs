using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.RemoteScript.DataMgr;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Starts and stops a game session: builds the managers, loads the local data (at once or a
    /// table a frame), asks the game server for the player's data, drives the connections each
    /// frame and logs the player out.
    /// </summary>
    public class GameManager : TSingleton<GameManager>, IDisposable
    {
        private bool m_logined = false;
        private bool m_isLogOut = false;

        public bool Logined { get { return m_logined; } }
        public bool IsLogOut { get { return m_isLogOut; } }

        /// <summary>
        /// The local tables, loaded in this order.
        /// </summary>
        private List<Action> m_dataLoaders = new List<Action>()
        {
            () => TSingleton<SystemSettingManager>.GetInstance().ReadSetting(),
            () => TSingleton<XmlDataManager>.GetInstance(),
        };

        public void InitGame()
        {
            m_logined = false;
            m_isLogOut = false;
            TSingleton<ServerInfoManager>.GetInstance();
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_USER_DATA, _OnUserData);
            TSingleton<RemoteDataMgr>.GetInstance();
            TSingleton<UserData>.GetInstance();
            // The combat server sends the prepare list unasked: its handlers listen from the start.
            TSingleton<selneRo.GameLogic.GameHallLogic.PreBattle.PreBattlePrepareSystem>.GetInstance();
            // The game server sends the depot after the game login, and a match's hero selection, unasked.
            TSingleton<PlayerDepot>.GetInstance();
            TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.SelectHeroSystem>.GetInstance();
            // And the hall's activities, tasks and sign-in after the game login (the menu and the daily tasks read the
            // tasks' score threshold as they start).
            TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.GetInstance();
            // The login's end asks for the cloud store, whose items decide whether the store shows its cloud tab.
            TSingleton<selneRo.GameLogic.Others.CloudSystem.CloudSystem>.GetInstance();
            // The game login's other notices, sent once and never asked again: the items owned, gems and pages, polish
            // prices and league gems, hero talents and stars, chips, charge info, month cards, amulets, corps, mails,
            // league tickets, store recommendations, closed room kinds and head frames; and after a match the ban-pick's.
            TSingleton<selneRo.GameLogic.Store.UserItemOwnStateMgr>.GetInstance();
            TSingleton<selneRo.GameLogic.Store.TimeLimitItemMgr>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.GemSystem.GemSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.TalentSystem.TalentSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.GameHallLogic.Chip.ChipSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.ChargeSystem.ChargeSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.MonthCardSystem.MonthCardSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.AmuletSystem.AmuletSystemMgr>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.CorpsSystem.CorpsSystem>.GetInstance();
            TSingleton<MailSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.Others.LeagueSystem.LeagueSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.Store.StoreSystem>.GetInstance();
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FriendHelper).TypeHandle);
            TSingleton<selneRo.GameLogic.Others.ShapeFrameSystem.ShapeFrameSystem>.GetInstance();
            TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroSystem>.GetInstance();
            // Invites come unasked (6002), kept for the hall's invite messages.
            TSingleton<selneRo.Project.Assets.Scripts.DataManager.Friend.MsgInviteDataMgr>.GetInstance();
        }

        public void InitData()
        {
            for (int i = 0; i < m_dataLoaders.Count; ++i)
            {
                m_dataLoaders[i]();
            }
        }

        /// <summary>
        /// Loads the local tables one a frame, so the loading screen keeps moving.
        /// </summary>
        public IEnumerator SynInitData()
        {
            for (int i = 0; i < m_dataLoaders.Count; ++i)
            {
                m_dataLoaders[i]();
                yield return null;
            }
        }

        /// <summary>
        /// Asks the game server for the player's data; the answer logs the player in.
        /// </summary>
        public void ReqUserData()
        {
            UserData user = TSingleton<UserData>.GetInstance();
            JsonData req = new JsonData();
            req["accountId"] = user.accountId;
            req["serverId"] = user.serverId;
            TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_GAME, (int)RemoteManager.MessageId.REQ_USER_DATA, req);
        }

        private void _OnUserData(JsonData data)
        {
            UserData user = TSingleton<UserData>.GetInstance();
            user.charId = (int)data["charId"];
            user.charName = (string)data["charName"];
            user.charHead = (int)data["charHead"];
            user.charCountry = (int)data["charCountry"];
            user.COUNTRY = (bool)data["COUNTRY"];
            user.charHonorValue = (int)data["charHonorValue"];
            user.charCredit = (int)data["charCredit"];
            user.charGold = (int)data["charGold"];
            user.charTaskScore = (int)data["charTaskScore"];
            user.charBattleTimes = (int)data["charBattleTimes"];
            // The switches the server sets (FunctionFlagDefine bits: the activity code, the accelerator; voice in battle and
            // in rooms) and the ranked scores and games the profile and the battle's end show.
            user.FunctionFlag = HallRequest.GetInt(data, "FunctionFlag");
            user.YuYinEnable = HallRequest.GetBool(data, "YuYinEnable");
            user.YuYinOpen = HallRequest.GetBool(data, "YuYinOpen");
            user.RoomYuYinOpen = HallRequest.GetBool(data, "RoomYuYinOpen");
            user.charLadderValue = HallRequest.GetInt(data, "charLadderValue");
            user.charLadder5v5Value = HallRequest.GetInt(data, "charLadder5v5Value");
            user.ladderTotalNum = HallRequest.GetInt(data, "ladderTotalNum");
            user.ladder5v5TotalCount = HallRequest.GetInt(data, "ladder5v5TotalCount");
            // Whether a teammate's hero may be swapped in the ban-pick (its seats show the swap button).
            user.SwapHeroEnable = HallRequest.GetBool(data, "swapHeroEnable");
            user.charWinDoubleCardCount = (int)data["charWinDoubleCardCount"];
            user.cloudBuyTimes = HallRequest.GetInt(data, "cloudBuyTimes");
            // When my char was created and till when a recruiter's code is taken (seconds since ServerTime.minTime).
            user.charCreateTime = HallRequest.GetInt(data, "charCreateTime");
            user.employerTime = HallRequest.GetInt(data, "employerTime");
            // A player with no character yet creates one and takes the newcomer course; the notice shows when there is one.
            user.LoginData.CreateMasterRet = user.charId == 0 ? LoginProcessResult.LPR_SUCCESS : LoginProcessResult.LPR_FAILED;
            user.LoginData.NewPlayerCourseRet = user.LoginData.CreateMasterRet;
            user.LoginData.LoginNoticeRet = user.strLoginNotice != string.Empty ? LoginProcessResult.LPR_SUCCESS : LoginProcessResult.LPR_FAILED;
            if (!m_logined)
            {
                // The tutorial goes on from the step the server kept, a finished one, as after a training's return to
                // the hall (BattleTeachAdvanceOp._ReturnHall).
                NewComerSystem newComer = TSingleton<NewComerSystem>.GetInstance();
                newComer.CurStep = (short)HallRequest.GetInt(data, "teachStep");
                newComer.CurBigStepIsFinsh = true;
            }
            user.UserLoginState = true;
            m_logined = true;
            m_isLogOut = false;
            user.SaveUserLocalData();
            user.RaiseEvent("USER_DATA_UPDATECHARINFO", user, EventArgs.Empty);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyUserData, null);
        }

        public void FixedUpdate()
        {
            TSingleton<RemoteManager>.GetInstance().Update();
        }

        /// <summary>
        /// Drops the connections and the player's data; Logic_UserLogout then has the UI clear
        /// its screens and start the login again.
        /// </summary>
        public void UserLogOut()
        {
            m_isLogOut = true;
            m_logined = false;
            TSingleton<RemoteManager>.GetInstance().Dispose();
            TSingleton<UserData>.Destory();
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Logic_UserLogout, null);
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_USER_DATA, _OnUserData);
            TSingleton<RemoteManager>.GetInstance().Dispose();
            m_logined = false;
        }
    }
}
