/*
 * Integer codes of the attack state setting, the general one being 0.
 */
namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Values of DefaultSettingDefine.AttackStateType.
    /// </summary>
    public static class ATTACK_ST
    {
        public const int ATTACK_ST_GENERAL = 0;
        public const int ATTACK_ST_EASTWOOD = 1;
    }
}
