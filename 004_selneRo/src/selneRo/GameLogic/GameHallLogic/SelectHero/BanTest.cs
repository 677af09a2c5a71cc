using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// The ban-pick notifies (from the server, or played by the BanTest1 script): the heroes
    /// banned for the match, who bans now, and who picks now. Each moves the phase and my own
    /// state on in BanSelHeroModel.
    /// </summary>
    public class BanTest : TSingleton<BanTest>, IDisposable
    {
        public void Dispose()
        {
        }

        public void NotifyAllBanList(List<int> heroes)
        {
            TSingleton<BanSelHeroModel>.GetInstance().AllBanList.Value = new List<int>(heroes);
        }

        /// <summary>The player bans now, for limitSeconds.</summary>
        public void NotifyBanOperationPlayer(int charID, int limitSeconds)
        {
            BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
            model.GetStateMgr().SetGlobalState(BanGlobalState.InBan);
            model.GetBanOpMgr().SetOperator(charID, limitSeconds);
            model.GetStateMgr().SetSelfState(charID == TSingleton<UserData>.GetInstance().charId ? BanSelfState.OP : BanSelfState.WAIT);
        }

        /// <summary>The players pick now, for limitSeconds; an empty list ends the picks.</summary>
        public void NotifySelOperationPlayerList(List<int> players, int limitSeconds)
        {
            BanSelHeroModel model = TSingleton<BanSelHeroModel>.GetInstance();
            if (players == null || players.Count == 0)
            {
                model.GetSelOpMgr().SetOperators(new List<int>(), 0);
                model.GetStateMgr().SetGlobalState(BanGlobalState.Finish);
                model.GetStateMgr().SetSelfState(BanSelfState.BANPICK_FINISH);
                return;
            }
            model.GetStateMgr().SetGlobalState(BanGlobalState.InSelect);
            model.GetSelOpMgr().SetOperators(players, limitSeconds);
            BanPlayerInfo self = model.GetSelectInfo().GetSelfInfo();
            if (players.Contains(TSingleton<UserData>.GetInstance().charId))
                model.GetStateMgr().SetSelfState(BanSelfState.OP);
            else if (self != null && self.IsConfirmed)
                model.GetStateMgr().SetSelfState(BanSelfState.BANPICK_FINISH);
            else
                model.GetStateMgr().SetSelfState(BanSelfState.WAIT);
        }
    }
}
