using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.AttackTargetFSM
{
    /// <summary>
    /// The attack-target machine of a unit. NormalAttackState is the unit state (a
    /// DynamicCharactor state key) that is true while the unit may use its normal attack.
    /// </summary>
    public static class CAttackTargetFSM
    {
        public const int NormalAttackState = (int)CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK;
    }
}
