using System;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;

namespace selneRo.GameLogic.Others.BattleNoticeSystem
{
    /// <summary>
    /// Turns the deaths of a PVP battle into notices: first blood, kill streaks (3 spree, 4
    /// dominating, 5 unstoppable, 6 godlike, 7 and more holy shit), quick double kills, ending a
    /// streak (shut down) and destroyed buildings; and the boss's birth and death.
    /// </summary>
    public class BattleNoticePVP : TSingleton<BattleNoticePVP>, IDisposable
    {
        public const float DOUBLE_KILL_TIME = 10f;

        private bool m_bInit = false;
        private bool m_bFirstBlood = false;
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
            if (mgr.IsBuild(args.iDeadActorID))
            {
                content.type = BattleNoticeDefine.TypeDefine.Build;
                content.noticeID = (int)BattleNoticeDefine.NoticeID.TowerDestroy;
                mgr.AddNotice(content);
                return content;
            }
            if (_IsGodBoss(args.iDeadActorID))
            {
                content.type = BattleNoticeDefine.TypeDefine.System;
                content.defineID = BattleNoticeDefine.DefineID.GodBossDead;
                mgr.AddNotice(content);
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.God_Dragon_Damage, content);
                return content;
            }
            if (!_IsHero(args.iDeadActorID))
                return null;

            int deadStreak;
            m_Streaks.TryGetValue(args.iDeadActorID, out deadStreak);
            m_Streaks[args.iDeadActorID] = 0;
            int streak;
            m_Streaks.TryGetValue(args.iAttackActorID, out streak);
            streak++;
            m_Streaks[args.iAttackActorID] = streak;
            float last;
            bool quick = m_LastKillTime.TryGetValue(args.iAttackActorID, out last) && time - last <= DOUBLE_KILL_TIME;
            m_LastKillTime[args.iAttackActorID] = time;

            content.type = BattleNoticeDefine.TypeDefine.Hero;
            content.attackSENum = streak;
            content.defendSENum = deadStreak;
            BattleNoticeDefine.NoticeID id = BattleNoticeDefine.NoticeID.Kill;
            if (!m_bFirstBlood)
            {
                m_bFirstBlood = true;
                id = BattleNoticeDefine.NoticeID.FirstBlood;
            }
            else if (deadStreak >= 3)
                id = BattleNoticeDefine.NoticeID.ShutDown;
            else if (streak >= 7)
                id = BattleNoticeDefine.NoticeID.HolyShit;
            else if (streak >= 6)
                id = BattleNoticeDefine.NoticeID.Godlike;
            else if (streak >= 5)
                id = BattleNoticeDefine.NoticeID.UnStoppable;
            else if (streak >= 4)
                id = BattleNoticeDefine.NoticeID.Dominating;
            else if (streak >= 3)
                id = BattleNoticeDefine.NoticeID.KillSpree;
            else if (quick)
                id = BattleNoticeDefine.NoticeID.DoubleKill;
            content.noticeID = (int)id;
            mgr.AddNotice(content);
            return content;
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
            if (m_bInit)
            {
                TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, OnActorDead);
                TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.SPAWN_ACTOR, OnActorSpawn);
            }
            m_bInit = false;
            m_bFirstBlood = false;
            m_Streaks.Clear();
            m_LastKillTime.Clear();
        }
    }
}
