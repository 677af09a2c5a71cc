/*
 * Drives the ready button of hero selection. Awake copies references from XDataSel_ReadyButton,
 * and Start wires the click handler and two listeners. A click requests confirmation. The confirm
 * state of seat 0 on my team swaps the button for the wait text. The user's hero choice sets the
 * label brightness, the effect, the skill icon height and the chat menu's visibility from team
 * mode, map mode and record mode. OnDestroy removes both listeners.
 */
namespace selneRo.Project.UIScript
{
	using UnityEngine;
	using selneRo.Project.Assets.Scripts.RemoteScript;
	using GameLogic.UILogic;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
	using UnityEngine.Events;
	using Project.Assets.Scripts.DataManager.Combat;
	using Project.Assets.Scripts.OB;
    using cybeZo;

    public class Sel_ReadyButton : MonoBehaviour 
    {
    	public UILabel lbReadyText = null;
        public GameObject objReadyButton = null;
        public GameObject objWaitText = null;
        public GameObject objReady_Effect = null;
		public GameObject objChatMenuPanel = null;
		public Transform skillIconTrans = null;
		private SeatInfo mSeatInfo = null;
		/// <summary>
		/// Y used for the skill icon whenever the chat menu is not shown for a chosen hero.
		/// </summary>
		private int skillIconOffset = -205;
		/// <summary>
		/// Y used when the chat menu is shown; Start replaces this default with the icon's authored
		/// height.
		/// </summary>
		private int skillIconPosiotn = -142;

        void Awake()
        {
            XDataSel_ReadyButton pXDataSel_ReadyButton = GetComponent<XDataSel_ReadyButton>();
            if (null != pXDataSel_ReadyButton)
            {
                this.enabled = pXDataSel_ReadyButton.enabled;
				this.lbReadyText = pXDataSel_ReadyButton.lbReadyText;
                this.objReadyButton = pXDataSel_ReadyButton.objReadyButton;
                this.objWaitText = pXDataSel_ReadyButton.objWaitText;
                this.objReady_Effect = pXDataSel_ReadyButton.objReady_Effect;
				this.objChatMenuPanel = pXDataSel_ReadyButton.objChatMenuPanel;
				this.skillIconTrans = pXDataSel_ReadyButton.skillIconTrans;
            }
        }

    	// Use this for initialization
    	void Start () 
        {
            InitEvent();
			if(skillIconTrans)
			{
				// Records the authored y so it can be restored after the icon has been moved to
				// skillIconOffset.
				skillIconPosiotn = (int)skillIconTrans.localPosition.y;
			}
    	}

        void OnDestroy()
        {
			RemoveEvent();
        }

		void InitEvent()
		{
			if(objChatMenuPanel)
			{
				// The chat menu stays hidden until a hero is chosen in a qualifying mode.
				objChatMenuPanel.SetActive(false);
			}
			UIEventListener.Get(objReadyButton).onClick = OnClickReady;
			int seatIndex = 0;
			var seatInfo = TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetSeatInfo(TeamType.TT_Mine, seatIndex);
			if(null != seatInfo)
			{
				// Cached so RemoveEvent unsubscribes from the same seat object it subscribed to.
				mSeatInfo = seatInfo;
				mSeatInfo.ConfirmState.AddListener(OnSelfConfirmStateChanged);
			}
			TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.AddUserSelectHeroListener(OnSelectHeroChanged);
		}

		void RemoveEvent()
		{
			TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.RemoveUserSelectHeroListener(OnSelectHeroChanged);
			if(null != mSeatInfo)
			{
				mSeatInfo.ConfirmState.RemoveListener(OnSelfConfirmStateChanged);
			}
        }

        void OnClickReady(GameObject go)
        {
            TSingleton<SelectHeroSystem>.GetInstance().HeroSelection.RequestConfirmSelection();

            // Offline in normal map mode, the selection window is closed straight after the
            // confirm request.
            if (TSingleton<RemoteManager>.GetInstance().OffLine && TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EMM_Normal)
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.CloseHeroSelectEvent, null);
            }
        }




		void OnSelfConfirmStateChanged(bool cur, bool last)
		{
			bool readyState = cur;
            if (objReadyButton)
            {
                // Ready hides the button and shows the wait text; not ready does the reverse.
                objReadyButton.SetActive(!readyState);
            }
            if (objWaitText)
            {
                objWaitText.SetActive(readyState);
            }
		}

		void OnSelectHeroChanged(int cur, int last)
		{
		    var nCurHeroID = cur;
            // A positive ID means a hero is chosen; zero or below dims the label to 0.4 alpha and
            // hides the effect and chat menu.
            if (nCurHeroID > 0)
			{
                NGUITools.SetActive(objReady_Effect, true);
			    if (null != lbReadyText)
			        lbReadyText.alpha = 1.0f;
				// Enum order is compared, so any map mode from EMM_Rank upward counts, with any
				// team mode except one-versus-one.
				if(TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode != CombatTeamMode.ETM_OneVOne
					&& TSingleton<CombatDataRemoteManager>.GetInstance().MapMode >= CombatMapMode.EMM_Rank)
				{
					// Outside FightView record mode the icon goes back to its authored y and chat
					// opens. In FightView the icon moves to -205 and the chat menu is left
					// unchanged.
					if(!TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.FightView))
					{
						if(skillIconTrans)
						{
							skillIconTrans.localPosition = new Vector3(skillIconTrans.localPosition.x, skillIconPosiotn, skillIconTrans.localPosition.z);
						}
						if(objChatMenuPanel)
						{
							objChatMenuPanel.SetActive(true);
						}
					}
					else
					{
						if(skillIconTrans)
						{
							skillIconTrans.localPosition = new Vector3(skillIconTrans.localPosition.x, skillIconOffset, skillIconTrans.localPosition.z);
						}
					}
				}
				else
				{
					// One-versus-one or below rank: no chat menu, and the icon sits at -205.
					if(skillIconTrans)
					{
						skillIconTrans.localPosition = new Vector3(skillIconTrans.localPosition.x, skillIconOffset, skillIconTrans.localPosition.z);
					}
					if(objChatMenuPanel)
					{
						objChatMenuPanel.SetActive(false);
					}
				}
			}
			else
			{
				// The skill icon's position is not reset here.
				NGUITools.SetActive(objReady_Effect, false);
				if(lbReadyText)
				{
					lbReadyText.alpha = 0.4f;
				}
				if(objChatMenuPanel)
				{
					objChatMenuPanel.SetActive(false);
				}
			}
		}
    }
}
