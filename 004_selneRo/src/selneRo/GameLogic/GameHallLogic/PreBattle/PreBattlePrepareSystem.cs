/*
 * Turns the combat server's prepare messages into CharacterInfoList and LastPrepareTime, and into
 * UI events for the prepare panel. Each player list replaces the whole list and calls Enter. The
 * exception is when the game is in hero selection and the player's hero is not yet locked: then
 * WaitEnter holds Enter back until NotifyConfirmSelectHeroResult arrives. A ready notice marks one
 * listed player, and the end notice drops any held Enter and hides the panel. Handlers added in
 * the constructor are removed in Dispose.
 */
using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;

namespace selneRo.GameLogic.GameHallLogic.PreBattle
{
    /// <summary>
    /// The prepare step before a battle, run by the combat server: it sends the players and the
    /// time left, each player's ready, and the end. The prepare panel is shown on Enter (at once,
    /// or, during a hero selection, once the player's hero is locked or when the hall's match button
    /// starts) and told each change.
    /// </summary>
    public class PreBattlePrepareSystem : TSingleton<PreBattlePrepareSystem>, IDisposable
    {
        /// <summary>
        /// MSG_PREBATTLE_READY is used both to send my ready and to receive another player's ready
        /// notice.
        /// </summary>
        public const int MSG_PREBATTLE_LIST = 2101;
        public const int MSG_PREBATTLE_READY = 2102;
        public const int MSG_PREBATTLE_END = 2103;

        /// <summary>
        /// Rebuilt whole on each player list; GetCharInfo and ready notices look players up here by
        /// CharacterID.
        /// </summary>
        public List<PreBattleCharacterInfo> CharacterInfoList = new List<PreBattleCharacterInfo>();
        /// <summary>
        /// The list's time read as an int; 0 when the message has none.
        /// </summary>
        public float LastPrepareTime;
        /// <summary>
        /// Set when a list arrives during hero selection before the hero is locked; cleared by the
        /// confirm, the end notice or Dispose.
        /// </summary>
        public bool WaitEnter;

        public PreBattlePrepareSystem()
        {
            RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
            remote.RegisterHandler(MSG_PREBATTLE_LIST, OnPrepareList);
            remote.RegisterHandler(MSG_PREBATTLE_READY, OnPlayerReady);
            remote.RegisterHandler(MSG_PREBATTLE_END, OnPrepareEnd);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_PLAYER_READY, _OnRequestReady);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHeroResult, _OnConfirmSelectHero);
        }

        public PreBattleCharacterInfo GetCharInfo(int charId)
        {
            // First player with that id, or null when the last list did not include it.
            return CharacterInfoList.Find(c => c.CharacterID == charId);
        }

        /// <summary>
        /// Shows the prepare panel with the players received.
        /// </summary>
        public void Enter()
        {
            UILogicManager logic = TSingleton<UILogicManager>.GetInstance();
            // Enter runs on every qualifying list, so a panel already shown is refreshed with the
            // new players as well.
            logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyShowPreBattle, null);
            logic.RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_REFRESH, null);
        }

        /// <summary>
        /// {time, players:[{charID, serverID, head, team, ready}]}.
        /// </summary>
        public void OnPrepareList(JsonData data)
        {
            // Cleared before reading, so a list without "players" leaves no one listed.
            CharacterInfoList.Clear();
            if (data.ContainsKey("players"))
            {
                JsonData players = data["players"];
                for (int i = 0; i < players.Count; i++)
                {
                    JsonData p = players[i];
                    PreBattleCharacterInfo info = new PreBattleCharacterInfo();
                    // Only charID has no default; the other fields fall back to 0, or to not
                    // ready.
                    info.CharacterID = (int)p["charID"];
                    info.ServerID = p.ContainsKey("serverID") ? (int)p["serverID"] : 0;
                    info.HeadID = p.ContainsKey("head") ? (int)p["head"] : 0;
                    info.TeamID = p.ContainsKey("team") ? (int)p["team"] : 0;
                    info.IsPrepared = p.ContainsKey("ready") && (bool)p["ready"];
                    CharacterInfoList.Add(info);
                }
            }
            LastPrepareTime = data.ContainsKey("time") ? (int)data["time"] : 0f;

            // For example, a list arriving after my pick was locked shows the panel at once, while
            // one arriving before the lock waits for the confirm.
            if (TSingleton<GameStateManager>.GetInstance().CurrentState != GameState.SelectHero || _HeroLocked())
            {
                Enter();
            }
            else
            {
                WaitEnter = true;
            }
        }

        /// <summary>
        /// The player's hero is locked in the hero selection (or its ban-pick).
        /// </summary>
        private static bool _HeroLocked()
        {
            SeatInfo seat = TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetUserSeat();
            BanPlayerInfo self = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetSelfInfo();
            // A lock in either the normal hero selection seat or the ban-pick self seat counts;
            // each is null-checked on its own.
            return (seat != null && seat.ConfirmState.Value) || (self != null && self.IsConfirmed);
        }

        /// <summary>
        /// The player's hero is locked: the prepare panel the selection held back shows.
        /// </summary>
        private void _OnConfirmSelectHero(object param)
        {
            // A confirm with nothing held back does nothing, so later confirms do not show the
            // panel again.
            if (WaitEnter)
            {
                WaitEnter = false;
                Enter();
            }
        }

        /// <summary>
        /// {charID}: that player is ready.
        /// </summary>
        public void OnPlayerReady(JsonData data)
        {
            int charId = (int)data["charID"];
            PreBattleCharacterInfo info = GetCharInfo(charId);
            // A ready notice for a player missing from the last list is dropped with no UI event.
            if (info == null)
            {
                return;
            }
            info.IsPrepared = true;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_READY, charId);
        }

        public void OnPrepareEnd(JsonData data)
        {
            // Clearing WaitEnter stops a later confirm from showing the panel for a prepare step
            // that has already ended.
            WaitEnter = false;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_NOTIFY_HIDE, null);
        }

        private void _OnRequestReady(object param)
        {
            JsonData req = new JsonData();
            // Only my charId is sent; IsPrepared changes later, when the server's ready notice
            // reaches OnPlayerReady.
            req["charID"] = TSingleton<UserData>.GetInstance().charId;
            TSingleton<RemoteManager>.GetInstance().SendMessage(SocketManagerType.SOCKET_COMBAT, MSG_PREBATTLE_READY, req);
        }

        public void Dispose()
        {
            RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
            remote.UnregisterHandler(MSG_PREBATTLE_LIST, OnPrepareList);
            remote.UnregisterHandler(MSG_PREBATTLE_READY, OnPlayerReady);
            remote.UnregisterHandler(MSG_PREBATTLE_END, OnPrepareEnd);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EVT_PREBATTLE_PLAYER_READY, _OnRequestReady);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyConfirmSelectHeroResult, _OnConfirmSelectHero);
            // The list and WaitEnter are reset as well, so no state from this prepare step
            // remains.
            CharacterInfoList.Clear();
            WaitEnter = false;
        }
    }
}
