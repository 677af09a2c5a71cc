using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.UILogic.GameHallLogic
{
    /// <summary>
    /// Newcomer tutorial state: the current step (a hundred per big step, 950 when done), the
    /// flags the tutorial panel polls, and the UI events that hand the taught buttons between
    /// the panels and the tutorial overlay. Also the new player's creation: the names the server
    /// suggests and the create request, whose answer is told as eRandomName, eCreateSuccess or
    /// eCreateFail. And the tutorial steps the player finishes (REQ_TEACH_STEP), which the server keeps and
    /// rewards.
    /// </summary>
    public class NewComerSystem : cybeZo.TSingleton<NewComerSystem>, IDisposable
    {
        public enum NewComerStep
        {
            BEGIN_STEP_4 = 400,
            BEGIN_STEP_5 = 500,
            BEGIN_STEP_6 = 600,
            C_COMPLETE_STEP_6 = 650,
            BEGIN_STEP_7 = 700,
            BEGIN_STEP_8 = 800,
            // The big step after BEGIN_STEP_8 (GetNextStep), where the guide goes on as it shows at BEGIN_STEP_8: the 5v5.
            C_BEGIN_STEP_8 = 900,
        }

        public enum NewComerTeachStep
        {
            ClickStart = 800,
        }

        /// <summary>The step the tutorial ends on.</summary>
        public const short END_STEP = 950;

        public const int MSG_NEWCOMER_NAME_LIST = 9401;
        public const int MSG_CREATE_NEWCOMER = 9402;
        public const int MSG_TEACH_STEP = 9403;

        /// <summary>
        /// The guide's events. Each step NewComerTeachPanel raises asks the screen it names for its button (the
        /// screen's "get" event); the click it then waits for is the value after it (step + 1), the same screen's
        /// "click" event. Clicks above C_BEGIN_STEP_8's number (900) are shown as a text tip, the others with the arrow.
        /// </summary>
        public enum NewComerTeachEventType
        {
            WAITING_UI = 0,
            MenuInitFinsh,                      // the hall's play button
            ClickStartButton,
            REQUEST_GET_BUTTON,                 // the mode page's training button
            REQUEST_CLICK_BUTTON,
            GetNextButton,                      // the training menu's normal training
            ClickNextButton,
            teachPVPThreeModeButton,            // the 3v3 mode
            teachPVPThreeModeClick,
            C_CLICK_RETURN,                     // the hero description's skill icon hands itself over
            KeyUp,
            teachPVPFiveModeButton,             // the 5v5 mode
            teachPVPFiveModeClick,
            MenuGetTalentButton,                // the hall's gem (inscription) button
            MenuClickTalentButton,
            TeachInsetGemButton,                // the gem page's equip button
            TeachClickInsetGemButton,
            OpenShenRongShi,                    // a gem list's group
            EquipGem_ClickOpenShenRongShi,
            EquipGem_GetGemButton,              // a gem list's gem
            EquipGem_ClickGemButton,
            TabHallMenuPintu_Back,              // the gem screen's return
            PintuPanelBackButton_Click,
            MenuMovePlayerInfoButton,           // the hall's player info button
            MenuClickPlayerInfoButton,
            CreateMaster_Select_CustomIcon,     // the create screen's portraits
            CreateMaster_Upload,
            COMPLETE_STEP_6,
            JUMP,
            RefreshStepType,
            WAITING_CREATE_BAR,
            WAITING_ROOM_START_GAME,
            WAITING_GET_REWARD,
            MENU_BAR_HEAD,
            eCreateFail,
            eCreateSuccess,
            eRandomName,
            TutorialG_FindMofaZheng = 1000,     // the gem page's page list
            TutorialG_ClickMofaZheng,
            onlyClickNationalButton,            // the player info's country flag
            onlyClickNationalCloneButton,
            ClickSelectState,                   // the country list
            ClickSelectStateButton,
            onlyClickModificationIconButton,    // the player info's portrait
            onlyClickModificationIconCloneButton,
            CreateMaster_SelUploadPic,          // the create screen's upload
            CreateMaster_Save,
            // The guide's steps (NewComerTeachPanel) and the clicks its tips name, under the screens' names.
            BEGIN_STEP_4 = MenuInitFinsh,
            WAITING_CHOOSE_GAME = ClickStartButton,
            WAITING_ROOM_CLICK_ENTER_GAME_BTN = REQUEST_GET_BUTTON,
            WAITING_CHOOSE_GAMEMODEL = REQUEST_CLICK_BUTTON,
            WAITING_TIMER_CLICK_START_GAME_BTN = GetNextButton,
            WAITING_CHOOSE_GAMELV = ClickNextButton,
            COMPLETE_BATTLE = teachPVPThreeModeButton,
            WAITING_CHOOSE_TEAM = teachPVPThreeModeClick,
            C_HALL_GO_TO_RANK_BAR = teachPVPFiveModeButton,
            WAITING_START_GAME = teachPVPFiveModeClick,
            BEGIN_STEP_7 = MenuGetTalentButton,
            C_BEGIN_STEP_8 = MenuClickTalentButton,
            C_CLICK_POINT_GEM = TeachInsetGemButton,
            C_GEMMENU_SELECT_FIRST = OpenShenRongShi,
            C_GEMMENU_SUPPORT = TutorialG_FindMofaZheng,
            C_GEMMENU_SELECT_MAT = EquipGem_GetGemButton,
            C_GEMMENU_NURTRUE = TabHallMenuPintu_Back,
            WAITING_HALL = PintuPanelBackButton_Click,
            BEGIN_STEP_8 = MenuMovePlayerInfoButton,
            C_USERDATA_SELECT_COUNTRY = onlyClickNationalButton,
            C_USERDATA_COUNTRY_1 = ClickSelectState,
            C_RANDFNAME_HOLDER = onlyClickModificationIconButton,
            RANDOM_NAME1 = CreateMaster_Select_CustomIcon,
            RANDOM_NAME2 = CreateMaster_Upload,
            COMPLETE_STEP_8 = CreateMaster_SelUploadPic,
            // The gem check page's names of the gem page's buttons.
            InsertGemTeachGetButton = TeachInsetGemButton,
            InsertGemTeachClick = TeachClickInsetGemButton,
            GetMofaZhengButton = TutorialG_FindMofaZheng,
            ClickMofaZhengButton = TutorialG_ClickMofaZheng,
            // A cancelled match pauses the guide's step and refreshes it (MatchWaitButton): the guide starts its 3v3 or
            // 5v5 part again.
            COMPLETE_STEP_3 = RefreshStepType,
        }

        private Dictionary<NewComerTeachEventType, Action<object>> m_eventListeners = new Dictionary<NewComerTeachEventType, Action<object>>();

        public short CurStep = 0;
        public bool CurStepIsFinsh = false;
        public bool CurBigStepIsFinsh = false;
        public bool CurStepPasue = false;
        public int SelectLv = 0;
        public bool isShowTPTeach = false;
        public NewComerTeachEventType CurWaittingEventType = NewComerTeachEventType.WAITING_UI;
        /// <summary>The names the server last suggested for a new player.</summary>
        public List<string> NameList = new List<string>();

        private string m_createName = string.Empty;
        private int m_createCountryID;
        private int m_createHead;

        public NewComerSystem()
        {
            HallRequest.Listen(MSG_NEWCOMER_NAME_LIST, OnNewComerNameList);
            HallRequest.Listen(MSG_CREATE_NEWCOMER, OnCreateNewComer);
            HallRequest.Listen(MSG_TEACH_STEP, OnTeachStep);
            cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.REQ_TEACH_STEP, ReqTeachStep);
        }

        public bool TeachIsEnd
        {
            get { return CurStep >= END_STEP; }
        }

        /// <summary>The big step that follows the current one (steps go by hundreds).</summary>
        public short GetNextStep()
        {
            return (short)((CurStep / 100 + 1) * 100);
        }

        public void AddEventListener(NewComerTeachEventType type, Action<object> listener)
        {
            Action<object> old;
            m_eventListeners.TryGetValue(type, out old);
            m_eventListeners[type] = old + listener;
        }

        public void RemoveEventListener(NewComerTeachEventType type, Action<object> listener)
        {
            Action<object> old;
            if (m_eventListeners.TryGetValue(type, out old))
            {
                old -= listener;
                if (old == null)
                    m_eventListeners.Remove(type);
                else
                    m_eventListeners[type] = old;
            }
        }

        public void RaiseUIEvent(NewComerTeachEventType type, object param)
        {
            Action<object> listeners;
            if (m_eventListeners.TryGetValue(type, out listeners) && listeners != null)
            {
                listeners(param);
            }
        }

        /// <summary>Asks the server for a fresh list of suggested names.</summary>
        public void ReqNewComerNameList()
        {
            HallRequest.Send(MSG_NEWCOMER_NAME_LIST, HallRequest.NewBody());
        }

        /// <summary>Asks the server to create the player under the name, head and country given.</summary>
        public void ReqCreateNewComer(stCreatePlayerParam param)
        {
            m_createName = param.name ?? string.Empty;
            m_createCountryID = param.countryID;
            m_createHead = param.iconIndex;
            JsonData body = HallRequest.NewBody();
            body["name"] = m_createName;
            body["iconIndex"] = param.iconIndex;
            body["networkType"] = param.networkType;
            body["device"] = param.device ?? string.Empty;
            body["countryID"] = param.countryID;
            body["languageType"] = param.languageType;
            HallRequest.Send(MSG_CREATE_NEWCOMER, body);
        }

        /// <summary>
        /// {names:[...]}: the list replaces the old one. The first list (none was kept before)
        /// is told as eRandomName, so the panel shows its first name; later lists only refill.
        /// </summary>
        public void OnNewComerNameList(JsonData data)
        {
            bool first = NameList.Count == 0;
            NameList = HallRequest.GetList(data, "names").ConvertAll(n => n.IsString ? (string)n : n.ToString());
            if (first && NameList.Count > 0)
            {
                RaiseUIEvent(NewComerTeachEventType.eRandomName, null);
            }
        }

        /// <summary>
        /// {result, name, charId}: 0 created the player under the name with its char id, the head and country sent
        /// (eCreateSuccess, no param); anything else is a refusal (eCreateFail with the name to put back in the field).
        /// </summary>
        public void OnCreateNewComer(JsonData data)
        {
            string name = HallRequest.GetString(data, "name", m_createName);
            if (HallRequest.GetInt(data, "result") != 0)
            {
                RaiseUIEvent(NewComerTeachEventType.eCreateFail, name);
                return;
            }
            UserData userData = cybeZo.TSingleton<UserData>.GetInstance();
            userData.charId = HallRequest.GetInt(data, "charId", userData.charId);
            userData.charName = name;
            userData.charCountry = m_createCountryID;
            userData.charHead = m_createHead;
            RaiseUIEvent(NewComerTeachEventType.eCreateSuccess, null);
        }

        /// <summary>Reports a finished tutorial step (TeachParam) to the server.</summary>
        public void ReqTeachStep(object param)
        {
            TeachParam teach = (TeachParam)param;
            JsonData body = HallRequest.NewBody();
            body["teachStep"] = teach.TeachStep;
            body["costTime"] = teach.CostTime;
            body["jumpOver"] = teach.JumpOver;
            HallRequest.Send(MSG_TEACH_STEP, body);
        }

        /// <summary>
        /// {result, teachStep, rewards[]:{itemID, count}}: what the step paid is told as REQ_TEACH_REWARD; the base
        /// tutorial's last step (TEACH.END) as REQ_TEACH_FIN.
        /// </summary>
        public void OnTeachStep(JsonData data)
        {
            List<TeachRewardData> rewards = HallRequest.GetList(data, "rewards").ConvertAll(r => new TeachRewardData { ItemID = HallRequest.GetInt(r, "itemID"), ItemCount = HallRequest.GetInt(r, "count") });
            if (rewards.Count > 0)
            {
                cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQ_TEACH_REWARD, rewards);
            }
            if (HallRequest.GetInt(data, "teachStep") == (int)TEACH.END)
            {
                cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQ_TEACH_FIN, new TeachStepParam { teachStep = (int)TEACH.END, result = HallRequest.GetInt(data, "result") });
            }
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_NEWCOMER_NAME_LIST, OnNewComerNameList);
            HallRequest.Unlisten(MSG_CREATE_NEWCOMER, OnCreateNewComer);
            HallRequest.Unlisten(MSG_TEACH_STEP, OnTeachStep);
            cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQ_TEACH_STEP, ReqTeachStep);
            NameList.Clear();
            m_eventListeners.Clear();
            CurStep = 0;
            CurStepIsFinsh = false;
            CurBigStepIsFinsh = false;
            CurStepPasue = false;
            CurWaittingEventType = NewComerTeachEventType.WAITING_UI;
        }
    }
}
