/*
 * Drives a three-tab feedback page. Tab 0 shows the suggestion form, tab 1 shows the same form in
 * report mode and tab 2 shows the reply history, each placed under pageRoot. Awake copies
 * references from XDataSettingSubmitPage and binds every button to selectMenu, and Show first
 * reselects tab 0. selectMenu keeps curMenuOrder and the selection flags in step, hiding the old
 * tab's panel before showing the new one. Outside China, tab 2 opens the platform help screen
 * instead of a panel.
 */
using UnityEngine;
using selneRo.GameLogic.Others.UserSuggestSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript.Setting;

namespace selneRo.Project.UIScript
{
    public class SettingSubmitPage : NGUIBasePanel
    {
        public GameObject[] MenuButton;
        public GameObject[] MenuSelectFalg;
        /// <summary>
        /// False until the first selectMenu call. That call switches without comparing against the
        /// current tab, so the first Show always opens a panel.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Index of the selected tab, and so of the flag object that is lit. It starts at 0.
        /// </summary>
        private int curMenuOrder;


        private GameObject pageRoot;


        private int MenuOrder;


        protected override void Awake()
        {

            var xData = GetComponent<XDataSettingSubmitPage>();
            if (xData != null)
            {
               
  
             
				enabled =  xData.enabled;
				MenuButton = xData.MenuButton;
				MenuSelectFalg = xData.MenuSelectFalg;
				pageRoot = xData.pageRoot;
            }

            foreach (var index in MenuButton)
            {
                UIEventListener.Get(index).onClick = selectMenu;
            }
        }


        public override void Show()
        {
            // Selection runs before base.Show. On later Shows an open tab other than 0 is closed
            // and tab 0 is opened, and if tab 0 is already current nothing changes.
            initShow();
            base.Show();
            
        }


        private void initShow()
        {
            selectMenu(MenuButton[0]);
        }

        private void selectMenu(GameObject obj)
        {
            int index = getButtonIndexByObj(obj);


            if (!isInit)
            {
                // On the first call curMenuOrder is still 0, so this clears the flag at index 0
                // before lighting the chosen one.
                MenuSelectFalg[curMenuOrder].SetActive(false);
                MenuSelectFalg[index].SetActive(true);
                curMenuOrder = index;

                switchPanel(curMenuOrder);

                isInit = true;
            }
            else
            {
                if (index == curMenuOrder)
                {
                    return;
                }

                MenuSelectFalg[curMenuOrder].SetActive(false);
                MenuSelectFalg[index].SetActive(true);

                // Outside China, tab 2 never opened a panel, so there is nothing to hide when
                // leaving it.
                if (curMenuOrder == 2 && !cybeZo.TSingleton<ServerInfoManager>.GetInstance().IsChina)
                {
                }
                else
                {
                    hidePanel(curMenuOrder);
                }

                if (index == 2)
                {
                    if (!cybeZo.TSingleton<ServerInfoManager>.GetInstance().IsChina)
                    {
                        // The index is still recorded, so the tab counts as selected and a second
                        // click on it returns early.
                        curMenuOrder = index;

                        Debug.Log("海外显示第三方意见界面");
                        ThirdPtfMgr.Instance.ShowHelp();
                    }
                    else
                    {
                        curMenuOrder = index;
                        switchPanel(curMenuOrder);
                    }
                }
                else
                {
                    curMenuOrder = index;
                    switchPanel(curMenuOrder);
                }
            }

        }

        /// <summary>
        /// Tabs are matched by GameObject name rather than by reference, so the first button
        /// sharing the clicked button's name wins.
        /// </summary>
        private int getButtonIndexByObj(GameObject button)
        {
            int index = 0;
            foreach (var tmpEmpBtn in MenuButton)
            {
                if (tmpEmpBtn.name == button.name)
                {
                    return index;
                }
                index ++;
            }
            
            return index;
        } 

        private void switchPanel(int nextIndex)
        {
            Transform currentPrefab;
            switch (nextIndex)
            {
                case 0:
                    PlayerUIManager.UIManager.Instance.GetPanel<UserSuggestPage>(UIPrefabManager.UIDefine["SuggestPage"], true).Show(SuggestType.Suggest);
                    currentPrefab = PlayerUIManager.UIManager.Instance.GetPanel<UserSuggestPage>(UIPrefabManager.UIDefine["SuggestPage"], true).transform;
                    break;
                case 1:
                    PlayerUIManager.UIManager.Instance.GetPanel<UserSuggestPage>(UIPrefabManager.UIDefine["SuggestPage"], true).Show(SuggestType.Report);
                    currentPrefab = PlayerUIManager.UIManager.Instance.GetPanel<UserSuggestPage>(UIPrefabManager.UIDefine["SuggestPage"], true).transform;
                    break;
                case 2:
                    PlayerUIManager.UIManager.Instance.GetPanel<QuestionRecordPage>(UIPrefabManager.UIDefine["SettingReplyPages"], true).Show();
                    currentPrefab = PlayerUIManager.UIManager.Instance.GetPanel<QuestionRecordPage>(UIPrefabManager.UIDefine["SettingReplyPages"], true).transform;
                    break;
                default:
                    currentPrefab = null;
                    break;
            }

            if (currentPrefab != null)
            {
                // Setting the parent keeps the world scale, so the local scale is reset to one
                // afterwards to size the shared panel for this page.
                currentPrefab.parent = pageRoot.transform;
                currentPrefab.localScale = Vector3.one;
            }
        }

        private void hidePanel(int nextIndex)
        {
            // Tabs 0 and 1 share one UserSuggestPage, so leaving either hides the same panel.
            switch (nextIndex)
            {
                case 0:
                    PlayerUIManager.UIManager.Instance.GetPanel<UserSuggestPage>(UIPrefabManager.UIDefine["SuggestPage"], true).Hide();
                    break;
                case 1:
                    PlayerUIManager.UIManager.Instance.GetPanel<UserSuggestPage>(UIPrefabManager.UIDefine["SuggestPage"], true).Hide();
                    break;
                case 2:
                    PlayerUIManager.UIManager.Instance.GetPanel<QuestionRecordPage>(UIPrefabManager.UIDefine["SettingReplyPages"], true).Hide();
                    break;
            }

        }

    }

}
