/*
 * Shows the notice text after login together with the player's honor level and 5v5 ladder rank.
 * Initialize sets ThirdPtfMgr.bShowLoginNotice to true and wires the buttons. The OK button hides
 * the panel, saves the hall tutorial record, sends offline battle results and clears that flag.
 * The Facebook button logs in or out depending on ThirdPtfMgr's state, and ResetFbButton updates
 * the connected label and the tip from that state and a PlayerPrefs key. Awake copies references
 * from an XDataLoginNoticePanel before base.Awake.
 */
namespace selneRo.Project.UIScript
{
	using selneRo;
	using selneRo.DataManager;
	using selneRo.DataManager.HonorData;
	using selneRo.DataManager.UIString;
	using selneRo.Project.Assets.Scripts.DataManager;
	using selneRo.RemoteScript;
	using UnityEngine;
	using cybeZo;

	public class LoginNoticePanel : NGUIBasePanel
	{
		public UILabel lbMsg;
		public GameObject objButtonOK;
		public UIScrollView scrollView;

		private const int FitScrollViewLineCount = 7;

        public UISlider Slider_Rank;
        public UILabel lbHonor;

        public UISprite spr_HonorLevelName;
        public UISprite spr_GodLevelName;
        private int mIconID;

		public GameObject objButtonFB;
		public GameObject objButtonFBC;
		public UILabel lbLoginFB;
		public GameObject objBgTip;

		/// <summary>
		/// Static, so it is shared by all instances; Show sets it, and nothing shown here resets
		/// it.
		/// </summary>
		private static bool hasShow	= false;
		private bool isNewPlayer = true;

		public static bool hasShowLoginNotice
		{
			get { return hasShow; }
		}
		
		public LoginNoticePanel()
		{
		}
		
		/// <summary>
		/// The Facebook children are optional; the bgtip lookup only runs when Position/ButtonFB
		/// exists.
		/// </summary>
		private void InitButton()
		{
			UIEventListener.Get(this.objButtonOK).onClick = OnClickOK;
			Transform thisTransfrom = base.transform;
			Transform child = thisTransfrom.Find("Position/ButtonFB");
			if (child != null)
			{
				this.objButtonFB = child.gameObject;
				UIEventListener.Get(child.gameObject).onClick = OnClickLoginFB;

				child = child.Find("CONNECTED_Label");
				if (child != null)
				{
					this.objButtonFBC = child.gameObject;
				}

				child = thisTransfrom.Find("Position/bgtip");
				if (child != null)
				{
					this.objBgTip = child.gameObject;
				}
				this.ResetFbButton();
			}
		}

		void OnClickLoginFB(GameObject go)
		{
			if (!ThirdPtfMgr.Instance.bLoginFaceBook)
			{
				ThirdPtf.FBLogin();
			}
			else
			{
				ThirdPtf.FBLogOut();
			}
		}
		
		public void ResetFbButton()
		{
			if (this.objButtonFBC != null)
			{
				this.objButtonFBC.SetActive(ThirdPtfMgr.Instance.bLoginFaceBook);
			}
			// The key is the account id followed by "fbconnect", for example 1001 gives
			// "1001fbconnect". The tip is shown while that value is empty or absent, since
			// GetString returns "" by default.
			string fbConnect = PlayerPrefs.GetString(TSingleton<UserData>.GetInstance().accountId + "fbconnect");
			if (this.objBgTip)
			{
				this.objBgTip.SetActive(string.IsNullOrEmpty(fbConnect));
			}
		}
		
		private void OnClickOK(GameObject go)
		{
			this.Hide();
			DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.Hall);
			TSingleton<OfflineBattleResultMgr>.GetInstance().SendRecordToServer();
            ThirdPtfMgr.bShowLoginNotice = false;
		}
		
		/// <summary>
		/// Honor info is filled before the text. A message that wraps to one line is centered and
		/// longer ones are left-aligned, and beyond 7 lines the scroll view is reset to its start.
		/// </summary>
		public void Show(string msg)
		{
			base.Show();
			this._SetPlayerHonorInfo();
			this.lbMsg.text = msg;
			int total_line_num = UIHelper.Label_TotalLineNum(this.lbMsg);

			if (total_line_num <=1)
			{
				this.lbMsg.alignment = NGUIText.Alignment.Center;
			}
			else
			{
				this.lbMsg.alignment = NGUIText.Alignment.Left;

			}

			if (total_line_num > 7)
			{
				this.scrollView.ResetPosition();
			}
			LoginNoticePanel.hasShow	= true;
		}
		
