using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.UIScript;

namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// Ban-pick with the server: choosing and locking a ban or a pick, and taking the server's
    /// ban-pick messages into BanSelHeroModel. A hero is locked only when the server says so. A hero swap with a teammate
    /// once the picks are done (a seat's swap button, the asked player's agree or refuse) goes to the server, whose
    /// notices are told to the seats and the screen ({applyCharID, dealCharID, swapType}).
    /// </summary>
    public class BanSelHeroSystem : TSingleton<BanSelHeroSystem>, IDisposable
    {
        public const int MSG_BANPICK_INFO = 8201;
        public const int MSG_SELECT = 8202;
        public const int MSG_CONFIRM = 8203;
        public const int MSG_BAN_OPERATOR = 8204;
        public const int MSG_SEL_OPERATORS = 8205;
        public const int MSG_ALL_BAN_LIST = 8206;
        public const int MSG_SEAT_STATE = 8207;
        public const int MSG_REFRESH = 8208;
        public const int MSG_APPLY_SWAP = 8209;
        public const int MSG_DEAL_SWAP = 8210;
        public const int MSG_SWAP_NOTIFY = 8211;

        /// <summary>Choosing and locking one kind of hero choice (a ban, or a pick).</summary>
        public class Selection
        {
            private bool m_isBan;
            private int m_heroID;

            public Selection(bool isBan)
            {
                m_isBan = isBan;
            }

            /// <summary>Shows the hero on my seat (or my team's ban slot, and on the hero list) and tells the server.</summary>
            public void SelectHero(int heroID)
            {
                m_heroID = heroID;
                BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
                BanPlayerInfo self = model.GetSelectInfo().GetSelfInfo();
                if (m_isBan)
                {
                    BanPlayerInfo slot = self == null ? null : model.GetBanOpMgr().GetBannedInfo().GetFreeSlot(self.teamType);
                    if (slot != null)
                        slot.SetSelectHero(heroID);
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_SelfSelectBanHero, heroID);
                }
                else if (self != null && !self.IsConfirmed)
                {
                    self.SetSelectHero(heroID);
                }
                JsonData body = HallRequest.NewBody();
                body["ban"] = m_isBan;
                body["heroID"] = heroID;
                HallRequest.Send(MSG_SELECT, body);
            }

            public void RequestConfirmSelection()
            {
                JsonData body = HallRequest.NewBody();
                body["ban"] = m_isBan;
                body["heroID"] = m_heroID;
                HallRequest.Send(MSG_CONFIRM, body);
            }
        }

        public Selection BanSelection = new Selection(true);
        public Selection HeroSelection = new Selection(false);

        /// <summary>A ban-pick is going on.</summary>
        public bool IsActive
        {
            get
            {
                BanGlobalState state = TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().CurrentGlobalState;
                return state != BanGlobalState.None && state != BanGlobalState.Finish;
            }
        }

        public BanSelHeroSystem()
        {
            HallRequest.Listen(MSG_BANPICK_INFO, OnBanPickInfo);
            HallRequest.Listen(MSG_BAN_OPERATOR, OnBanOperator);
            HallRequest.Listen(MSG_SEL_OPERATORS, OnSelOperators);
            HallRequest.Listen(MSG_ALL_BAN_LIST, OnAllBanList);
            HallRequest.Listen(MSG_SEAT_STATE, OnSeatState);
            HallRequest.Listen(MSG_APPLY_SWAP, OnApplySwap);
            HallRequest.Listen(MSG_DEAL_SWAP, OnDealSwap);
            HallRequest.Listen(MSG_SWAP_NOTIFY, OnSwapNotify);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_OnSWAP, _OnRequestSwap);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_ResultOnSWAP, _OnRequestDealSwap);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_BANPICK_INFO, OnBanPickInfo);
            HallRequest.Unlisten(MSG_BAN_OPERATOR, OnBanOperator);
            HallRequest.Unlisten(MSG_SEL_OPERATORS, OnSelOperators);
            HallRequest.Unlisten(MSG_ALL_BAN_LIST, OnAllBanList);
            HallRequest.Unlisten(MSG_SEAT_STATE, OnSeatState);
            HallRequest.Unlisten(MSG_APPLY_SWAP, OnApplySwap);
            HallRequest.Unlisten(MSG_DEAL_SWAP, OnDealSwap);
            HallRequest.Unlisten(MSG_SWAP_NOTIFY, OnSwapNotify);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_OnSWAP, _OnRequestSwap);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVENT_ResultOnSWAP, _OnRequestDealSwap);
        }

        /// <summary>My swap request to a teammate, or its cancel (stSwapHeroInfoParam: the teammate as dealCharID).</summary>
        private void _OnRequestSwap(object param)
        {
            stSwapHeroInfoParam swap = (stSwapHeroInfoParam)param;
            JsonData body = HallRequest.NewBody();
            body["charID"] = swap.dealCharID;
            body["swapType"] = swap.swapType;
            HallRequest.Send(MSG_APPLY_SWAP, body);
        }

        /// <summary>My agree or refuse to a teammate's request (the teammate as applyCharID).</summary>
        private void _OnRequestDealSwap(object param)
        {
            stSwapHeroInfoParam swap = (stSwapHeroInfoParam)param;
            JsonData body = HallRequest.NewBody();
            body["charID"] = swap.applyCharID;
            body["swapType"] = swap.swapType;
            HallRequest.Send(MSG_DEAL_SWAP, body);
        }

        private static stSwapHeroInfoParam _Swap(JsonData data)
        {
            stSwapHeroInfoParam swap = default(stSwapHeroInfoParam);
            swap.applyCharID = HallRequest.GetInt(data, "applyCharID");
            swap.dealCharID = HallRequest.GetInt(data, "dealCharID");
            swap.swapType = HallRequest.GetInt(data, "swapType");
            return swap;
        }

        /// <summary>My request (or cancel) answered.</summary>
        public void OnApplySwap(JsonData data)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_APPLY_SWAP_HERO_RESULT, _Swap(data));
        }

        /// <summary>My agree or refuse answered.</summary>
        public void OnDealSwap(JsonData data)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_DEAL_SWAP_HERO_RESULT, _Swap(data));
        }

        /// <summary>A swap of my team asked, withdrawn, agreed or refused.</summary>
        public void OnSwapNotify(JsonData data)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOTIFY_SWAP_HERO_RESULT, _Swap(data));
        }

        /// <summary>The seats of my team (OURS) or the other (ENEMY), by seat.</summary>
        public Dictionary<int, BanPlayerInfo> GetBanTeamInfo(TeamType team)
        {
            SortedDictionary<int, BanPlayerInfo> sorted = new SortedDictionary<int, BanPlayerInfo>();
            BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
            BanPlayerInfo self = model.GetSelectInfo().GetSelfInfo();
            if (self != null)
            {
                bool ours = team == TeamType.OURS;
                for (int i = 0; i < BanSelHeroModel.BAN_SLOT_NUM; i++)
                {
                    foreach (TeamType t in new TeamType[] { TeamType.TeamType_Friended, TeamType.TeamType_Enemiy })
                    {
                        BanPlayerInfo slot = model.GetBanOpMgr().GetBannedInfo().GetBanSlot(t, i);
                        if (slot != null && slot.IsConfirmed && ((t == self.teamType) == ours))
                            sorted[i] = slot;
                    }
                }
            }
            return new Dictionary<int, BanPlayerInfo>(sorted);
        }

        /// <summary>Asks the server to send the whole ban-pick state again.</summary>
        public void RequestRefresh()
        {
            HallRequest.Send(MSG_REFRESH, HallRequest.NewBody());
        }

        /// <summary>
        /// Ban-pick begins (or its refresh): both teams' players by seat. Who sits there (name, flag, corps) is the match's
        /// teams, as the seats, the ban and pick tips and a swap's refusal read them until the battle's init tells them.
        /// </summary>
        public void OnBanPickInfo(JsonData data)
        {
            BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
            List<BanPlayerInfo> players = new List<BanPlayerInfo>();
            Dictionary<int, CombatTeamInfo> teams = new Dictionary<int, CombatTeamInfo>();
            int myTeam = HallRequest.GetInt(data, "myTeam");
            foreach (JsonData p in HallRequest.GetList(data, "players"))
            {
                int charID = HallRequest.GetInt(p, "charID");
                int teamID = HallRequest.GetInt(p, "team");
                if (!teams.ContainsKey(teamID))
                    teams[teamID] = new CombatTeamInfo { teamid = teamID };
                teams[teamID].setCharInfo(CombatStrategy.ReadChar(charID, p));
                int seat = HallRequest.GetInt(p, "seat");
                TeamType team = teamID == myTeam ? TeamType.TeamType_Friended : TeamType.TeamType_Enemiy;
                // A seat the refresh sends again keeps its info (the screen's rows listen on it).
                BanPlayerInfo info = model.GetSelectInfo().GetPlayerInfo(team, seat);
                if (info == null || info.PlayerCharID != charID)
                    info = new BanPlayerInfo();
                info.PlayerCharID = charID;
                info.SeatPosition = seat;
                info.teamType = team;
                info.SetSelectHero(HallRequest.GetInt(p, "heroID"));
                info.SetConfirm(HallRequest.GetBool(p, "confirm"));
                info.OwnHeroList = HallRequest.GetList(p, "ownHeroes").ConvertAll(j => (int)j);
                players.Add(info);
            }
            TSingleton<CombatDataRemoteManager>.GetInstance().UpdatePveTeamMsg(new List<CombatTeamInfo>(teams.Values));
            model.GetSelectInfo().SetPlayers(players);
            model.FinalCountdownTime = HallRequest.GetInt(data, "finalCountdown", (int)model.FinalCountdownTime);
            model.GetStateMgr().SetSelfState(BanSelfState.PREPARE);
        }

        public void OnBanOperator(JsonData data)
        {
            TSingleton<BanTest>.GetInstance().NotifyBanOperationPlayer(HallRequest.GetInt(data, "charID"), HallRequest.GetInt(data, "limit"));
        }

        public void OnSelOperators(JsonData data)
        {
            TSingleton<BanTest>.GetInstance().NotifySelOperationPlayerList(HallRequest.GetList(data, "players").ConvertAll(j => (int)j), HallRequest.GetInt(data, "limit"));
        }

        public void OnAllBanList(JsonData data)
        {
            TSingleton<BanTest>.GetInstance().NotifyAllBanList(HallRequest.GetList(data, "heroes").ConvertAll(j => (int)j));
        }

        /// <summary>
        /// A seat (or ban slot) chose or locked a hero: the hero list is told a locked ban and another player's choice;
        /// my own pick locked is my hero (UserData.selectedheroList) and the selection's confirm result.
        /// </summary>
        public void OnSeatState(JsonData data)
        {
            BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
            int heroID = HallRequest.GetInt(data, "heroID");
            bool confirm = HallRequest.GetBool(data, "confirm");
            if (HallRequest.GetBool(data, "ban"))
            {
                BanPlayerInfo banner = model.GetSelectInfo().GetPlayerInfo(HallRequest.GetInt(data, "charID"));
                if (banner == null)
                    return;
                BanPlayerInfo slot = model.GetBanOpMgr().GetBannedInfo().GetFreeSlot(banner.teamType);
                if (slot == null)
                    return;
                slot.SetSelectHero(heroID);
                slot.SetConfirm(confirm);
                if (confirm)
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_BannedHero, heroID);
                return;
            }
            BanPlayerInfo info = model.GetSelectInfo().GetPlayerInfo(HallRequest.GetInt(data, "charID"));
            if (info == null)
                return;
            info.SetSelectHero(heroID);
            info.SetConfirm(confirm);
            if (info != model.GetSelectInfo().GetSelfInfo())
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.SelectHeroEvent_OtherPlayersSelectHero, heroID);
            else if (confirm)
            {
                // My hero, as the ban-pick's end (its avatars, its skins and weapons, a swap) and the battle's skill
                // buttons read it.
                TSingleton<UserData>.GetInstance().selectedheroList[0] = heroID;
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHeroResult, heroID);
            }
        }
    }
}
