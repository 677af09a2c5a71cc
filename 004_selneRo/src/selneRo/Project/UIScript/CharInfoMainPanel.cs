/*
 * Runs a character-info screen whose left menu switches between sub-pages (data, battle details,
 * hero, friends, Bj) by hiding one panel from UIManager and showing another. Awake collects a
 * highlight component for each configured menu item. On the first Show the buttons are found,
 * their clicks are routed to SelectMenuItem, and the Data page is then selected on every Show.
 * SetState records the visible page in CurrentPage and always hides the old page before showing
 * the new one; Hide resets the page to None. The logout button's visibility and behaviour depend
 * on the "ShowLogout", "ShowUserCenter" and "NoLogoutFun" channel-config entries for the current
 * channel type, and _isOpendModifyPanel tracks the head-change panel so Hide can close it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CorpsSystem;

using selneRo.Project.Assets.Scripts.DataManager;

using PlayerUIManager;
using cybeZo;
using galvaTra.Audio;
using selneRo.Project.Assets.Scripts.GameStates;

using selneRo.Project.Assets.Scripts;
namespace selneRo.Project.UIScript{
    public class CharInfoMainPanel : NGUIBasePanel
    {
        /// <summary>
        /// Set once _InitComponent has found and wired the buttons, so Show does the lookup and
        /// wiring only on its first call.
        /// </summary>
        bool _bInit;
        /// <summary>
        /// Holds the page whose panel is currently shown. SetState returns early when asked for
        /// this same page, so it must always match what is on screen.
        /// </summary>
        CharInfoPage CurrentPage;
        public CharInfoMainPanel()
		{			
		}
		#region method base
		protected override void Awake()
		{
			XDataCharInfoMainPanel custom_data = base.GetComponent<XDataCharInfoMainPanel>();
			if (custom_data != null)
			{
				this.enabled = custom_data.enabled;

                int count = custom_data.MenuItemsList.Count;
                // Stays null when the XData component is missing; _SetMenuItemState checks for
                // that.
                mMenuItemsList = new List<CommonHighLight>();
                for(int i = 0; i < count; ++i)
                {
                    // A CommonHighLight is added wherever one is missing, so the list has exactly
                    // one entry per configured item, in the same order. _SetMenuItemState relies
                    // on that order: 0 data, 1 hero, 2 friends, 3 logout, 4 battle, 5 Bj.
                    CommonHighLight comHighLight = custom_data.MenuItemsList[i].gameObject.GetComponent<CommonHighLight>();
                    if(comHighLight == null)
                    {
                        comHighLight = custom_data.MenuItemsList[i].gameObject.AddComponent<CommonHighLight>();
                    }
                    mMenuItemsList.Add(comHighLight);
                }
			}              
			// Base setup runs only after the highlight list has been built.
			base.Awake();
		}

		public override void Show()
		{
			base.Show();
			// Registers this panel by instance id and name for back-key handling; Hide undoes this
			// with ResetKeyCheck using the same pair.
			ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);
			if (!_bInit)
			{
				_Init();
			}
			// Selects the Data page on every Show, not only the first. Because _Init has already
			// run synchronously above, the coroutine selects it straight away without waiting a
			// frame.
			this.StartCoroutine("_InitWhenShow");
		}

        /// <summary>
        /// The button is shown when the channel type is listed under either "ShowLogout" or
        /// "ShowUserCenter". It needs _btnLogOut to be assigned, which _InitComponent does before
        /// calling this.
        /// </summary>
        void SetLogoutBtn()
        {
            int ChannelType = ThirdPtfMgr.Instance.GetChannelType();
            if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("ShowLogout", ChannelType.ToString())
                || TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("ShowUserCenter", ChannelType.ToString()))
            {
                _btnLogOut.SetActive(true);
            }
            else
            {
                _btnLogOut.SetActive(false);
            }
        }

		public override bool Hide()
		{
			// Hides the active sub-page through _OnExit and leaves CurrentPage at None, so the
			// Data selection on the next Show counts as a real change and shows its panel again.
			SetState(CharInfoPage.None);
			ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);
			// Closes the head-change panel if ChangeToModifyPanel opened it, so it does not stay
			// up after the main panel hides.
			if (_isOpendModifyPanel)
			{
				_ExitModifyPanel();
			}
            return base.Hide();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		#endregion

		#region init ui
		GameObject _btnData;
		GameObject _btnBattle;
		GameObject _btnHero;
        GameObject _btnReturn;
        GameObject _btnLogOut;
        GameObject _btnBj;
        GameObject btnFriend;
		private List<CommonHighLight> mMenuItemsList;

		void _Init()
		{
			_InitComponent();
            _bInit = true;
		}

        void _InitComponent()
        {
	        Transform trans = this.transform;
			// Each button is found by its path under "Left". SelectMenuItem tells the buttons
			// apart by reference, so each field must hold the exact object that was wired.
			_btnData = trans.Find("Left/Button_Data").gameObject;
			UIEventListener.Get(_btnData).onClick = SelectMenuItem;

            _btnBattle = trans.Find("Left/Button_BattleDetails").gameObject;
            UIEventListener.Get(_btnBattle).onClick = SelectMenuItem;

			_btnHero = trans.Find("Left/Button_Hero").gameObject;
			UIEventListener.Get(_btnHero).onClick = SelectMenuItem;

            btnFriend = trans.Find("Left/Button_Friend").gameObject;
            UIEventListener.Get(btnFriend).onClick = SelectMenuItem;

            _btnLogOut = trans.Find("Left/Button_Cancel").gameObject;
            UIEventListener.Get(_btnLogOut).onClick = SelectMenuItem;

            // Button_Bj is optional. It is wired only when it exists, and its visibility follows
            // the enabled flag of that manager singleton.
            if( trans.Find("Left/Button_Bj") != null)
            {
                _btnBj = trans.Find("Left/Button_Bj").gameObject;
            }
            
            if (null != _btnBj)
			{
                UIEventListener.Get(_btnBj).onClick = SelectMenuItem;
                _btnBj.SetActive(TSingleton<AfreecaMgr>.GetInstance().enabled);
			}

            SetLogoutBtn();
	        // Repeats the visibility test that SetLogoutBtn makes. For "ShowUserCenter" channels
	        // it also relabels both the Selected and UnSelected states of the button with string
	        // 291.
	        int ChannelType = ThirdPtfMgr.Instance.GetChannelType();
            if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("ShowLogout", ChannelType.ToString())
                || TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("ShowUserCenter", ChannelType.ToString()))
            {
                _btnLogOut.SetActive(true);
                if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("ShowUserCenter", ChannelType.ToString()))
                {
                    UILabel selectedLabel = trans.Find("Left/Button_Cancel/Selected/Label_ch").GetComponent<UILabel>();
                    if (selectedLabel)
                    {
                        selectedLabel.text = UIHelper.getString(291);
                    }
                    UILabel unselectedLabel = trans.Find("Left/Button_Cancel/UnSelected/Label_ch").GetComponent<UILabel>();
                    if (unselectedLabel)
                    {
                        unselectedLabel.text = UIHelper.getString(291);
                    }
                }
            }
        }

        /// <summary>
        /// Confirm callback for the logout dialog. Channels not listed under "NoLogoutFun" log out
        /// through the platform manager, and the others through GameManager. The honor value is
        /// reset to 0 either way.
        /// </summary>
        void LogOut()
        {
            int ChannelType = ThirdPtfMgr.Instance.GetChannelType();
            if (!TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("NoLogoutFun", ChannelType.ToString()))
            {
                ThirdPtfMgr.Instance.LogOut();
            }
            else
            {
                TSingleton<GameManager>.GetInstance().UserLogOut();
            }
            PlayerRankManager.CurrentHonorValue = 0;
        }

        /// <summary>
        /// Passed as the dialog's cancel callback, so cancelling only closes the dialog.
        /// </summary>
        void CancelLogOut()
        {
            
        }

        /// <summary>
        /// "ShowLogout" takes precedence: it opens a confirmation with string 292 and runs LogOut
        /// on confirm. A "ShowUserCenter" channel calls the platform logout directly and skips
        /// LogOut's honor reset. Any other channel does nothing.
        /// </summary>
        private void _OnClickLogOut(GameObject go)
        {
            Debug.Log("_OnClickLogOut");
            int ChannelType = ThirdPtfMgr.Instance.GetChannelType();
            if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("ShowLogout", ChannelType.ToString()))
            {
                string message = UIHelper.getString(292);
                UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(message, LogOut, CancelLogOut, MessageTipType.Default);
            }
            else if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr.ChannelConfigDataMgr>.GetInstance().IsInDict("ShowUserCenter", ChannelType.ToString()))
            {
                ThirdPtfMgr.Instance.LogOut();
            }
        }

		private void _OnClickReturn(GameObject go)
        {
            // An open change-name panel sits over the Data page, so Return first goes back to the
            // Data page instead of leaving the screen.
            ChangeNamePanel namePanel = UIManager.Instance.GetPanelWithType<ChangeNamePanel>();
            if (null != namePanel && namePanel.IsActive)
            {
                _ChangeNameToDataPanel();
                return;
            }
			CharInfoPage page = CurrentPage;
			switch (page)
			{
			// The Friends page passes Return on to FriendsPanel. Every other page, including None,
			// sends the game back to GS_MAIN.
			case CharInfoPage.Friends:
				UIManager.Instance.GetPanel<FriendsPanel>(string.Empty).OnReturnFriendsPanel();
				break;
			case CharInfoPage.Data:
			case CharInfoPage.Hero:
			case CharInfoPage.Battle:
			default:
				TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GS_MAIN);
				break;
			}

		}

		private void SelectMenuItem(GameObject go)
		{
			// Each branch pairs a page with its highlight index.
			if (go == _btnData)
			{
				SetState(CharInfoPage.Data);
				_SetMenuItemState(0);
			}
            else if (go == _btnBattle)
            {
                SetState(CharInfoPage.Battle);
                _SetMenuItemState(4);
            }
			else if (go == _btnHero)
			{
				SetState(CharInfoPage.Hero);
				_SetMenuItemState(1);
			}
            else if (go == btnFriend)
            {
                SetState(CharInfoPage.Friends);
                _SetMenuItemState(2);
            }
            else if (go == _btnLogOut)
            {
                // Logout does not change the page; it only starts the logout flow and highlights
                // index 3.
                _OnClickLogOut(go);
                _SetMenuItemState(3);
            }
            else if (go == _btnBj)
            {
                SetState(CharInfoPage.Bj);
                _SetMenuItemState(5);
            }
		}
		#endregion

		#region show
		/// <summary>
		/// The end-of-frame wait runs only if the panel has not been initialised yet.
		/// </summary>
		IEnumerator _InitWhenShow()
		{
			if (!_bInit)
			{
				yield return new WaitForEndOfFrame();
			}
            _ClickFirstItem();
            yield break;
		}

		private void _ClickFirstItem()
		{
			SelectMenuItem(_btnData);
		}

		private void _SetMenuItemState(int index)
		{
			// The index must lie between 0 and the item count minus 1. For example, with four
			// configured items, index 4 (battle) and index 5 (Bj) are ignored. Only the chosen
			// entry is set here; nothing is cleared.
			if (this.mMenuItemsList != null && this.mMenuItemsList.Count > index)
			{
				if (index >= 0)
				{
					this.mMenuItemsList[index].IsSelected = true;
				}
			}
		}
		#endregion

		#region state
		/// <summary>
		/// set state and execute exit and enter function
		/// </summary>
		/// <param name="page">target page</param>
		public void SetState(CharInfoPage page)
		{
			// Reselecting the current page does nothing, so its panel is not shown again.
			if (CurrentPage == page)
			{
				return;
			}
			CharInfoPage newPage = page;

			// The old panel is hidden before the new one is shown, and CurrentPage is updated only
			// after both steps.
			this._OnExit(CurrentPage);
			this._OnEnter(newPage);
			CurrentPage = newPage;
		}

		void _OnEnter(CharInfoPage state)
		{
			// None and unlisted pages show nothing. Bj loads its panel from a literal path, while
			// the others look theirs up in UIDefine.
			switch (state)
			{
			case CharInfoPage.None:
				break;
			case CharInfoPage.Data:
				UIManager.Instance.GetPanel<CharInfoDataPanel>(UIPrefabManager.UIDefine["CharInfoDataPrefab"]).Show();
				break;
			case CharInfoPage.Hero:
				UIManager.Instance.GetPanel<CharInfoHeroPanel>(UIPrefabManager.UIDefine["HeroPanelPrefab"]).Show();
				break;
			case CharInfoPage.Friends:
				UIManager.Instance.GetPanel<FriendsPanel>(UIPrefabManager.UIDefine["FriendsPrefab"]).Show();
                break;
            case CharInfoPage.Battle:
                UIManager.Instance.GetPanel<BattleDetailsPanel>(UIPrefabManager.UIDefine["BattleDetailsPanel"]).Show();
                break;
			case CharInfoPage.Bj:
				UIManager.Instance.GetPanel<BjPanel>("UIPrefab/MainInterface/CharInfo/Bj_Panel").Show();
				break;
			default:
				break;
			}
		}

		void _OnExit(CharInfoPage state)
		{
			// None falls to the default case, so leaving None hides nothing.
			switch (state)
			{
			case CharInfoPage.Data:
				UIManager.Instance.GetPanel<CharInfoDataPanel>(UIPrefabManager.UIDefine["CharInfoDataPrefab"]).Hide();
				break;
			case CharInfoPage.Hero:
				UIManager.Instance.GetPanel<CharInfoHeroPanel>(UIPrefabManager.UIDefine["HeroPanelPrefab"]).Hide();
				break;
			case CharInfoPage.Friends:
				UIManager.Instance.GetPanel<FriendsPanel>(UIPrefabManager.UIDefine["FriendsPrefab"]).Hide();
                break;
            case CharInfoPage.Battle:
                UIManager.Instance.GetPanel<BattleDetailsPanel>(UIPrefabManager.UIDefine["BattleDetailsPanel"]).Hide();
                break;
			case CharInfoPage.Bj:
				UIManager.Instance.GetPanel<BjPanel>("UIPrefab/MainInterface/CharInfo/Bj_Panel").Hide();
				break;
			default:
				break;
			}
		}
		#endregion state

        #region change head

        private void _ShowModifyPanel()
        {
            UIManager.Instance.GetPanel<ChangeHeadPanel>(UIPrefabManager.UIDefine["ChangeHeadPanel"]).Show();
        }

        private void _HideModifyPanel()
        {
            UIManager.Instance.GetPanel<ChangeHeadPanel>(UIPrefabManager.UIDefine["ChangeHeadPanel"]).Hide();
        }

        /// <summary>
        ///data to change name panel
        /// </summary>
        public void DataToChangeNamePanel()
        {
            // Swaps the Data panel for the change-name panel without touching CurrentPage, so the
            // page stays Data. _OnClickReturn detects the open name panel and reverses the swap.
            UIManager.Instance.GetPanel<ChangeNamePanel>(UIPrefabManager.UIDefine["ChangeNamePanel"]).Show();

            UIManager.Instance.GetPanel<CharInfoDataPanel>(UIPrefabManager.UIDefine["CharInfoDataPrefab"]).Hide();
        }

        /// <summary>
        /// change name panel to data
        /// </summary>
        private void _ChangeNameToDataPanel()
        {
            // Reverse of DataToChangeNamePanel; CurrentPage is still Data, so nothing else needs
            // to change.
            UIManager.Instance.GetPanel<ChangeNamePanel>(UIPrefabManager.UIDefine["ChangeNamePanel"]).Hide();

            UIManager.Instance.GetPanel<CharInfoDataPanel>(UIPrefabManager.UIDefine["CharInfoDataPrefab"]).Show();
        }

        /// <summary>
        /// data page change to modify page
        /// </summary>
        public void ChangeToModifyPanel()
        {  
            _ShowModifyPanel();                                              //open head panel

            // Lets Hide know that the head panel must be closed.
            _isOpendModifyPanel = true;
        }

        /// <summary>
        /// modify page change to data page
        /// </summary>
        public void ModifyToDataInfo()
        {
            _isOpendModifyPanel = false;
            // _ExitModifyPanel clears the flag again and then hides the head panel.
            _ExitModifyPanel();
        }

        public void _ExitModifyPanel()
        {
            // Clears the flag before hiding, so a Hide that happens afterwards does not try to
            // close the head panel a second time.
            _isOpendModifyPanel = false;
            _HideModifyPanel();                                              //hide head panel
        }

        private bool _isOpendModifyPanel = false;

        /// <summary>
        /// Hides the head-change and change-name panels, but only those UIManager already has that
        /// are active.
        /// </summary>
        private void _ClearPanel()
        {
            ChangeHeadPanel headPanel = UIManager.Instance.GetPanelWithType<ChangeHeadPanel>();
            if (null != headPanel && headPanel.IsActive)
            {
                headPanel.Hide();
            }

            ChangeNamePanel chNamePanel = UIManager.Instance.GetPanelWithType<ChangeNamePanel>();
            if (null != chNamePanel && chNamePanel.IsActive)
            {
                chNamePanel.Hide();
            }
        }
        #endregion change head
	}
}
