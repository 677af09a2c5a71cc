/*
 * Sets up a quit-combat button that opens a confirmation dialog and, on confirm, asks
 * GameStrategyPVE to quit the combat. Awake takes the button from a sibling XDataQuitCombatButton
 * if there is one and hides it in every mode; the click handler is attached only in PVP.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class QuitCombatButton : MonoBehaviour
    {

        #region Inspector Field
        public GameObject quitButton;
        #endregion

        void Awake()
        {
            XDataQuitCombatButton t_XData = this.GetComponent<XDataQuitCombatButton>();
            if (t_XData != null)
            {
                this.enabled = t_XData.enabled;
                quitButton = t_XData.quitButton;
            }

            if (quitButton != null)
            {
                if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.PVP)
                {
                    quitButton.SetActive(false);
                    UIEventListener.Get(quitButton).onClick = OnClickQuit;
                }
                else
                {
                    quitButton.SetActive(false);
                }
            }

        }


        void OnClickQuit(GameObject go)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
                UIHelper.getString(229), _OnClickConfirm, _OnClickCancel, MessageTipType.Default);
            // Both joysticks are turned off while the dialog is open; cancel turns only joystick
            // "0" back on.
            EasyJoystickNGUI.Instance("0").enabled = false;
            EasyJoystickNGUI.Instance("1").enabled = false;
        }
        private void _OnClickConfirm()
        {
            // The request is made only when GetInstance() converts to true.
            if (GameStrategyPVE.GetInstance())
            {
                GameStrategyPVE.GetInstance().RequestQuitCombat();
            }
        }
        private void _OnClickCancel()
        {
            EasyJoystickNGUI.Instance("0").enabled = true;
        }
    }
}
