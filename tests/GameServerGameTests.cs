// The game jobs against the servers' stand-in (stubs/GameServer) as the start starts it, logged in as the hall tests
// are (HallLogin): opening a box of the depot, picking a hero for a found match, watching a live game.
using System;
using System.Collections.Generic;
using System.Linq;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.RemoteScript.DataMgr;
using Xunit;

/// <summary>HallLogin with the systems the game login's unasked notices go to made afresh before it.</summary>
public class GameLogin : HallLogin
{
    // Field initializers run before HallLogin's constructor, whose game start makes them anew.
    private readonly bool m_fresh = _Fresh();

    private static bool _Fresh()
    {
        TSingleton<PlayerDepot>.Destory();
        TSingleton<SelectHeroSystem>.Destory();
        TSingleton<CombatDataRemoteManager>.Destory();
        return true;
    }
}

public class GameServerGameTests : IClassFixture<GameLogin>
{
    private readonly GameLogin m_login;

    public GameServerGameTests(GameLogin login)
    {
        m_login = login;
    }

    static bool RunUntil(Func<bool> done)
    {
        return HallLogin.RunUntil(done);
    }

    // A box of the depot is opened: what it gave is shown, it lies in the depot (stacked on the same item), and
    // one box of the two is used up; the last one opened leaves the depot.
    [Fact]
    public void BoxOpenedFromTheDepotGivesItsItems()
    {
        PlayerDepot depot = TSingleton<PlayerDepot>.GetInstance();
        Assert.True(RunUntil(() => depot.GetPropItemByInstanceID(501) != null));
        List<BoxItemParam> shown = null;
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SHOW_BOX_CONTENTS, p => shown = (List<BoxItemParam>)p);

        GameStoreStrategy.RequestOpenBox(501);
        Assert.True(RunUntil(() => shown != null));
        Assert.Equal(new[] { 30001, 30002 }, shown.Select(i => i.ItemTemplateID).ToArray());
        Assert.Equal(1, depot.GetPropItemByInstanceID(501).Count);
        Assert.Equal(3, depot.GetPropItemByInstanceID(502).Count);
        Assert.Equal(1, depot.GetPropList(p => p.ID == 30002).Single().Count);

        shown = null;
        GameStoreStrategy.RequestOpenBox(502);
        GameStoreStrategy.RequestOpenBox(501);
        Assert.True(RunUntil(() => shown != null));
        Assert.Null(depot.GetPropItemByInstanceID(501));
        Assert.Equal(5, depot.GetPropItemByInstanceID(502).Count);
    }

    // A match of a map mode that needs a pick opens the selection with my heroes and the free ones; my pick, then
    // my confirmation, show on my seat, and a pick given up after the confirmation changes nothing.
    [Fact]
    public void PickedAndConfirmedHeroShowsOnMySeat()
    {
        SelectHeroSystem select = TSingleton<SelectHeroSystem>.GetInstance();
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVPMATCH4;
        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        Assert.True(RunUntil(() => select.HeroListView.SelectHeroList.Count > 0));
        Assert.Equal(new[] { 101, 102 }, select.HeroListView.SelectHeroList.OrderBy(h => h).ToArray());
        SeatInfo mine = select.PlayerSelectMgr.GetSeatInfo(TeamType.TT_Mine, 0);
        Assert.Equal(TSingleton<UserData>.GetInstance().charId, mine.RoomPlayer.CharID);

        select.HeroSelection.SelectHero(102);
        Assert.True(RunUntil(() => mine.SelectHeroID.Value == 102));
        Assert.False(mine.ConfirmState.Value);
        select.HeroSelection.RequestConfirmSelection();
        Assert.True(RunUntil(() => mine.ConfirmState.Value));

        select.HeroSelection.RequestGiveUpSelection();
        select.HeroSelection.SelectHero(101);
        HallLogin.RunUntil(() => mine.SelectHeroID.Value != 102);
        Assert.Equal(102, mine.SelectHeroID.Value);
        Assert.True(mine.ConfirmState.Value);
    }

    // A found match is listed among the live games; watching it gives the combat server's address, and the
    // combat login that follows with its game id makes me a watcher of that match on the combat server.
    [Fact]
    public void WatchedMatchTakesTheWatchersCombatLogin()
    {
        RemoteDataMgr data = TSingleton<RemoteDataMgr>.GetInstance();
        data.CombatTcp = string.Empty;
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.PVPMATCH1;
        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQUEST_PVP_MODE, null);
        Assert.True(RunUntil(() => data.CombatTcp.Length > 0));
        OBGameSystem ob = TSingleton<OBGameSystem>.GetInstance();
        string me = TSingleton<UserData>.GetInstance().charName;
        ob.RequestGameList(OBGameInfo.eOBGameType.Exhibition);
        Assert.True(RunUntil(() => ob.mMapRoom.Count > 0));
        // My match is listed among the live games of its kind.
        KeyValuePair<long, OBGameInfo> game = ob.mMapRoom.Single(g => g.Value.m_ObTeamInfo[0].TeamName == me);

        Assert.True(ob.RequestOBGame(game.Key));
        Assert.True(RunUntil(() => m_login.Stand.Sessions(GameServer.ServerKind.Combat).Exists(s =>
            s.Account != null && s.Values.ContainsKey("team") && (int)s.Values["team"] == 0)));
        Assert.Equal(0, ob.m_iRequestGameID);
    }
}