		public override bool Hide()
		{
			return base.Hide();
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			UIHelper.CheckComponent(this.lbMsg);
			UIHelper.CheckComponent(this.objButtonOK);
			UIHelper.CheckComponent(this.scrollView);
			ThirdPtfMgr.bShowLoginNotice = true;

			this.InitButton();
		}
		
		/// <summary>
		/// The honor level comes from charHonorValue and the ladder rank from charLadder5v5Value.
		/// The slider shows current/max, for example 300/1200 gives 0.25 and the label "&lt;string
		/// 41&gt; 300/1200". The slider is skipped when max is 0 or less, which avoids dividing by
		/// zero.
		/// </summary>
		private void _SetPlayerHonorInfo()
		{
			var data = TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(TSingleton<UserData>.GetInstance().charHonorValue);
			if (data != null)
			{
				HonorInfoManager honorIcon = base.transform.Find("HonorIcon").GetComponent<HonorInfoManager>();
				if (honorIcon != null)
				{
					honorIcon.UpdateHonorInfo(data, PlayerRankTypeDefine.PLAYER_RANK_NORMAL);
				}

				if (this.lbHonor != null) 
				{
					this.lbHonor.text = data.Title;
				}

				this.SetGodData(data,1);

				if (this.Slider_Rank != null)
				{
					UIStringData data_current = null;
					int honorvalue_current = TSingleton<UserData>.GetInstance().charHonorValue;
					int honorvalue_max = data.MaxLimitation ;
					if( honorvalue_max >0)
					{
						this.Slider_Rank.value = honorvalue_current * 1f/ honorvalue_max;
						if (TSingleton<UIStringDataManager>.GetInstance().GetData(41, ref data_current))
						{
							this.Slider_Rank.gameObject.GetComponent<UILabel>().text = string.Format("{0} {1}/{2}", data_current.Content, honorvalue_current, honorvalue_max);
						}
					}
				}
			}

			var data2 = TSingleton<PlayerHonorDataManager>.GetInstance().GetLadderDataByValue(TSingleton<UserData>.GetInstance().charLadder5v5Value);
			if (data2 != null)
			{
				Transform trans = base.transform.Find("GodIcon");
				if (trans != null)
				{
					HonorInfoManager godIcon = trans.GetComponent<HonorInfoManager>();
					if (godIcon != null)
					{
						godIcon.UpdateHonorInfo(data2, PlayerRankTypeDefine.PLAYER_RANK_GOD);
					}
				}
				this.SetGodData(data2,0);
			}
		}

		/// <summary>
		/// idx 1 sets the honor sprite and idx 0 the god sprite. The Icon string must parse as an
		/// int that differs from mIconID, which both calls share. So if the ladder icon equals the
		/// honor icon just stored, the second call changes nothing.
		/// </summary>
		public void SetGodData(PlayerHonorData honorData,int idx)
		{
			if (honorData == null)
			{
				return;
			}
			
			int tempID = 0;
			if (int.TryParse(honorData.Icon, out tempID) && mIconID != tempID)
			{
				mIconID = tempID;
				HonorImageData data = null;
				if (TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(mIconID, ref data))
				{
					if (idx == 0 && spr_GodLevelName)
					{
						spr_GodLevelName.spriteName = data.RankDesc;
						
					}
					else if (idx == 1 && spr_HonorLevelName)
					{
						spr_HonorLevelName.spriteName = data.RankDesc;
					}					
				}
			}
		}

		/// <summary>
		/// Runs before base.Awake so the copied references are in place for Initialize; the
		/// Facebook objects are not copied and are looked up in InitButton instead.
		/// </summary>
		protected override void Awake()
		{
			XDataLoginNoticePanel XData = this.GetComponent<XDataLoginNoticePanel>();
			if (XData != null)
			{
				this.enabled = XData.enabled;		 
				this.lbMsg = XData.lbMsg;
				this.objButtonOK = XData.objButtonOK;
				this.scrollView = XData.scrollView;
				this.Slider_Rank = XData.Slider_Rank;
				this.lbHonor = XData.lbHonor;

				this.spr_HonorLevelName = XData.spr_HonorLevelName;
				this.spr_GodLevelName = XData.spr_GodLevelName;				
			}

			base.Awake();
		}
	}
}
