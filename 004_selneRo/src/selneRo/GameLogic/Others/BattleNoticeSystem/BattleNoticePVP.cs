/*
 * Once initialized, turns actor deaths and spawns into notices queued in BattleNoticeMgr.
 * Per-actor state lives in two dictionaries keyed by instance id, the current kill streak and the
 * time of the last kill, and one flag records whether the match's first hero kill has happened.
 * BattleNoticePVPInit must run before any event is heard, and Dispose at the match's end so the
 * next match starts with no streaks, no first blood and an empty notice queue. OnDead is public
 * and takes the time as an argument, so it can be called without an event.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others.BattleNoticeSystem
{
    /// <summary>
    /// Turns the deaths of a PVP battle into the notices BattleNoticeNormal shows: first blood, kill
    /// streaks (3 multi, 4 mega, 5 ultra, 6 monster, 7 ludicrous, 8 and more holy shit), quick double
    /// kills, other hero kills and destroyed buildings; and the boss's birth and death.
    /// </summary>
    public class BattleNoticePVP : TSingleton<BattleNoticePVP>, IDisposable
    {
        /// <summary>
        /// Two kills by one attacker no more than 10 s apart on Time.time make a double kill; e.g.
        /// kills at 40 s and 50 s qualify, at 40 s and 50.5 s they do not.
        /// </summary>
        public const float DOUBLE_KILL_TIME = 10f;

        /// <summary>
        /// Keeps a second BattleNoticePVPInit call from subscribing twice.
        /// </summary>
        private bool m_bInit = false;
        private bool m_bFirstBlood = false;
        /// <summary>
        /// Streak per instance id: a death resets the victim to 0, and an actor not yet present
        /// reads as 0.
        /// </summary>
        private Dictionary<int, int> m_Streaks = new Dictionary<int, int>();
        private Dictionary<int, float> m_LastKillTime = new Dictionary<int, float>();

        public void BattleNoticePVPInit()
        {
            if (m_bInit)
                return;
            m_bInit = true;
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, OnActorDead);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.SPAWN_ACTOR, OnActorSpawn);
        }

        /// <summary>
        /// The boss's birth is announced by the boss banner and marked on the minimap.
        /// </summary>
        private void OnActorSpawn(object sender, EventArgs e)
        {
            DynamicCharactor actor = sender as DynamicCharactor;
            // Only the god boss's spawn makes a notice; other spawns are ignored.
            if (actor != null && _IsGodBoss(actor.InstanceID))
            {
                BattleNoticeContent content = new BattleNoticeContent();
                content.type = BattleNoticeDefine.TypeDefine.System;
                content.defineID = BattleNoticeDefine.DefineID.GodBossBorn;
                content.defendID = actor.InstanceID;
                TSingleton<BattleNoticeMgr>.GetInstance().AddNotice(content);
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.God_Dragon_Birth, actor);
            }
        }

        private void OnActorDead(object sender, EventArgs e)
        {
            DeadEventArgs args = e as DeadEventArgs;
            if (args != null)
                OnDead(args, UnityEngine.Time.time);
        }

        /// <summary>
        /// Builds the notice for one death at the given battle time and queues it.
        /// </summary>
        public BattleNoticeContent OnDead(DeadEventArgs args, float time)
        {
            BattleNoticeMgr mgr = TSingleton<BattleNoticeMgr>.GetInstance();
            BattleNoticeContent content = new BattleNoticeContent();
            content.attackID = args.iAttackActorID;
            content.defendID = args.iDeadActorID;
            content.attackTeamID = args.iAttackerTeam;
            // The notice panel's notice (BattleNoticeNormal) shows kills of this type, with its own ids and the text.
            content.type = BattleNoticeDefine.TypeDefine.NOTICE_TYPE_MONSTER_KILL;
            content.content = _Name(args.iAttackActorID) + " > " + _Name(args.iDeadActorID);
            // Buildings are checked first and return early, so their deaths never touch streaks or
            // first blood.
            if (mgr.IsBuild(args.iDeadActorID))
            {
                bool own = DynamicCharactorMgr.GetInstance().FindCharactor(args.iDeadActorID).TeamID == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID;
                // Chooses the id by whether the destroyed building is on the local player's team.
                content.noticeID = (int)(own ? BattleNoticeDefine.NoticeID.NOTICE_ID_BUILD_SELF_GET_DESTOR : BattleNoticeDefine.NoticeID.NOTICE_ID_BUILD_ENEMY_GET_DESTOR);
                mgr.AddNotice(content);
                return content;
            }
            // The boss's death becomes a system notice; like buildings, it leaves streaks alone.
            if (_IsGodBoss(args.iDeadActorID))
            {
                content.type = BattleNoticeDefine.TypeDefine.System;
                content.defineID = BattleNoticeDefine.DefineID.GodBossDead;
                mgr.AddNotice(content);
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.God_Dragon_Damage, content);
                return content;
            }
            // Any other non-hero death produces no notice and returns null, leaving streaks
            // unchanged.
            if (!_IsHero(args.iDeadActorID))
                return null;

            int deadStreak;
            // Read before the reset so the notice can show the streak the victim just lost; e.g. a
            // victim on 4 gives defendSENum 4.
            m_Streaks.TryGetValue(args.iDeadActorID, out deadStreak);
            m_Streaks[args.iDeadActorID] = 0;
            int streak;
            // The attacker's streak counts kills since its own last death: three kills without
            // dying make 3.
            m_Streaks.TryGetValue(args.iAttackActorID, out streak);
            streak++;
            m_Streaks[args.iAttackActorID] = streak;
            float last;
            // Compared with the attacker's previous kill before this one is recorded, so an
            // attacker's first kill is never quick.
            bool quick = m_LastKillTime.TryGetValue(args.iAttackActorID, out last) && time - last <= DOUBLE_KILL_TIME;
            m_LastKillTime[args.iAttackActorID] = time;

            content.attackSENum = streak;
            content.defendSENum = deadStreak;
            BattleNoticeDefine.NoticeID id = BattleNoticeDefine.NoticeID.SELF_SPELL_DEAD_HERO;
            // Precedence: the match's first hero kill is always first blood whatever the streak,
            // then the highest streak tier, then a quick double kill, else a plain kill; e.g. a
            // streak of 2 within 10 s is a double kill, while a streak of 3 is a multi kill even
            // when quick.
            if (!m_bFirstBlood)
            {
                m_bFirstBlood = true;
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_FIRST_BLOOD;
            }
            else if (streak >= 8)
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_HOLY_SHIT;
            else if (streak >= 7)
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_LUDICROUS_KILL;
            else if (streak >= 6)
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_MONSTER_KILL;
            else if (streak >= 5)
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_ULTRA_KILL;
            else if (streak >= 4)
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_MEGA_KILL;
            else if (streak >= 3)
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_MULTI_KILL;
            else if (quick)
                id = BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_DOUBLE_KILLING;
            content.noticeID = (int)id;
            mgr.AddNotice(content);
            return content;
        }

        private static string _Name(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            return actor != null && actor.staticData != null ? actor.staticData.Name : string.Empty;
        }

        private static bool _IsHero(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            return actor != null && actor.staticData != null && actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO;
        }

        private static bool _IsGodBoss(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            return actor != null && actor.staticData != null && actor.staticData.RoleID == GlobalDefine.GodDragonRoleID;
        }

        public void Dispose()
        {
            // Listeners are removed only if Init added them; the state below resets either way so
            // the singleton can be initialized again.
            if (m_bInit)
            {
                TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, OnActorDead);
                TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.SPAWN_ACTOR, OnActorSpawn);
            }
            m_bInit = false;
            m_bFirstBlood = false;
            m_Streaks.Clear();
            m_LastKillTime.Clear();
            // The match is over (its notice panel's end): the notices it left waiting are not the next match's.
            TSingleton<BattleNoticeMgr>.GetInstance().Dispose();
        }
    }
}
