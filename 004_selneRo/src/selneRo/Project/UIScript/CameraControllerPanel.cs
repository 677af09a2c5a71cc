/*
 * Toggles a global skill operation mode between 0 and 1 and shows the child button that matches
 * the mode. Clicks are ignored until the battle has started. Switching to mode 0 asks the camera
 * controller to lock in the SuperDis state, and battle end forces mode 0 and the same lock. Awake
 * copies the two labels from XDataCameraControllerPanel. Start finds the child buttons, gives both
 * labels the same UI string and subscribes to battle end. OnDestroy unsubscribes.
 */
using System;
using System.Text;
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.DataManager.UIString;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.UIScript
{
    public class CameraControllerPanel : MonoBehaviour
    {

        private Transform button_on;
        private Transform button_off;
        private UILabel label_on;
        private UILabel label_off;

        // Use this for initialization
        void Start()
        {
            // If a child is missing, this is null, and SetButtonState then does nothing.
            button_on = gameObject.transform.FindChild("Button_On");            
            button_off = gameObject.transform.FindChild("Button_Off");
            
            // Awake runs before Start, so the labels are set here whenever the data component
            // provided them.
            if (null != label_off)
            {
                label_off.text = UIStringDataManager.GetInstance().GetString(944);
            }

            if (null != label_on)
            {
                label_on.text = UIStringDataManager.GetInstance().GetString(944);
            }

            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);
        }

        void OnClick()
        {
            if (!LevelInfoManager.GetInstance().m_BattleStarted.Value)
            {
                return;
            }

            // (x + 1) % 2 flips 1 to 0 and 0 to 1. Any other stored value is folded into that
            // range, for example 5 becomes 0.
            DefaultSettingDefine.SkillOpType = (DefaultSettingDefine.SkillOpType + 1) % 2;

            // Mode 0 shows Button_Off and hides Button_On.
            if (DefaultSettingDefine.SkillOpType == 0)
            {
                SetButtonState(false);
                FreeMoveCameraController.Instance.TryOnLockCamera(FreeMoveCameraController.PlayerState.SuperDis);
            }
            else
            {
                SetButtonState(true);
            }
        }

        private void _OnBattleEnd(object sender, EventArgs param)
        {
            // The mode is reset here without calling SetButtonState, so the visible button stays
            // as last set.
            DefaultSettingDefine.SkillOpType = 0;
            FreeMoveCameraController.Instance.TryOnLockCamera(FreeMoveCameraController.PlayerState.SuperDis);
        }


        private void SetButtonState(bool state)
        {
            if (null == button_on || null == button_off)
            {
                return;
            }

            if (state)
            {
                button_on.gameObject.SetActive(true);
                button_off.gameObject.SetActive(false);
            }
            else
            {
                button_on.gameObject.SetActive(false);
                button_off.gameObject.SetActive(true);
            }
        }
        void OnDestroy()
        {
            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, _OnBattleEnd);
        }


		void Awake()
		{
			XDataCameraControllerPanel xDataComponent = gameObject.GetComponent<XDataCameraControllerPanel>();
			if (xDataComponent != null)
			{
				label_off = xDataComponent.label_off;
				label_on = xDataComponent.label_on;
			}
		}
    }

}
