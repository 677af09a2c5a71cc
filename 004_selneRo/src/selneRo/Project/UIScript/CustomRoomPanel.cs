using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic.UILogic;
using cybeZo;
#if GamePhone
#endif


using UnityEngine.Events;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using Voice;
using LitJson;

namespace selneRo.Project.UIScript
{
    public class CustomRoomPanel : NGUIBasePanel
    {
        public GameObject objMode_1v1;
        public GameObject objMode_2v2;
        public GameObject objMode_3v3;
        public GameObject objMode_5v5;
        public GameObject obj_OB;//观战模式

        public UILabel lbRoomID;

        //共用同一按钮
        public GameObject objStartGameBtn;
        public GameObject objReadyBtn;
        public GameObject objCloseBtn;//房间关闭按钮
        public GameObject objVS;

        //voice
        private UISprite maro;
        private UISprite marocd;
        private UISprite maroclbg;
        private UILabel marocl;

        private UISprite speaker;
        private UISprite speakercd;
        private UISprite speakerlbg;
        private UILabel speakerl;

        private static float VOICE_CD_TIME = 1.5f;
        private static Voice.VoiceCallback cb = null;

        protected override void Awake()
        {
            XDataCustomRoomPanel owner = GetComponent <XDataCustomRoomPanel>();

            if(owner != null)
            {
                enabled = owner.enabled;
                
                objMode_1v1     = owner.objMode_1v1;
                objMode_2v2     = owner.objMode_2v2;
                objMode_3v3     = owner.objMode_3v3;
                objMode_5v5     = owner.objMode_5v5;
                obj_OB          = owner.obj_OB;

                lbRoomID        = owner.lbRoomID;


                objStartGameBtn = owner.objStartGameBtn;
                objReadyBtn     = owner.objReadyBtn;
                objCloseBtn     = owner.objCloseBtn;
                objVS           = owner.objVS;
            }

            base.Awake();
        }

        protected override void Initialize()
        {
            InitButtonEvent();
        }

