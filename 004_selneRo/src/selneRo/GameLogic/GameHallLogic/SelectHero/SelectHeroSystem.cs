using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;

namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// The hero selection before a battle. The game server opens it with the seats, the heroes
    /// to pick from and the time allowed, then reports every seat's pick, confirmation and load
    /// percent; the player's own clicks and picks are sent to it. The countdown runs here, frame
    /// by frame.
    /// </summary>
    public class SelectHeroSystem : TSingleton<SelectHeroSystem>, IDisposable
    {
        /// <summary>
        /// The selection's countdown: CurTime is what is left, CurTotalTime the whole time;
        /// OnFinalCountDown is told once when FinalCountTime seconds remain.
        /// </summary>
        public class TimeManager
        {
            public TSimpleNotifier<float> CurTime = new TSimpleNotifier<float>(0f);
            public TSimpleNotifier<float> CurTotalTime = new TSimpleNotifier<float>(0f);
            public float FinalCountTime = 0f;
            public UnityAction OnFinalCountDown = null;

            private bool m_running = false;
            private bool m_finalTold = false;

            public void Start(float totalTime, float finalCountTime)
            {
                FinalCountTime = finalCountTime;
                CurTotalTime.Value = totalTime;
                CurTime.Value = totalTime;
                m_finalTold = false;
                m_running = true;
            }

            public void Stop()
            {
                m_running = false;
            }

            public void Update(float deltaTime)
            {
                if (!m_running)
                {
                    return;
                }
                CurTime.Value = Mathf.Max(0f, CurTime.Value - deltaTime);
                if (!m_finalTold && CurTime.Value <= FinalCountTime)
                {
                    m_finalTold = true;
                    if (OnFinalCountDown != null)
                    {
                        OnFinalCountDown();
                    }
                }
                if (CurTime.Value <= 0f)
                {
                    m_running = false;
                }
            }
        }

        /// <summary>
        /// The seats and what each player picked; the player's own seat is the one with their
        /// character id.
        /// </summary>
        public class PlayerSelectManager
        {
            private Dictionary<long, SeatInfo> m_seats = new Dictionary<long, SeatInfo>();
            private UnityAction<int, int> m_userSelectListeners = null;

            private static long _Key(TeamType team, int seat)
            {
                return ((long)team << 32) | (uint)seat;
            }

            public SeatInfo GetSeatInfo(TeamType team, int seat)
            {
                SeatInfo info;
                m_seats.TryGetValue(_Key(team, seat), out info);
                return info;
            }

            public SeatInfo GetOrAddSeat(TeamType team, int seat)
            {
                SeatInfo info = GetSeatInfo(team, seat);
                if (info == null)
                {
                    info = new SeatInfo();
                    info.TeamID = team;
                    info.SeatPosition = seat;
                    info.SelectHeroID.AddListener(
                        (cur, last) => { if (info == GetUserSeat() && m_userSelectListeners != null) m_userSelectListeners(cur, last); });
                    m_seats.Add(_Key(team, seat), info);
                }
                return info;
            }

            public SeatInfo GetUserSeat()
            {
                int charId = TSingleton<UserData>.GetInstance().charId;
                foreach (SeatInfo seat in m_seats.Values)
                {
                    if (seat.PlayerID == charId)
                    {
                        return seat;
                    }
                }
                return null;
            }

            public int GetUserSelectHeroId()
            {
                SeatInfo seat = GetUserSeat();
                return seat == null ? 0 : seat.SelectHeroID.Value;
            }

            /// <summary>
            /// True when a team mate (not the player) has picked that hero.
            /// </summary>
            public bool IsPartnerSelectHero(int heroId)
            {
                SeatInfo mine = GetUserSeat();
                foreach (SeatInfo seat in m_seats.Values)
                {
                    if (seat != mine && mine != null && seat.TeamID == mine.TeamID && seat.SelectHeroID.Value == heroId)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Tells the listeners of the player's pick his seat's hero again, unchanged (a refused pick).
            /// </summary>
            public void TellUserSelectHero()
            {
                SeatInfo seat = GetUserSeat();
                if (seat != null && m_userSelectListeners != null)
                {
                    m_userSelectListeners(seat.SelectHeroID.Value, seat.SelectHeroID.Value);
                }
            }

            public void AddUserSelectHeroListener(UnityAction<int, int> listener)
            {
                m_userSelectListeners += listener;
            }

            public void RemoveUserSelectHeroListener(UnityAction<int, int> listener)
            {
                m_userSelectListeners -= listener;
            }

            public void Clear()
            {
                m_seats.Clear();
            }
        }

        /// <summary>
        /// The player's own clicks and picks, sent to the game server.
        /// </summary>
        public class HeroSelectionManager
        {
            public TSimpleNotifier<int> CurClickHeroID = new TSimpleNotifier<int>(0);

            public void SelectHero(int heroId)
            {
                CurClickHeroID.Value = heroId;
                JsonData req = new JsonData();
                req["heroId"] = heroId;
                TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_SELECT_HERO, req);
            }

            public void RequestConfirmSelection()
            {
                JsonData req = new JsonData();
                req["heroId"] = CurClickHeroID.Value;
                TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_CONFIRM_HERO, req);
            }

            public void RequestGiveUpSelection()
            {
                TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_GIVEUP_HERO, null);
            }
        }

        /// <summary>
        /// The heroes the player may pick from.
        /// </summary>
        public class HeroListViewManager
        {
            public List<int> SelectHeroList = new List<int>();
        }

        public TimeManager TimeMgr = new TimeManager();
        public PlayerSelectManager PlayerSelectMgr = new PlayerSelectManager();
        public HeroSelectionManager HeroSelection = new HeroSelectionManager();
        public HeroListViewManager HeroListView = new HeroListViewManager();

        public static SelectHeroSystem Instance
        {
            get { return TSingleton<SelectHeroSystem>.GetInstance(); }
        }

        public SelectHeroSystem()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_SELECT_HERO_BEGIN, _OnBegin);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_SEAT_UPDATE, _OnSeatUpdate);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.e_On_Hero_SetSkin, _OnSetSkin);
        }

        /// <summary>
        /// The skin the player picked for his hero (HeroSkinItem), sent to the game server, which tells it with the battle.
        /// </summary>
        private void _OnSetSkin(object skinId)
        {
            JsonData req = new JsonData();
            req["skinId"] = (int)skinId;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_SET_HERO_SKIN, req);
        }

        /// <summary>
        /// {totalTime, finalCountTime, heroes:[id...], seats:[{team, seat, charId, charName,
        /// charHead}...]}: the selection begins, on its screen.
        /// </summary>
        private void _OnBegin(JsonData data)
        {
            PlayerSelectMgr.Clear();
            HeroSelection.CurClickHeroID.Value = 0;
            HeroListView.SelectHeroList.Clear();
            JsonData heroes = data["heroes"];
            for (int i = 0; i < heroes.Count; ++i)
            {
                HeroListView.SelectHeroList.Add((int)heroes[i]);
            }
            JsonData seats = data["seats"];
            for (int i = 0; i < seats.Count; ++i)
            {
                JsonData s = seats[i];
                SeatInfo seat = PlayerSelectMgr.GetOrAddSeat((TeamType)(int)s["team"], (int)s["seat"]);
                RoomPlayer player = new RoomPlayer();
                player.CharID = (int)s["charId"];
                player.CharName = (string)s["charName"];
                player.CharHead = (int)s["charHead"];
                seat.SetPlayer(player.CharID, player);
            }
            TimeMgr.Start(float.Parse(data["totalTime"].ToString()), float.Parse(data["finalCountTime"].ToString()));
            // This match's ban-pick has not begun: its screen, made anew after a battle, is told the model's state as it
            // listens, before it has its parts, so the last match's turn, seats and finish must not stand.
            TSingleton<BanSelHeroModel>.GetInstance().Dispose();
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.SelectHero);
        }

        /// <summary>
        /// {team, seat, heroId, confirm, percent}; the player's own pick locked is told as the selection's confirm result,
        /// his pick refused (his seat as it stands, which his ready then confirms) to the hero list again, another player's
        /// pick to the hero list (which greys a team mate's hero).
        /// </summary>
        private void _OnSeatUpdate(JsonData data)
        {
            SeatInfo seat = PlayerSelectMgr.GetSeatInfo((TeamType)(int)data["team"], (int)data["seat"]);
            if (seat == null)
            {
                return;
            }
            bool refused = seat == PlayerSelectMgr.GetUserSeat() && seat.SelectHeroID.Value == (int)data["heroId"] && !(bool)data["confirm"];
            seat.SelectHeroID.Value = (int)data["heroId"];
            if (seat == PlayerSelectMgr.GetUserSeat() && (bool)data["confirm"])
            {
                // My hero, as the battle's skill buttons and my confirm's avatar screen read it.
                TSingleton<UserData>.GetInstance().selectedheroList[0] = seat.SelectHeroID.Value;
            }
            seat.ConfirmState.Value = (bool)data["confirm"];
            seat.Percent.Value = float.Parse(data["percent"].ToString());
            if (seat != PlayerSelectMgr.GetUserSeat())
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILogicEvent_PartnerSelectHero, seat.SelectHeroID.Value);
            }
            else if (seat.ConfirmState.Value)
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHeroResult, seat.SelectHeroID.Value);
            }
            else if (refused)
            {
                HeroSelection.CurClickHeroID.Value = seat.SelectHeroID.Value;
                PlayerSelectMgr.TellUserSelectHero();
            }
        }

        public void Update()
        {
            TimeMgr.Update(Time.deltaTime);
        }

        /// <summary>
        /// The battle starts: the countdown stops.
        /// </summary>
        public void OnServerNotifyStartBattle()
        {
            TimeMgr.Stop();
        }

        /// <summary>
        /// Leaving the selection forgets the seats and picks.
        /// </summary>
        public void QuitSelectHero()
        {
            TimeMgr.Stop();
            PlayerSelectMgr.Clear();
            HeroListView.SelectHeroList.Clear();
            HeroSelection.CurClickHeroID.Value = 0;
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_SELECT_HERO_BEGIN, _OnBegin);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_SEAT_UPDATE, _OnSeatUpdate);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.e_On_Hero_SetSkin, _OnSetSkin);
            QuitSelectHero();
        }
    }
}
