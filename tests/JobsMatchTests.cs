// Jobs B20-B25 (issue 26), each from the hall's MenuPanel by clicks on the shipped views, against the servers' stand-in:
// B20/B22/B23 a 1v1 from the play screen's mode button to its battle (the match found, the ban-pick lists the owned
// heroes and takes the one clicked, the ready panel's ready, the battle with that hero).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

/// <summary>The login's last step and its hall, as a job starts from them; what a battle left goes at the end.</summary>
public abstract class JobsMatchBase : IDisposable
{
    protected JobsMatchBase(HallLogin login)
    {
        Assert.NotNull(login.Stand);
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(HallLogin.RunUntil(() => (LoginProcess)step.GetValue(null) == LoginProcess.LP_LASTFINISHED
            && TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall));
        Engine.Exceptions.Clear();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        BvEventProcess.Instance.Dispose();
        TestScene.EndBattle();
        TSingleton<BanSelHeroSystem>.Destory();
        TSingleton<BanSelHeroModel>.Destory();
    }
}

public class JobsMatchOneVsOneTests : JobsMatchBase, IClassFixture<HallLogin>
{
    public JobsMatchOneVsOneTests(HallLogin login) : base(login)
    {
    }

    [Fact]
    public void OneVsOneIsFoundPickedReadiedAndFoughtWithThePickedHero()
    {
        DynamicCharactor hero = TestScene.HallToOnlineOneVsOne(102);

        Assert.Equal(GameState.battle, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.Equal(102, hero.staticData.RoleID);
        // The ban-pick listed the heroes the player owns, a row each.
        List<int> listed = TSingleton<SelectHeroSystem>.GetInstance().HeroListView.SelectHeroList;
        Assert.All(TSingleton<UserData>.GetInstance().heroList, h => Assert.Contains(h.hero_id, listed));
        Transform rows = PlayerUIManager.UIManager.Instance.GetPanelWithType<BanSelHeroPanel>().transform.Find("objHeroListHideNode/ScrollView/heroItemRoot");
        Assert.Equal(listed.Count, rows.GetComponentsInChildren<BanSelHeroItem>(true).Count(r => r.gameObject.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }
}