        private void InitButtonEvent()
        {
            UIEventListener.Get(objStartGameBtn).onClick = OnClickStartGame;
            UIEventListener.Get(objCloseBtn).onClick = OnClickClose;

            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Logic_ConnectGame_Success, _OnConnectGameSuccess);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Logic_NotifyPlayerStatus, _OnNotifyPlayerStatus);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Logic_NotifyRoomEvent, _OnNotifyRoomEvent);

            // voice init
            Transform mroTrans = transform.Find("Animation/Player/macro");
            if(mroTrans != null)
            {
                maro = mroTrans.GetComponent<UISprite>();
                marocd = transform.Find("Animation/Player/macro/Speed").GetComponent<UISprite>();
                maroclbg = transform.Find("Animation/Player/macro/LabelBg").GetComponent<UISprite>();
                marocl = transform.Find("Animation/Player/macro/Label").GetComponent<UILabel>();

                speaker = transform.Find("Animation/Player/speaker").GetComponent<UISprite>();
                speakercd = transform.Find("Animation/Player/speaker/Speed").GetComponent<UISprite>();
                speakerlbg = transform.Find("Animation/Player/speaker/LabelBg").GetComponent<UISprite>();
                speakerl = transform.Find("Animation/Player/speaker/Label").GetComponent<UILabel>();

                UIEventListener.Get(maro.gameObject).onClick = OnClickMacro;
                UIEventListener.Get(speaker.gameObject).onClick = OnClickSpeaker;

                UnityEngine.Debug.Log("UserData.GetInstance().RoomYuYinOpen......." + UserData.GetInstance().RoomYuYinOpen);
              if (VoiceMgr.HasInited && UserData.GetInstance().RoomYuYinOpen)
                {

                    VoiceMgr.GetInstance().InitVoice(maro, marocd, speaker, speakercd, false, string.Empty);
                }

                if (!VoiceMgr.HasInited || (VoiceMgr.HasInited && !UserData.GetInstance().RoomYuYinOpen))
                {
                    maro.gameObject.SetActive(false);
                    speaker.gameObject.SetActive(false);
                }
            }
        }

        protected override void OnDestroy()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Logic_ConnectGame_Success, _OnConnectGameSuccess);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Logic_NotifyPlayerStatus, _OnNotifyPlayerStatus);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Logic_NotifyRoomEvent, _OnNotifyRoomEvent);

            base.OnDestroy();
        }

        public override void Show()
        {
            base.Show();

            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            SetRoomMode();
            DisplayRoomInfo();
            SetRoomType();
        }

        void Update()
        {           
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickClose(null);
            }
        }

        void SetRoomMode()
        {
            int roomMode = -1;

            if (TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo != null)
            {
                roomMode = TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomMode;
                
                if( obj_OB != null )
                {
                    //假如是超级管理员则需要判断是否是观战模式
                    if(TSingleton<UserData>.GetInstance().OB)
                    {
                        obj_OB.SetActive((TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.OBMode == 0) ? false : true);
                    }
                    else
                    {
                        obj_OB.SetActive(false);
                    }
                }
            }
            
            if (objMode_1v1)
                objMode_1v1.SetActive(roomMode == 1 ? true : false);
            if (objMode_2v2)
                objMode_2v2.SetActive(roomMode == 2 ? true : false);
            if (objMode_3v3)
                objMode_3v3.SetActive(roomMode == 3 || roomMode == 4 ? true : false);
            if (objMode_5v5)
            {
                objMode_5v5.SetActive(roomMode == 5 || roomMode == 6 || roomMode == 7 ? true : false);

                //只有5v5时才可以进入观战模式
                if(TSingleton<UserData>.GetInstance().OB)
                {
                    if (obj_OB != null)
                    {
                        obj_OB.SetActive((TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo == null || TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.OBMode == 0) ? false : true);
                    }
                }
                else
                {
                    if (obj_OB != null)
                    {
                        obj_OB.SetActive(false);
                    }
                }                
            }
            if (maro != null)
            {
                if (VoiceMgr.HasInited && UserData.GetInstance().RoomYuYinOpen)
                {
                    VoiceMgr.GetInstance().InitVoice(maro, marocd, speaker, speakercd, true, string.Empty);
                }
            }
        }

        public override bool Hide()
        {
            if (VoiceMgr.HasInited && UserData.GetInstance().RoomYuYinOpen)
            {
                VoiceMgr vm = VoiceMgr.GetInstance();
                string strID = TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID.ToString();
                if (cb == null)
                {
                    cb = (errcode, parameters) =>
                    {
                        UnityEngine.Debug.Log("CustomRoomPanel.hide() callback" + errcode + " params = " + parameters);
                    };
                }
                vm.Leave(strID, cb);
                VoiceMgr.GetInstance().ClearMicEvent();
            }
           
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        void DisplayRoomInfo()
        {
            if (TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo == null)
            {
                return;
            }

            //Room ID
            if (lbRoomID)
            {
                lbRoomID.text = TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.RoomID.ToString();

            }
        }

        void SetRoomType()
        {
            if (TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo == null)
            {
                return;
            }

            bool bIsHost = TSingleton<RoomSystem>.GetInstance().CurrentRoom.RoomInfo.HostID == TSingleton<UserData>.GetInstance().charId;

            if (bIsHost)
            {
                if (objStartGameBtn)
                    objStartGameBtn.SetActive(true);

                if (objReadyBtn)
                    objReadyBtn.SetActive(false);
            }
            else
            {
                if (objStartGameBtn)
                    objStartGameBtn.SetActive(false);

                if (objReadyBtn)
                    objReadyBtn.SetActive(true);
            }
        }

        void OnClickStartGame(GameObject go)
        {
            TSingleton<RoomSystem>.GetInstance().CurrentRoom.RequestStartGame();
        }

        // click close button
        void OnClickClose(GameObject go)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(421), OnClickOk);
        }

        void OnClickOk()
        {
            TSingleton<RoomSystem>.GetInstance().CurrentRoom.RequestQuitRoom();
        }

        void OnClickMacro(GameObject go)
        {
              Debug.Log("CustomRoomPanel.OnClickMacro");
            VoiceMgr.GetInstance().OnClickMicro(maro, marocd, speaker, speakercd, true, string.Empty);
            
        }

        void OnClickSpeaker(GameObject go)
        {
              Debug.Log("CustomRoomPanel.OnClickSpeaker");

            VoiceMgr.GetInstance().OnClickSpeaker(maro, marocd, speaker, speakercd, true);
        }

        void _OnConnectGameSuccess(object param)
        {
            UnityEngine.Debug.Log("ExitRoom.. disconnect");
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GameSelectRole);
        }

        void _OnNotifyPlayerStatus(object param)
        {
            int status = (int)param;

            if (status == (int)EPlayerStatus.EPlayerStatus_UnReady && IsShow)
            {
                UnityEngine.Debug.Log("ExitRoom.. connect Combat");

                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GameSelectRole);
                TSingleton<RemoteManager>.GetInstance().DisposeCombatServer();
            }
        }

        void _OnNotifyRoomEvent(object param)
        {
            if (VoiceMgr.HasInited && param != null)
            {
                int roomEventType = (int)param;
                if (roomEventType == 1)
                    VoiceMgr.GetInstance().SetRoomVoiceOpen(true && UserData.GetInstance().RoomYuYinOpen);
                else
                    VoiceMgr.GetInstance().SetRoomVoiceOpen(false && UserData.GetInstance().RoomYuYinOpen);
            }
        }


    }
}
