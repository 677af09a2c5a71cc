/*
 * Decides whether a normal attack click is allowed. When it is not and move-attack is off, it
 * counts the refused clicks so that repeated ones vibrate the device and show a red tip.
 * CheckCanClick is the entry point, and the timing fields keep the recent click history between
 * calls.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.UIScript
{
    public class WrongClickDetector 
    {
        private float lastLastWrongTime = 0;
        private float lastWrongTime = 0;
        private float lastShakeTime;

        public WrongClickDetector()
        {
        }

        public bool CheckCanClick()
        {
            if (CanClickNormalAttack())
            {
                return true;
            }
            if (DefaultSettingDefine.DefaultSetting_IsMoveAttack == false)
            {
                OnWrongClick();
            }
            return false;
        }
        private bool CanClickNormalAttack()
        {
            // A click is allowed when the virtual joystick is off, when the active hero's attack
            // may interrupt movement with move-attack on, or when the active hero has no current
            // enemy.
            bool joystickOn = EasyJoystickNGUI.Instance("0").virtualJoystick;
            if (joystickOn == false)
            {
                return true;
            }
            if (MoveAttackRule.AttackCanInterruptMove(BvEventProcess.Instance.CurActiveHero) && DefaultSettingDefine.DefaultSetting_IsMoveAttack == true)
            {
                return true;
            }
            if (BvEventProcess.Instance.CurActiveHero != null && BvEventProcess.Instance.CurActiveHero.CurrentEnemy == null)
            {
                return true;
            }
            return false;
        }

        private void OnWrongClick()
        {
            float curtime = Time.timeSinceLevelLoad;
            // lastLastWrongTime holds the time of the refused click two clicks back, so three
            // refused clicks within 6 seconds trigger a shake. Clicks at 10, 11 and 12 seconds
            // store 10, then 11, and shake on the third; both times then reset to zero. Because
            // the fields start at zero, any refused click in the first 6 seconds after level load
            // also shakes.
            if (curtime - lastLastWrongTime <= 6)
            {
                ShakeDevice();
                lastLastWrongTime = 0;
                lastWrongTime = 0;
            }
            else
            {
                lastLastWrongTime = lastWrongTime;
                lastWrongTime = curtime;
            }
		}
        private void ShakeDevice()
        {
            // Vibration and tip happen at most once every 4 seconds; with lastShakeTime starting
            // at zero, none happen in the first 4 seconds after level load.
            if (Time.timeSinceLevelLoad - lastShakeTime > 4f)
            {
                UIHelper.SetHandheldVibrate();
                ShowWrongTips();
                lastShakeTime = Time.timeSinceLevelLoad;
            }
        }
        private void ShowWrongTips()
        {
            if(BattleViewTips.Instance)
                BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(256), Color.red);
        }
    }
}
