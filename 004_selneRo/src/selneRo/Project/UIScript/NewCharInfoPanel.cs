/*
 * Drives a character-info view with two tabs, account info and battle info. The battle tab holds
 * three mode pages (common, 3v3 and 5v5) placed side by side inside a clipped panel root that
 * moves horizontally. Show reads its references from XDataNewCharInfoPanel, wires the clicks,
 * subscribes to the battle-info refresh event, and opens the account tab. Until that event first
 * arrives, opening a tab requests the data. The event handler fills each NewCharBattleInfoPanel
 * and sets m_isInit. Every frame, Update reads the root's x position and selects the mode whose
 * page range contains it, so dragging the content changes the selected mode.
 */
using System.Collections.Generic;
using PlayerUIManager;
using UnityEngine;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using galvaTra.Audio;
using cybeZo;
using System.Linq;

namespace selneRo.Project.UIScript
{

    public class NewCharInfoPanel : MonoBehaviour
    {
        /// <summary>
        /// Indexed by casting InfoModeMenuType to int, as are the animation list beside it and
        /// m_modePanel.
        /// </summary>
        List<GameObject> m_modeMenuButton;
       
        List<Animation> m_modeMenuButtonAnimation;

        /// <summary>
        /// Indexed by casting TabMenuType to int, as is m_tableMenuButtonSelectFlag.
        /// </summary>
        public List<GameObject> m_tablePanel;

        List<GameObject> m_modePanel;

        List<GameObject> m_tableMenuButton;

        List<GameObject> m_tableMenuButtonSelectFlag;

        UIPanel m_modePanelRoot;

	    List<GameObject> tipButton;
        
	    /// <summary>
	    /// One entry per mode panel, in list order; initNewBattleInfoPanel treats position i as
	    /// InfoModeMenuType i.
	    /// </summary>
	    private List<NewCharBattleInfoPanel> m_newCharBattleInfoPanel = new List<NewCharBattleInfoPanel>();

	    private int i_modePanelWeiht = 830;
        
        InfoModeMenuType m_lastModeMenuType = InfoModeMenuType.None;

        TabMenuType m_lastTabMenuType = TabMenuType.None;

	    private GameObject m_lastTabPanel = null;

	    /// <summary>
	    /// Set only by initNewBattleInfoPanel. Until the first refresh event, each Show repeats the
	    /// init steps and tab clicks are ignored.
	    /// </summary>
	    private bool m_isInit = false;
	    

        private void Awake()
        {
            m_isInit = false;
        }

        private void Update()
        {
          
            // Polling every frame keeps the selected mode in step with where the content has been
            // dragged.
            freshModeMenuButton();
        }

        public void Show()
        {
            if (!m_isInit)
            {
                initComponent();
                initEventListener();
                initUI();
                
            }

            // Always opens on the account tab. If that tab is already active, switchTabMenu
            // returns without doing anything.
            switchTabMenu(TabMenuType.AccountInfo);
        }

        private void initUI()
        {
            // Resetting both trackers makes the next switchTabMenu count as a change, so it
            // activates the tab's flag and panel.
            m_lastModeMenuType = InfoModeMenuType.None;

            m_lastTabMenuType = TabMenuType.None;

            m_lastTabPanel = null;
	        
	       
        }

	    private void initNewBattleInfoPanel(object obj)
	    {
			

			for (int i = 0; i < m_newCharBattleInfoPanel.Count; ++i)
			{
				// The first argument is true only on the first event, because m_isInit is still
				// false then.
				m_newCharBattleInfoPanel[i].ShowBattleInfo(!m_isInit, (InfoModeMenuType)i);
			}

			m_isInit = true;
			
			
		}
       
        private void initComponent()
        {
			XDataNewCharInfoPanel data = this.transform.GetComponent<XDataNewCharInfoPanel>();
            if (data != null)
            {
                m_modeMenuButton = new List<GameObject>();
                m_modeMenuButtonAnimation = new List<Animation>();
                m_tableMenuButton = new List<GameObject>();
     
                m_tableMenuButtonSelectFlag = new List<GameObject>();
                m_modeMenuButton = data.m_ModeMenuButton;
                m_modeMenuButtonAnimation = data.m_ModeMenuButtonAnimation;
                m_tableMenuButton = data.m_TableMenuButton;
                
                m_tableMenuButtonSelectFlag = data.m_TableMenuButtonSelectFlag;
                m_tablePanel = data.m_TablePanel;
                m_modePanel = data.m_ModePanel;
                m_modePanelRoot = data.m_ModePanelRoot;
                tipButton = data.tipButton.ToList();
            }

			// The root is active while the panels are collected and is left inactive afterwards.
			m_modePanelRoot.gameObject.SetActive(true);
			m_newCharBattleInfoPanel.Clear();
			foreach (var obj in m_modePanel)
			{
				m_newCharBattleInfoPanel.Add(obj.GetComponent<NewCharBattleInfoPanel>());
			}
			m_modePanelRoot.gameObject.SetActive(false);
			
        }

