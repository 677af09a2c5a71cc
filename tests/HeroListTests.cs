// B18 (and every hero page that holds the hero selector, B9's among them): the ranking's fight page lists the store's
// heroes from the hero list's row prefab, a row a hero showing it, the player's own heroes first and in colour.
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class HeroListTests : IClassFixture<HallLogin>
{
    public HeroListTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
    }

    /// <summary>The list's active rows, by the index of the hero each shows.</summary>
    static SortedDictionary<int, HeroItem> Rows(HeroListPanel list)
    {
        var rows = new SortedDictionary<int, HeroItem>();
        for (int i = 0; i < list.root.childCount; ++i)
        {
            Transform row = list.root.GetChild(i);
            if (row.gameObject.activeSelf) rows[row.GetComponent<DynamicScrollItem>().dataIndex] = row.GetComponent<HeroItem>();
        }
        return rows;
    }

    [Fact]
    public void FightRankHeroListShowsARowAHeroOwnedFirst()
    {
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.honor);
        HeroListPanel list = PlayerUIManager.UIManager.Instance.GetPanelWithType<RankMainPanel>().GetComponentInChildren<FightRankPanel>()
            .GetComponent<XDataFightRankPanel>().heroList.GetComponent<HeroListPanel>();
        Assert.True(HallLogin.RunUntil(() => list.allHeroList.Count > 0 && Rows(list).Count == list.allHeroList.Count));
        foreach (var row in Rows(list))
        {
            Assert.Equal(list.allHeroList[row.Key].ItemID, row.Value.currentHeroID);
            Assert.True(row.Value.HeroIcon.Gray);
        }

        // A hero of the player's (the last in the store's order) goes first, in colour, when the page shows again.
        int last = list.allHeroList[list.allHeroList.Count - 1].ItemID;
        CharHeroData own = new CharHeroData { hero_id = last };
        TSingleton<UserData>.GetInstance().CanUseHeroList.Add(own);
        try
        {
            list.InitShow();
            Assert.True(HallLogin.RunUntil(() => Rows(list).Count == list.allHeroList.Count));
            Assert.Equal(last, Rows(list)[0].currentHeroID);
            Assert.True(Rows(list)[0].IsOwn);
            Assert.False(Rows(list)[0].HeroIcon.Gray);
        }
        finally
        {
            TSingleton<UserData>.GetInstance().CanUseHeroList.Remove(own);
        }
    }
}
