// The ranking's fight page (and every hero page that holds the hero selector) lists the store's
// heroes from the hero list's row prefab, a row a hero showing it, the player's own heroes first and in colour.
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>Each row shows its hero; the player's heroes come first, in colour, the others after them, grey.</summary>
    static void OwnedFirstInColour(HeroListPanel list)
    {
        bool other = false;
        foreach (var row in Rows(list))
        {
            Assert.Equal(list.allHeroList[row.Key].ItemID, row.Value.currentHeroID);
            bool own = TSingleton<UserData>.GetInstance().CanUseHeroList.Exists(h => h.hero_id == row.Value.currentHeroID);
            Assert.Equal(!own, row.Value.HeroIcon.Gray);
            Assert.False(own && other);
            other |= !own;
        }
    }

    [Fact]
    public void FightRankHeroListShowsARowAHeroOwnedFirst()
    {
        HeroListPanel list = TestScene.HallOpen<RankMainPanel>("Panel/Left/Button_News").GetComponentInChildren<FightRankPanel>()
            .GetComponent<XDataFightRankPanel>().heroList.GetComponent<HeroListPanel>();
        Assert.True(HallLogin.RunUntil(() => list.allHeroList.Count > 0 && Rows(list).Count == list.allHeroList.Count));
        // The stand-in player's hero (from the login) first, in colour.
        OwnedFirstInColour(list);
        Assert.Equal(101, Rows(list)[0].currentHeroID);

        // Another hero of the player's (the last in the store's order) joins them, in colour, when the page shows again.
        int last = list.allHeroList[list.allHeroList.Count - 1].ItemID;
        CharHeroData own = new CharHeroData { hero_id = last };
        TSingleton<UserData>.GetInstance().CanUseHeroList.Add(own);
        try
        {
            list.InitShow();
            Assert.True(HallLogin.RunUntil(() => Rows(list).Count == list.allHeroList.Count));
            OwnedFirstInColour(list);
            HeroItem lastRow = Rows(list).Values.Single(r => r.currentHeroID == last);
            Assert.True(lastRow.IsOwn);
            Assert.False(lastRow.HeroIcon.Gray);
        }
        finally
        {
            TSingleton<UserData>.GetInstance().CanUseHeroList.Remove(own);
        }
    }

    // A hero's red point (set by the hero's id, as the talent page does) is on that hero's row when the list shows again,
    // not on the row whose store record id is that number.
    [Fact]
    public void AHerosRedPointShowsOnItsRowWhenTheListShowsAgain()
    {
        HeroListPanel list = TestScene.HallOpen<RankMainPanel>("Panel/Left/Button_News").GetComponentInChildren<FightRankPanel>()
            .GetComponent<XDataFightRankPanel>().heroList.GetComponent<HeroListPanel>();
        Assert.True(HallLogin.RunUntil(() => list.allHeroList.Count > 0 && Rows(list).Count == list.allHeroList.Count));
        list.SetHeroWarn(101, true);
        try
        {
            list.InitShow();
            Assert.True(HallLogin.RunUntil(() => Rows(list).Count == list.allHeroList.Count));
            foreach (HeroItem row in Rows(list).Values)
                Assert.Equal(row.currentHeroID == 101, row.transform.Find("RedPoint").gameObject.activeSelf);
        }
        finally
        {
            list.SetHeroWarn(101, false);
        }
    }
}