        private void initEventListener()
        {
            foreach (GameObject go in m_modeMenuButton)
            {
                UIEventListener.Get(go).onClick = onClickModeMenuButton;
            }

	        foreach (GameObject go in tipButton)
	        {
		        UIEventListener.Get(go).onClick = onClickShowRuleTip;
	        }
            foreach (GameObject go in m_tableMenuButton)
            {
                UIEventListener.Get(go).onClick = onClickTabMenuButton;
            }

            // Removed again in OnDestroy through removeEventListener.
            TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEventRefresPlayerNewBattleInfo, initNewBattleInfoPanel);
        }

	    private void onClickShowRuleTip(GameObject go)
	    {
		    MessageOKPanel panel = UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]);
		    // Shows string 3522 in the long message style.
		    panel.ShowMessage(UIHelper.getString(3522),MessageTipType.Long);
	    }

        private void removeEventListener()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEventRefresPlayerNewBattleInfo, initNewBattleInfoPanel);
        }

        private void OnDestroy()
        {
            removeEventListener();
        }

        private void onClickModeMenuButton(GameObject go)
        {
            // Mode buttons do nothing while the account tab is active.
            if (m_lastTabMenuType == TabMenuType.AccountInfo)
            {
                return;
            }

            // Buttons are matched by name, and an unmatched name falls back to index 0.
            int buttonIndex = getModeMenuButtonIndexInList(go);

            switch (buttonIndex)
            {
                case (int)InfoModeMenuType.Common:
                    {
                        if (m_lastModeMenuType == InfoModeMenuType.Common)
                        {
                            return;
                        }
                        // Moves the content to this mode's fixed offset before animating. A mode
                        // picked by dragging therefore also snaps to its page.
                        setModeMenuPanelRootPosition(InfoModeMenuType.Common);
                        switchModeMenu(InfoModeMenuType.Common);
                        TSingleton<AudioController>.GetInstance().PlayAudio(1190);
                    }
                    break;
                case (int)InfoModeMenuType.Rank3V3:
                    {
                        if (m_lastModeMenuType == InfoModeMenuType.Rank3V3)
                        {
                            return;
                        }
                        setModeMenuPanelRootPosition(InfoModeMenuType.Rank3V3);
                        switchModeMenu(InfoModeMenuType.Rank3V3);
                        TSingleton<AudioController>.GetInstance().PlayAudio(1191);
                    }
                    break;
                case (int)InfoModeMenuType.Rank5V5:
                    {
                        if (m_lastModeMenuType == InfoModeMenuType.Rank5V5)
                        {
                            return;
                        }
                        setModeMenuPanelRootPosition(InfoModeMenuType.Rank5V5);
                        switchModeMenu(InfoModeMenuType.Rank5V5);
                        TSingleton<AudioController>.GetInstance().PlayAudio(1192);
                    }
                    break;
            }
        }

        private void switchModeMenu(InfoModeMenuType nextType)
        {
            // Selecting the mode that is already active returns before any animation or sound
            // plays.
            if (nextType == m_lastModeMenuType)
            {
                return;
            }

          
            if (m_lastModeMenuType != InfoModeMenuType.None)
            {
                // The previous button plays its back animation before the next one plays its
                // forward animation. Passing None only retracts the current button.
                m_modeMenuButtonAnimation[(int)m_lastModeMenuType].Play("ModeButtonBackAnimation");
                m_lastModeMenuType = InfoModeMenuType.None;
            }

            if (nextType != InfoModeMenuType.None)
            {
                m_modeMenuButtonAnimation[(int)nextType].Play("ModeButtonAnimation");
                m_lastModeMenuType = nextType;
            }
        }

        private int getModeMenuButtonIndexInList(GameObject go)
        {
            if (m_modeMenuButton != null)
            {
                for (int i = 0; i < m_modeMenuButton.Count; ++i)
                {
                    // Compares names rather than references, so a different object with a matching
                    // name also resolves.
                    if (go.name == m_modeMenuButton[i].name)
                    {
                        return i;
                    }
                }
            }
            // 0 is returned both when the list is null and when no name matches.
            return 0;
        }
        
        private void onClickTabMenuButton(GameObject go)
        {
            // Tabs stay locked until the first battle-info event has set m_isInit.
            if (!m_isInit)
            {
                return;
            }

            int buttonIndex = getTabMenuButtonIndexInList(go);

            

            switch (buttonIndex)
            {
                case (int)TabMenuType.AccountInfo:
                    {
                        switchTabMenu(TabMenuType.AccountInfo);
                    }
                    break;
                case (int)TabMenuType.BattleInfo:
                    {
                        switchTabMenu(TabMenuType.BattleInfo);
                    }
                    break;
            }
            // The click sound plays even when the tab does not change.
            TSingleton<AudioController>.GetInstance().PlayAudio(1190);
        }

        private void switchTabMenu(TabMenuType nextType)
        {
            if (nextType == m_lastTabMenuType)
            {
                return;
            }

            
            if (m_lastTabMenuType != TabMenuType.None)
            {
                // Clears the previous tab's flag and hides its panel before the new tab is shown.
                m_tableMenuButtonSelectFlag[(int)m_lastTabMenuType].SetActive(false);
                if(m_lastTabPanel != null)
                    m_lastTabPanel.SetActive(false);
            }

            if (nextType != TabMenuType.None)
            {
                m_tableMenuButtonSelectFlag[(int)nextType].SetActive(true);
                m_lastTabPanel = m_tablePanel[(int) nextType];
                // Snaps the mode content back to the first page before the new panel is shown.
                resetUi();
                m_lastTabPanel.SetActive(true);
                m_lastTabMenuType = nextType;
            }
		    // The battle tab always starts on Common, and any other tab retracts the mode buttons.
		    if (nextType == TabMenuType.BattleInfo)
		    {
				switchModeMenu(InfoModeMenuType.Common);
		    }
		    else
		    {
				switchModeMenu(InfoModeMenuType.None);
		    }
	    
        
	        // The request repeats on every tab change until the response has set m_isInit.
	        if (!m_isInit)
			{
				TSingleton<CharInfoSystem>.GetInstance().RequestNewCharBattleInfo();
			}
		    
		
        }

        private int getTabMenuButtonIndexInList(GameObject go)
        {
            if (m_tableMenuButton != null)
            {
                for (int i = 0; i < m_tableMenuButton.Count; ++i)
                {
                    if (go.name == m_tableMenuButton[i].name)
                    {
                        return i;
                    }
                }
            }
            // Returns the same fallback of 0 as getModeMenuButtonIndexInList.
            return 0;
        }

        
        private void freshModeMenuButton()
        {
            // While the account tab is shown, the mode pages are not tracked.
            if (m_lastTabMenuType == TabMenuType.AccountInfo)
            {
                return;
            }

            // Pages start at x = 0, -880 and -1760, and the thresholds -440 and -1320 are the
            // midpoints between them. For example, x = -900 selects the button at position 1.
            // Repeated calls for the same mode return early in onClickModeMenuButton.
            float x = m_modePanelRoot.transform.localPosition.x;

            if (x > -440f)
            {
                onClickModeMenuButton(m_modeMenuButton[0]);
            }

            if (x <= -440f && x > -1320f)
            {
                onClickModeMenuButton(m_modeMenuButton[1]);
            }

            if (x <= -1320f)
            {
                onClickModeMenuButton(m_modeMenuButton[2]);
            }
        }

        private void setModeMenuPanelRootPosition(InfoModeMenuType type)
        {
            // The x position and clipOffset.x are always opposite (for example -880 and 880), so
            // the clip window stays in place on screen while the content moves by one 880-unit
            // page per mode. None uses the same position as Common.
            switch (type)
            {
                case InfoModeMenuType.Common:

					m_modePanelRoot.transform.localPosition = new Vector3(0f, -160f, 0f);
                    m_modePanelRoot.clipOffset = new Vector2(0, 0);

                    break;
                case InfoModeMenuType.None:

					m_modePanelRoot.transform.localPosition = new Vector3(0f, -160f, 0f);
                    m_modePanelRoot.clipOffset = new Vector2(0, 0);

                    break;
                case InfoModeMenuType.Rank3V3:

                    m_modePanelRoot.transform.localPosition = new Vector3(-880f, -160f, 0f);
                    m_modePanelRoot.clipOffset = new Vector2(880f, 0);

                    break;
                case InfoModeMenuType.Rank5V5:
                    m_modePanelRoot.transform.localPosition = new Vector3(-1760f, -160f, 0f);
                    m_modePanelRoot.clipOffset = new Vector2(1760f, 0);
                    break;
            }
        }

        private void resetUi()
        {
			// This is the same offset that Common uses, so the first mode page is what shows.
			m_modePanelRoot.transform.localPosition = new Vector3(0f, -160f, 0f);
            m_modePanelRoot.clipOffset = new Vector2(0, 0);
        }

    }
}
