using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// The battle options in force, taken from the player's settings by SystemDefaultSetting; the
    /// battle code reads these instead of the settings.
    /// </summary>
    public static class DefaultSettingDefine
    {
        public static bool IsAutoBuyEquip = false;
        public static bool IsAutoLearnSkill = false;
        public static bool IsAutoLockHero = false;
        public static bool IsDirectionTouch = false;
        public static bool LessHpSelectMode = false;
        public static bool DefaultSetting_IsMoveAttack = false;
        /// <summary>
        /// Degrees: a target within this angle of the move direction is attacked on the move.
        /// </summary>
        public static float DefaultSetting_IsMoveAttackAngle = 60f;
        public static float SkillCancelArea = 0.5f;
        public static float ViewSensValue = 0.5f;
        public static int SkillOpType = 0;
        public static int AttackStateType = ATTACK_ST.ATTACK_ST_GENERAL;

        /// <summary>
        /// Told the joystick move type (1 exact, 0 normal) whenever it is applied.
        /// </summary>
        public static UnityAction<int> ExactJoyStickFuncs = null;

        public static void SystemDefaultSetting()
        {
            SystemSettingManager settings = TSingleton<SystemSettingManager>.GetInstance();
            IsAutoBuyEquip = settings.GetSettingValue(SettingDefine.AutoBuyEquip) > 0;
            IsAutoLearnSkill = settings.GetSettingValue(SettingDefine.AutoLearnSkill) > 0;
            IsAutoLockHero = settings.GetSettingValue(SettingDefine.AutoLockHero) > 0;
            IsDirectionTouch = settings.GetSettingValue(SettingDefine.DirectionTouch) > 0;
            LessHpSelectMode = settings.GetSettingValue(SettingDefine.LessHpSelectMode) > 0;
            DefaultSetting_IsMoveAttack = settings.GetSettingValue(SettingDefine.HitAndRunSwitch) > 0;
            SkillCancelArea = settings.GetSettingValue(SettingDefine.SkillCancelArea);
            ViewSensValue = settings.GetSettingValue(SettingDefine.ViewSensValue);
            SettingExactJoyStick();
        }

        public static void SettingExactJoyStick()
        {
            if (ExactJoyStickFuncs != null)
            {
                int type = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ExactJoystick) > 0 ? 1 : 0;
                ExactJoyStickFuncs(type);
            }
        }
    }
}
