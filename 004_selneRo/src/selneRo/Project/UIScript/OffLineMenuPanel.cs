/*
 * Offline main menu panel. Awake copies the button list and an effect object from
 * XDataOffLineMenuPanel, and Start binds each button by its position in that list. The buttons
 * open the offline PvE room, show a notice, switch to the replay state, or load the teaching or
 * show map through the loading state. The return button raises a UI event, tears down sound
 * objects and loads the video scene after a one-second delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class OffLineMenuPanel : NGUIBasePanel
	{
        public GameObject ReturnBtn;

        public static UIAtlas CountryAtlas;

        private List<GameObject> objButtons;
        private GameObject effect;
        /// <summary>
        /// Guards OnClickReturn so the delayed scene load starts at most once per panel instance.
        /// </summary>
        private bool hasReturn;

        protected override void Awake()
        {
            XDataOffLineMenuPanel data = GetComponent<XDataOffLineMenuPanel>();
            if(data != null)
            {
                objButtons = data.objButtons;
                this.enabled = data.enabled;
                this.effect = data.effect;
            }
            // Reset on every Awake, so each new instance of the panel can return again.
            hasReturn = false;
            base.Awake();
        }

        // Use this for initialization
        void Start()
        {
            _Init();
        }

        void _Init()
        {
            _InitComponent();
            _InitEvent();
            _InitButtonEvent();
        }

        void _InitComponent()
        {
        }

        void _InitEvent()
        {

        }

        protected override void OnDestroy()
        {
            _RemoveEvent();
            base.OnDestroy();
        }

        void _RemoveEvent()
        {
        }

        void _InitButtonEvent()
        {
            // Buttons are matched by index: 0 robot, 1 local, 2 video, 3 teaching, 4 show, 5
            // return; entries past index 5 get no handler, and a shorter list leaves the later
            // actions unbound. objButtons must have been set from XDataOffLineMenuPanel before
            // Start runs.
            for (int i = 0; i < objButtons.Count; i++ )
            {
                switch (i)
                {
                    case 0:
                        UIEventListener.Get(objButtons[i]).onClick = OnClickRobot;
                        break;
                    case 1:
                        UIEventListener.Get(objButtons[i]).onClick = OnClickLocal;
                        break;
                    case 2:
                        UIEventListener.Get(objButtons[i]).onClick = OnClickVideo;
                        break;
                    case 3:
                        UIEventListener.Get(objButtons[i]).onClick = OnClickTeach;
                        break;
                    case 4:
                        UIEventListener.Get(objButtons[i]).onClick = OnClickShow;
                        break;
                    case 5:
                        UIEventListener.Get(objButtons[i]).onClick = OnClickReturn;
                        break;
                }
            }
        }

        // 跳转人机模式
        void OnClickRobot(GameObject go)
        {
            // Hides the menu effect before opening the PvE room; ShowEffect turns it back on when
            // this panel is shown again.
            if (effect)
                effect.SetActive(false);

            UIManager.Instance.GetPanel<OffLinePVERoomPanel>(UIPrefabManager.UIDefine["OffLinePVERoomPanel"], true).Show();
        }

        // 跳转本地模式
        void OnClickLocal(GameObject go)
        {
            // Shows only a default-style message with UI string 30; no mode is entered.
            string info = UIStringHelper.GetUIStringInfo(30);
            UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(info, MessageTipType.Default);
        }

        // 跳转录像播放界面
        void OnClickVideo(GameObject go)
        {
            GameStateManager.GetInstance().ChangeState(GameState.kGS_OffLineReplay);
        }

        // 跳转教学模式
        void OnClickTeach(GameObject go)
        {
            // Map mode is set before the loading state starts, and to_view is set to the masked
            // PvE map state as the target after loading.
            TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.POINT_TEACH;

            LoadingLevelConfig.to_view = GameState.kGS_PVEMap_Mask;
            GameStateManager.GetInstance().ChangeState(GameState.kGS_Loading);
            Hide();            
        }

        // 跳转展示模式
        void OnClickShow(GameObject go)
        {
            // Uses the same POINT_TEACH map mode as OnClickTeach; only the target state after
            // loading, kGS_BandPVP, differs.
            TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.POINT_TEACH;

            LoadingLevelConfig.to_view = GameState.kGS_BandPVP;
            GameStateManager.GetInstance().ChangeState(GameState.kGS_Loading);
            Hide();            
        }

        // 跳转视频播放界面
        void OnClickReturn(GameObject go)
        {
            if (hasReturn == false)
            {
                hasReturn = true;
                StartCoroutine(DelayLoadLevel());
            }
        }

        IEnumerator DelayLoadLevel()
        {
			float delayTime = 1.0f;
			// Waits one second of scaled game time before the event is raised.
			yield return new WaitForSeconds(delayTime);
			
			TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_OFFLINE_RETURNVIDEO, null);
			
			// The object tagged SoundController is destroyed and the audio controller torn down
			// before the scene change; OffLineHallScene.m_bInit is reset as well.
			GameObject soundManager = GameObject.FindGameObjectWithTag("SoundController");
            if(soundManager)
            {
                Destroy(soundManager);
            }
			
			OffLineHallScene.m_bInit = false;
			galvaTra.Audio.AudioController.Destory();
			// Application.LoadLevel replaces the current scene, which destroys this panel unless
			// it has been marked to persist.
			Application.LoadLevel("VedioScene");
        }

        public override void Show()
        {
            base.Show();

            // Every Show turns back on the effect that OnClickRobot hid.
            ShowEffect();
        }

        public void ShowEffect()
        {
            if (effect)
            {
                effect.SetActive(true);
            }
        }
    }
}
