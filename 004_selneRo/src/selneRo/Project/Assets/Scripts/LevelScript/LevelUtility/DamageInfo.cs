using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// One hit: attacker and defender, their kinds, what the damage came from and how much it was.
    /// </summary>
    public class DamageInfo : EventArgs
    {
        public int iAttackID;
        public int iDefencerID;
        public int iDamage;
        public EActorType eAttackerType;
        public EActorType eDefencerType;
        public EDamageSourceType eSourceType;
    }
}
