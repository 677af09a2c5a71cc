/*
 * Drives the main-menu teaching overlay: for the current ButtonTeachManager step it hides every
 * teach button, waits, shows the one button for that step and plays its entry animation. Button
 * references come from an XData component in Awake, while the play and return buttons are found by
 * child path in _InitComponent, which also clears the new-player flag. _InitWhenShow first lets
 * the manager close the current step, then picks the button and clip; any step without a case
 * hides the panel. Clicks switch the game state through GameStateManager or raise the static
 * OnButtonClick, and Escape or the return button hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class ButtonTeachPanel : NGUIBasePanel
    {
        /// <summary>
        /// Filled in Awake; one of these is shown per step, and RestButtonState hides all of them.
        /// </summary>
        private GameObject playButton;
        private GameObject PVEMenuButton;
        private GameObject PVP1v1Button;
        private GameObject PVP2v2Button;
        private GameObject PVP3v3Button;
        private GameObject PVPTianTiMenuButton;
        private GameObject PVP3v3TianTiButton;
        private GameObject PVP5v5TianTiButton;
        private GameObject PVP5v5MenuButton;
        private GameObject PVP5v5Button;
        private GameObject PVP5v5NewButton;
        private GameObject PVPRoomButton;

        /// <summary>
        /// Static, so it is shared by every instance; it is raised by the ladder menu button.
        /// </summary>
        public static UnityAction OnButtonClick;

        private bool bInit;

        /// <summary>
        /// Animation on the panel root, looked up in _InitComponent; the clip names below are
        /// played on it.
        /// </summary>
        private Animation mAnimation;
        /// <summary>
        /// Entry clip names, one per teach button, passed to PlayAnimation by DeInit.
        /// </summary>
        string mPlayEnterAnim = "BeginNewcomerGuide_Pass-in";       
        string mPVEEnterAnim = "Button_RobotCustom_in";
        string mPVP1v1EnterAnim = "Button_PVECustom_in";
        string mPVP2v2EnterAnim = "Button_2V2Custom_in";
        string mPVP3v3EnterAnim = "Button_3v3_1Custom_in";
        string mPVPTianTiMenuEnterAnim = "Button_RankCustom_in";
        string mPVP3v3TianTiEnterAnim = "Button_ChoosingBattle_3v3_in";
        string mPVP5v5TianTiEnterAnim = "Button_ChoosingBattle_5v5_in";
        string mPVP5v5MenuEnterAnim = "Button_1V1Custom_in";
        string mPVP5v5EnterAnim = "Button_ChoosingBattle5v5_2_in";
        string mPVP5v5NewEnterAnim = "Button_ChoosingBattle5v5_1_in";
        string mPVPRoomEnterAnim = "Button_RoomCustom_in";

        #region Mono
        //startWindow
        protected override void Awake()
        {
            XDataButtonTeachPanel xData = GetComponent<XDataButtonTeachPanel>();
            // base.Awake runs only when the XData component exists; otherwise neither it nor any
            // reference assignment happens.
            if (xData != null)
            {
                base.Awake();
                playButton = xData.playButton;
                PVEMenuButton = xData.PVEMenuButton;
                PVP1v1Button = xData.PVP1v1Button;
                PVP2v2Button = xData.PVP2v2Button;
                PVP3v3Button = xData.PVP3v3Button;
                PVPTianTiMenuButton = xData.PVPTianTiMenuButton;
                PVP3v3TianTiButton = xData.PVP3v3TianTiButton;
                PVP5v5TianTiButton = xData.PVP5v5TianTiButton;
                PVP5v5MenuButton = xData.PVP5v5MenuButton;
                PVP5v5Button = xData.PVP5v5Button;
                PVP5v5NewButton = xData.PVP5v5NewButton;
                PVPRoomButton = xData.PVPRoomButton;
            }

        }

		public override void Show()
		{
		}

        void Update()
        {
            // Escape is handled only when ThirdPtfMgr reports back-key support for this instance,
            // and it acts like the return button.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    _OnClickReturn(null);
                }
            }
        }

        public override bool Hide()
        {
            // Clears this instance's back-key registration before hiding; the result is true
            // whatever base.Hide returns.
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            base.Hide();
            return true;
        }
        #endregion
        #region Init

        private void _Init()
        {
            _InitComponent();
			bInit = true;
		}

        /// <summary>
        /// 自动获取子集的Component
        /// </summary>
        private void _InitComponent()
        {
            Transform trans = transform;

            // The play click target is found by the child path Button_Play, not taken from the
            // playButton reference.
            Transform play = trans.Find("Button_Play");
			if(play)
            {
                GameObject btnPlay = play.gameObject;

                if (btnPlay != null)
                {
                    UIEventListener.Get(btnPlay).onClick = _OnClickPlay;
                }
			}

            if (PVEMenuButton != null)
            {
                UIEventListener.Get(PVEMenuButton).onClick = _OnClickPvE;
            }

            if (PVPRoomButton != null)
            {
                UIEventListener.Get(PVPRoomButton).onClick = _OnClickRoom;
            }

            if (PVPTianTiMenuButton != null)
            {
                UIEventListener.Get(PVPTianTiMenuButton).onClick = OnClickTianTi;
            }

            Transform returnButton = trans.Find("Left/Sprite");
            if (returnButton)
            {
                GameObject btnReturn = returnButton.gameObject;

                if (btnReturn != null)
                {
                    UIEventListener.Get(btnReturn).onClick = _OnClickReturn;
                }
            }

            // Looked up on the panel's own transform, so an Animation on a child is not found.
            mAnimation = trans.GetComponent<Animation>();

            // The first time the components are set up for a new player, the flag is stored as
            // false and StepTimes is set to 1, so later logins skip InitNewPlayerData.
            if (ButtonTeachManager.GetInstance().GetIsNewPlayer())
                ButtonTeachManager.GetInstance().SetIsNewPlayer();
        }

        private void _InitWhenShow()
        {
            // Closing the current step first lets the switch below see a step advanced by battles
            // fought since the panel was last shown. Passing false means no PvP rounds are
            // recorded here.
            ButtonTeachManager.GetInstance().FinishButtonTeach(false);

            // The teach types map one to one onto the twelve button and clip pairs declared above.
            switch (ButtonTeachManager.GetInstance().mButtonTeach)
            {
                case ButtonTeachType.FirstStart:
                    StartCoroutine(DeInit(playButton, mPlayEnterAnim));
                    break;
                case ButtonTeachType.FirstPvEMenu:
                    StartCoroutine(DeInit(PVEMenuButton, mPVEEnterAnim));
                    break;
                case ButtonTeachType.First1v1PvP:
                    StartCoroutine(DeInit(PVP1v1Button, mPVP1v1EnterAnim));
                    break;
                case ButtonTeachType.First2v2PvP:
                    StartCoroutine(DeInit(PVP2v2Button, mPVP2v2EnterAnim));
                    break;
                case ButtonTeachType.First3v3PvP:
                    StartCoroutine(DeInit(PVP3v3Button, mPVP3v3EnterAnim));
                    break;
                case ButtonTeachType.FirstTianTiMenu:
                    StartCoroutine(DeInit(PVPTianTiMenuButton, mPVPTianTiMenuEnterAnim));
                    break;
                case ButtonTeachType.First3v3TianTi:
                    StartCoroutine(DeInit(PVP3v3TianTiButton, mPVP3v3TianTiEnterAnim));
                    break;
                case ButtonTeachType.First5v5TianTi:
                    StartCoroutine(DeInit(PVP5v5TianTiButton, mPVP5v5TianTiEnterAnim));
                    break;
                case ButtonTeachType.First5v5PvPMenu:
                    StartCoroutine(DeInit(PVP5v5MenuButton, mPVP5v5MenuEnterAnim));
                    break;
                case ButtonTeachType.First5v5NewPvP:
                    StartCoroutine(DeInit(PVP5v5NewButton, mPVP5v5NewEnterAnim));
                    break;
                case ButtonTeachType.First5v5PvP:
                    StartCoroutine(DeInit(PVP5v5Button, mPVP5v5EnterAnim));
                    break;
                case ButtonTeachType.FirstRoomMenu:
                    StartCoroutine(DeInit(PVPRoomButton, mPVPRoomEnterAnim));
                    break;
                // Steps without a button, such as ByPass, hide the panel.
                default:
                    this.StopCoroutine("DeInit");
                    Hide();
                    break;
            }
        }

        private IEnumerator DeInit(GameObject ButtonGo, string animatinString)
        {
           

            // All teach buttons are hidden first, so only the chosen one is visible when the wait
            // ends.
            RestButtonState();
            // The wait length is ObjectPosition.delayAnimationTime, read when the coroutine
            // reaches this line.
            yield return new WaitForSeconds(ObjectPosition.delayAnimationTime);

            // For the FirstStart step only, the button takes the position and rotation of the
            // transform that ObjectPosition supplies, when there is one.
            if (ButtonTeachManager.GetInstance().mButtonTeach == ButtonTeachType.FirstStart)
            {
                Transform trans = ObjectPosition.GetObjPosition();

                if (trans)
                {
                    ButtonGo.transform.position = trans.position;
                }

                if (trans)
                {
                    ButtonGo.transform.rotation = trans.rotation;
                }
            }

            if (ButtonGo)
            {
                ButtonGo.SetActive(true);
            }

            if (mAnimation != null)
            {
                // A clip that is still running is stopped before the new entry clip starts.
                if (mAnimation.isPlaying)
                    mAnimation.Stop();
                
                UIAnimationHelper.Instance.PlayAnimation(mAnimation, animatinString, true, 1.5f);
            }

            // Clears ObjectPosition's stored transform once this entry has run.
            ObjectPosition.objTrans = null;
           
        }

        private void RestButtonState()
        {
            if (playButton)
            {
                playButton.SetActive(false);
            }


            if (PVP1v1Button)
            {
                PVP1v1Button.SetActive(false);
            }

            if (PVEMenuButton)
            {
                PVEMenuButton.SetActive(false);
            }

            if (PVP2v2Button)
            {
                PVP2v2Button.SetActive(false);
            }

            if (PVP3v3Button)
            {
                PVP3v3Button.SetActive(false);
            }

            if (PVPTianTiMenuButton)
            {
                PVPTianTiMenuButton.SetActive(false);
            }

            if (PVP3v3TianTiButton)
            {
                PVP3v3TianTiButton.SetActive(false);
            }

            if (PVP5v5TianTiButton)
            {
                PVP5v5TianTiButton.SetActive(false);
            }

            if (PVP5v5MenuButton)
            {
                PVP5v5MenuButton.SetActive(false);
            }

            if (PVP5v5Button)
            {
                PVP5v5Button.SetActive(false);
            }

            if (PVP5v5NewButton)
            {
                PVP5v5NewButton.SetActive(false);
            }

            if (PVPRoomButton)
            {
                PVPRoomButton.SetActive(false);
            }

        }

        #endregion

        #region Actions

        private void _OnClickPlay(GameObject go)
        {
            // Recomputes the step with the menu mapping before switching to the SELECT_UI state.
            ButtonTeachManager.GetInstance().SetButtonTeachData();
            GameStateManager.GetInstance().ChangeState(GameState.SELECT_UI);
            playButton.SetActive(false);
            Show();
        }       

         private void _OnClickRoom(GameObject go)
         {
            // The state changes before the button hides; the PvE handler below follows the same
            // order.
            GameStateManager.GetInstance().ChangeState(GameState.PVP_ROOM);
             if (PVPRoomButton)
            {
                PVPRoomButton.SetActive(false);
            }
         }
        
         private void _OnClickPvE(GameObject go)
         {
            GameStateManager.GetInstance().ChangeState(GameState.PVE_SELECT);
             if (PVEMenuButton)
            {
                PVEMenuButton.SetActive(false);
            }
         }

         private void OnClickTianTi(GameObject go)
         {
            // Does nothing when no handler is subscribed.
            if (OnButtonClick != null)
            {
                OnButtonClick(); 
            }
         }

        private void _OnClickReturn(GameObject go)
        {
            // Also reached from Update with a null object when Escape is pressed.
            Hide();
        }

        #endregion
    }
}
