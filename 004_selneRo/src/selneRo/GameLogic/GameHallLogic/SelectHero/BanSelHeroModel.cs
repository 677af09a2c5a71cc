/*
 * Holds the client's view of the ban-pick screen as one singleton split into four parts: BanOpMgr
 * tracks the single banning player, the deadline and the ban slots; SelOpMgr tracks the group
 * allowed to pick and their deadline; SelectInfo holds every seat of both teams; StateMgr holds
 * the phase and the local player's state. Panels reach each part through the Get...Mgr accessors
 * and listen to its notifiers, while callers push new data through the Set... methods. Per-team
 * ban lists keyed by an int team id sit beside these, apart from the TeamType-keyed ban slots.
 * Dispose resets bans, seats and states for the next ban-pick.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using UnityEngine;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// The ban-pick state the ban-pick panels show: the seats of both teams, the ban slots, who
    /// bans or picks now and for how long, the phase, and the heroes banned for the match.
    /// </summary>
    public class BanSelHeroModel : TSingleton<BanSelHeroModel>, IDisposable
    {
        /// <summary>
        /// Each team gets exactly this many ban slots, built on first access by BannedInfo._Slots;
        /// the indexes 0..2 also become the slots' SeatPosition.
        /// </summary>
        public const int BAN_SLOT_NUM = 3;

        /// <summary>Heroes banned by both teams.</summary>
        public class BannedInfo
        {
            /// <summary>
            /// Filled lazily: a team has no entry until one of its slots is first read, so an empty
            /// dictionary means every query sees no bans.
            /// </summary>
            private Dictionary<TeamType, BanPlayerInfo[]> m_slots = new Dictionary<TeamType, BanPlayerInfo[]>();

            public BanPlayerInfo GetBanSlot(TeamType team, int index)
            {
                // Builds the team's slots if they are missing, so a read for a team never seen
                // before still returns a real, unlocked slot.
                BanPlayerInfo[] slots = _Slots(team);
                // An index outside 0..BAN_SLOT_NUM-1 gives null instead of throwing.
                return index >= 0 && index < slots.Length ? slots[index] : null;
            }

            public bool IsBannedHero(int heroID)
            {
                // Only locked slots count, so a tentative choice of heroID is not a ban yet; teams
                // whose slots were never read are simply absent from the scan.
                foreach (BanPlayerInfo[] slots in m_slots.Values)
                {
                    foreach (BanPlayerInfo slot in slots)
                    {
                        if (slot.IsConfirmed && slot.SelectHeroID == heroID)
                            return true;
                    }
                }
                return false;
            }

            /// <summary>Bans made so far (locked slots).</summary>
            public int BannedHeroSum()
            {
                // Counts across every team present; e.g. two locked slots on one team and one on
                // the other give 3, never more than BAN_SLOT_NUM per team.
                int sum = 0;
                foreach (BanPlayerInfo[] slots in m_slots.Values)
                {
                    foreach (BanPlayerInfo slot in slots)
                    {
                        if (slot.IsConfirmed)
                            sum++;
                    }
                }
                return sum;
            }

            /// <summary>The team's first ban slot not locked yet, or null.</summary>
            public BanPlayerInfo GetFreeSlot(TeamType team)
            {
                // Searches in index order, so bans fill slots 0, 1, 2 in turn; once all three are
                // locked Array.Find gives null.
                return Array.Find(_Slots(team), s => !s.IsConfirmed);
            }

            public void Clear()
            {
                // Dropping the arrays instead of unlocking them means the next read builds fresh,
                // unlocked slots for each team.
                m_slots.Clear();
            }

            private BanPlayerInfo[] _Slots(TeamType team)
            {
                BanPlayerInfo[] slots;
                if (!m_slots.TryGetValue(team, out slots))
                {
                    // New slots get their team and their index as SeatPosition, so a slot handed
                    // out by GetFreeSlot knows where it sits.
                    slots = new BanPlayerInfo[BAN_SLOT_NUM];
                    for (int i = 0; i < slots.Length; i++)
                    {
                        slots[i] = new BanPlayerInfo();
                        slots[i].teamType = team;
                        slots[i].SeatPosition = i;
                    }
                    m_slots[team] = slots;
                }
                return slots;
            }
        }

        /// <summary>Who bans now, and until when.</summary>
        public class BanOpMgr
        {
            /// <summary>
            /// Char id of the player who bans now; Clear sets it to 0.
            /// </summary>
            private TSimpleNotifier<int> m_curOperator = new TSimpleNotifier<int>();
            private BannedInfo m_banned = new BannedInfo();
            private float m_totalTime;
            /// <summary>
            /// Absolute deadline on the realtimeSinceStartup clock; m_totalTime keeps the full
            /// length of the turn for progress bars.
            /// </summary>
            private float m_endTime;

            public void AddCurOperatorListener(UnityAction<int, int> l) { m_curOperator.AddListener(l); }
            public void RemoveCurOperatorListener(UnityAction<int, int> l) { m_curOperator.RemoveListener(l); }
            public int GetCurOperationPlayer() { return m_curOperator.Value; }
            public BannedInfo GetBannedInfo() { return m_banned; }
            public float GetTotalLimitTime() { return m_totalTime; }

            public float GetRemainTime()
            {
                // Counts on Unity's real-time clock, which time scaling does not slow, and floors
                // at 0; e.g. a 30 s turn set at 100 s reads 12 at 118 s and 0 from 130 s on.
                return Mathf.Max(0f, m_endTime - Time.realtimeSinceStartup);
            }

            public void SetOperator(int charID, float limitSeconds)
            {
                // The timer fields are written before the operator value, so anything reacting to
                // the new operator already reads the new deadline.
                m_totalTime = limitSeconds;
                m_endTime = Time.realtimeSinceStartup + limitSeconds;
                m_curOperator.Value = charID;
            }

            public void Clear()
            {
                // The timer is left as it was, so GetRemainTime keeps counting toward the old
                // deadline until SetOperator runs again.
                m_banned.Clear();
                m_curOperator.Value = 0;
            }
        }

        /// <summary>Who picks now (several at once), and until when.</summary>
        public class SelOpMgr
        {
            /// <summary>
            /// Public so panels can read or listen directly; SetOperators always replaces its value
            /// with a copy of the caller's list.
            /// </summary>
            public TSimpleNotifier<List<int>> CurrentOpPlayerList = new TSimpleNotifier<List<int>>();
            /// <summary>
            /// Fired with no arguments after each SetOperators; listeners read CurrentOpPlayerList
            /// themselves.
            /// </summary>
            private UnityAction m_operatorsChanged;
            private float m_totalTime;
            private float m_endTime;

            public void AddOperatorsListener(UnityAction l) { m_operatorsChanged += l; }
            public void RemoveOperatorsListener(UnityAction l) { m_operatorsChanged -= l; }
            public float GetTotalLimitTime() { return m_totalTime; }

            public float GetRemainTime()
            {
                return Mathf.Max(0f, m_endTime - Time.realtimeSinceStartup);
            }

            public bool CanPlayerOperate(int charID)
            {
                // The value is null before the first SetOperators, which reads as nobody may pick.
                List<int> list = CurrentOpPlayerList.Value;
                return list != null && list.Contains(charID);
            }

            public void SetOperators(List<int> players, float limitSeconds)
            {
                m_totalTime = limitSeconds;
                m_endTime = Time.realtimeSinceStartup + limitSeconds;
                // The copy keeps later edits to the caller's list from changing who may pick.
                CurrentOpPlayerList.Value = new List<int>(players);
                if (m_operatorsChanged != null)
                    m_operatorsChanged();
            }
        }

        /// <summary>The seats of both teams.</summary>
        public class SelectInfo
        {
            /// <summary>
            /// SetPlayers replaces this with the caller's own list, not a copy, so edits the caller
            /// makes to that list show here.
            /// </summary>
            private List<BanPlayerInfo> m_players = new List<BanPlayerInfo>();

            public BanPlayerInfo GetSelfInfo()
            {
                // Looks up the local player's seat by UserData's char id; null when no seat
                // carries that id.
                return GetPlayerInfo(TSingleton<UserData>.GetInstance().charId);
            }

            public BanPlayerInfo GetPlayerInfo(int charID)
            {
                // First seat whose char id matches, or null when none does.
                return m_players.Find(p => p.PlayerCharID == charID);
            }

            public BanPlayerInfo GetPlayerInfo(TeamType team, int seat)
            {
                return m_players.Find(p => p.teamType == team && p.SeatPosition == seat);
            }

            public bool GetPlayerTeam(int charID, out TeamType team)
            {
                BanPlayerInfo info = GetPlayerInfo(charID);
                // On a miss team is set to the enum's default and false is returned, so callers
                // must check the result before using team.
                team = info == null ? default(TeamType) : info.teamType;
                return info != null;
            }

            /// <summary>Another player has the hero (my own choice does not count).</summary>
            public bool IsOthersSelectHero(int heroID)
            {
                int me = TSingleton<UserData>.GetInstance().charId;
                // heroID 0 never counts as taken, so an empty choice blocks nobody; the local
                // player's own seat is skipped by char id.
                return m_players.Exists(p => p.PlayerCharID != me && p.SelectHeroID == heroID && heroID != 0);
            }

            /// <summary>
            /// A swap with charID works both ways: I may play their hero and they may play mine.
            /// </summary>
            public bool HaveSameHero(int charID, int myHeroID, int otherHeroID)
            {
                BanPlayerInfo other = GetPlayerInfo(charID);
                // Fails when the other player has no seat, either side has no hero yet (0), or
                // both hold the same hero, since swapping would change nothing.
                if (other == null || myHeroID == 0 || otherHeroID == 0 || myHeroID == otherHeroID)
                    return false;
                bool iHave = TSingleton<UserData>.GetInstance().CanUseHeroList.Exists(h => h.hero_id == otherHeroID);
                return iHave && other.OwnHeroList.Contains(myHeroID);
            }

            public List<BanPlayerInfo> GetTeam(TeamType team)
            {
                // Returns a new list on each call, in the seat list's order.
                return m_players.FindAll(p => p.teamType == team);
            }

            public void SetPlayers(List<BanPlayerInfo> players)
            {
                m_players = players;
            }
        }

        /// <summary>The ban-pick phase and my own state in it.</summary>
        public class StateMgr
        {
            private TSimpleNotifier<BanGlobalState> m_global = new TSimpleNotifier<BanGlobalState>();
            private TSimpleNotifier<BanSelfState> m_self = new TSimpleNotifier<BanSelfState>();

            public BanGlobalState CurrentGlobalState { get { return m_global.Value; } }
            public BanSelfState CurrentSelfState { get { return m_self.Value; } }

            public void AddGlobalStateListener(UnityAction<BanGlobalState, BanGlobalState> l) { m_global.AddListener(l); }
            public void RemoveGlobalStateListener(UnityAction<BanGlobalState, BanGlobalState> l) { m_global.RemoveListener(l); }
            public void AddSelfStateListener(UnityAction<BanSelfState, BanSelfState> l) { m_self.AddListener(l); }
            public void RemoveSelfStateListener(UnityAction<BanSelfState, BanSelfState> l) { m_self.RemoveListener(l); }

            public void SetGlobalState(BanGlobalState state) { m_global.Value = state; }
            public void SetSelfState(BanSelfState state) { m_self.Value = state; }
        }

        public TSimpleNotifier<List<int>> AllBanList = new TSimpleNotifier<List<int>>();
        /// <summary>Length of the last countdown after picks end, in seconds.</summary>
        public float FinalCountdownTime;
        /// <summary>Seconds left of that countdown.</summary>
        public int FinalLastTime;

        private BanOpMgr m_banOpMgr = new BanOpMgr();
        private SelOpMgr m_selOpMgr = new SelOpMgr();
        private SelectInfo m_selectInfo = new SelectInfo();
        private StateMgr m_stateMgr = new StateMgr();
        /// <summary>
        /// Keyed by an int team id, unlike BannedInfo's TeamType keys; filled only through
        /// SetTeamBanList.
        /// </summary>
        private Dictionary<int, List<int>> m_teamBans = new Dictionary<int, List<int>>();

        public BanOpMgr GetBanOpMgr() { return m_banOpMgr; }
        public SelOpMgr GetSelOpMgr() { return m_selOpMgr; }
        public SelectInfo GetSelectInfo() { return m_selectInfo; }
        public StateMgr GetStateMgr() { return m_stateMgr; }

        /// <summary>Heroes the team banned.</summary>
        public List<int> GetTeamBanList(int teamID)
        {
            List<int> list;
            // An unknown team gets a fresh empty list that is not stored, so adding to it changes
            // nothing here; a known team gets the stored list itself.
            return m_teamBans.TryGetValue(teamID, out list) ? list : new List<int>();
        }

        public void SetTeamBanList(int teamID, List<int> heroes)
        {
            // Stores the caller's list itself and replaces any earlier one for that team.
            m_teamBans[teamID] = heroes;
        }

        public void Dispose()
        {
            // Resets bans and the ban operator, then the team ban lists, then the seats to an
            // empty list rather than null so lookups keep working, then the phase to None and the
            // local state to PREPARE.
            m_banOpMgr.Clear();
            m_teamBans.Clear();
            m_selectInfo.SetPlayers(new List<BanPlayerInfo>());
            m_stateMgr.SetGlobalState(BanGlobalState.None);
            m_stateMgr.SetSelfState(BanSelfState.PREPARE);
        }
    }
}
