/*
 * Names the categories and ids that battle notices carry: TypeDefine gives a notice's kind,
 * NoticeID its event, and DefineID the event of a system notice. NoticeID values come in blocks:
 * plain battle events from 1, self and streak notices from 101, building notices from 201. Members
 * with no value follow the one before by one.
 */
namespace selneRo.GameLogic.Others.BattleNoticeSystem
{
    /// <summary>
    /// Kinds and ids of the battle notices (kills, streaks, buildings, bosses).
    /// </summary>
    public class BattleNoticeDefine
    {
        public enum TypeDefine
        {
            DEFAULT = 0,
            Hero = 1,
            Build = 2,
            System = 3,
            SuperEquip = 4,
            NOTICE_TYPE_MONSTER_KILL = 5,
        }

        public enum NoticeID
        {
            None = 0,
            Kill = 1,
            /// <summary>
            /// FirstBlood is 2 and each following member adds one, up to BuySuperEquip at 22.
            /// </summary>
            FirstBlood,
            DoubleKill,
            KillSpree,
            Dominating,
            UnStoppable,
            Godlike,
            HolyShit,
            ShutDown,
            Ace,
            TowerDestroy,
            KillDragon,
            KillFreeDragon,
            KillBlueDragon,
            KillRedDragon,
            KillBlackDragon,
            KillGreenDragon,
            KillBossDragon,
            KillFire,
            KillBandit,
            KillSmog,
            BuySuperEquip,
            /// <summary>
            /// Starts a new block, so DOUBLE_KILLING is 102 and SELF_KILL_BUILD ends it at 110.
            /// </summary>
            NOTICE_SELF_ID_FIRST_BLOOD = 101,
            NOTICE_SELF_ID_DOUBLE_KILLING,
            NOTICE_SELF_ID_MULTI_KILL,
            NOTICE_SELF_ID_MEGA_KILL,
            NOTICE_SELF_ID_ULTRA_KILL,
            NOTICE_SELF_ID_LUDICROUS_KILL,
            NOTICE_SELF_ID_HOLY_SHIT,
            NOTICE_SELF_ID_MONSTER_KILL,
            SELF_SPELL_DEAD_HERO,
            SELF_KILL_BUILD,
            /// <summary>
            /// Starts another block: BUILD_ENEMY_ENEMY is 202 and DECEISVE_FAIL 205.
            /// </summary>
            NOTICE_ID_BUILD_SELF_SELF = 201,
            NOTICE_ID_BUILD_ENEMY_ENEMY,
            NOTICE_ID_BUILD_SELF_GET_DESTOR,
            NOTICE_ID_BUILD_ENEMY_GET_DESTOR,
            NOTICE_ID_DECEISVE_FAIL,
        }

        public enum DefineID
        {
            None = 0,
            GodBossBorn = 1,
            GodBossDead = 2,
        }
    }
}
