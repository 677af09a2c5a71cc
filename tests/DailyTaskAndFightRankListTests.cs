// Lists that DynamicScrollView fills from the item prefab's rows, against the servers' stand-in after the login: the
// daily tasks (which, with their score threshold, come with the login) show a row each of the stand-in's tasks; the
// ranking's fight page shows the stand-in's kings in order, and its honor tab shows the medals with no exception.
using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class DailyTaskAndFightRankListTests : IClassFixture<HallLogin>
{
    public DailyTaskAndFightRankListTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
    }

    /// <summary>The texts the label of each row (a child of root) shows.</summary>
    static List<string> Rows<T>(Transform root, Func<T, UILabel> label) where T : Component
    {
        var texts = new List<string>();
        for (int i = 0; i < root.childCount; ++i)
        {
            T row = root.GetChild(i).GetComponent<T>();
            if (row != null && row.gameObject.activeSelf) texts.Add(label(row).text);
        }
        return texts;
    }

    [Fact]
    public void DailyTasksShowARowEachOfTheServersTasks()
    {
        // The tasks come with the login; the panel reads their score threshold as it starts.
        Assert.True(HallLogin.RunUntil(() => PackageSystem.Instance.everydayTaskMgr.NeedScoreGainAward > 0));
        Transform root = TestScene.HallOpen<EverydayTaskPanel>("Panel/Right/Button_Task").transform.Find("Center/ListPanel/Root");
        Assert.True(HallLogin.RunUntil(() => Rows<XDataEverydayTaskItem>(root, r => r.title).Count == 3));
        List<string> titles = Rows<XDataEverydayTaskItem>(root, r => r.title);
        titles.Sort();
        Assert.Equal(new[] { "Log in", "Play three games", "Win a game" }, titles.ToArray());
    }

    [Fact]
    public void FightRankShowsTheServersKingsInOrder()
    {
        Transform root = TestScene.HallOpen<RankMainPanel>("Panel/Left/Button_News").GetComponentInChildren<PlayerFightRankPanel>()
            .GetComponent<XDataPlayerFightRankPanel>().scrollView.transform.GetChild(0);
        Assert.True(HallLogin.RunUntil(() => Rows<XDataPlayerFightRankItem>(root, r => r.name).Count >= 2));
        Assert.Equal(new[] { "King", "Knight" }, Rows<XDataPlayerFightRankItem>(root, r => r.name).GetRange(0, 2).ToArray());

        // The honor tab, picked by its button, shows the player's medals on its medal displays' slots.
        Engine.Exceptions.Clear();
        RankMainPanel rank = PlayerUIManager.UIManager.Instance.GetPanelWithType<RankMainPanel>();
        rank.transform.Find("Left/Left/shenweiButton").gameObject.SendMessage("OnClick");
        Assert.Equal(RankDefine.RankType.Friend_Honor, rank.currentRankType);
        for (int i = 0; i < 30; ++i) { Engine.Run(1); System.Threading.Thread.Sleep(5); }
        Assert.Empty(Engine.Exceptions);
    }
}
