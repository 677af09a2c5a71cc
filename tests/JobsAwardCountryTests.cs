// From the hall after the stand-in login, by clicks: the tasks claimed give the score, shown on the panel,
// whose award pick shows each award in its template (a gem's name and count), and a pick is given by the stand-in and its box's OK closes the
// pick; the hall's country flag opens the country screen, a pick confirmed reaches the stand-in and the flag shows
// the new country, and a second change with too few diamonds is refused with its text.
using System.Linq;
using cybeZo;
using PlayerUIManager;
using selneRo.DataManager.Nationality;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class JobsAwardCountryTests : IClassFixture<HallLogin>, System.IDisposable
{
    readonly HallLogin m_login;

    public JobsAwardCountryTests(HallLogin login)
    {
        m_login = login;
    }

    public void Dispose()
    {
        // The menu's click debounce of this clock is not left for the menus of other classes.
        TestScene.ClearMenuClick();
    }

    static void Click(GameObject go)
    {
        go.SendMessage("OnClick");
        Engine.Run(3);
    }

    /// <summary>The message box's OK, once the box shows.</summary>
    static void CloseBox()
    {
        MessageOKPanel box = null;
        Assert.True(HallLogin.RunUntil(() => (box = UIManager.Instance.GetPanelWithType<MessageOKPanel>()) != null && box.gameObject.activeInHierarchy));
        Click(box.transform.Find("Animation/Content/Button").gameObject);
    }

    /// <summary>The logged-in player at the stand-in.</summary>
    LitJson.JsonData Player()
    {
        return m_login.Stand.World.FindChar(TSingleton<UserData>.GetInstance().charId).Player;
    }

    [Fact]
    public void TaskClaimsScoreAwardPickShowsItsAwardsAndClosesOnThePick()
    {
        MenuPanel menu = JobsViewsTests.Hall();
        Click(menu.transform.Find("Panel/Right/Button_Task").gameObject);
        EverydayTaskPanel tasks = UIManager.Instance.GetPanelWithType<EverydayTaskPanel>();
        Assert.True(HallLogin.RunUntil(() => tasks.GetComponentsInChildren<EverydayTaskItem>().Length == 3));
        // The two finished tasks, each claimed by its row's button (the rows are drawn again after each answer).
        for (int i = 0; i < 2; ++i)
        {
            EverydayTaskItem row = tasks.GetComponentsInChildren<EverydayTaskItem>().First(r => r.transform.Find("Button_Done").gameObject.activeSelf);
            Click(row.transform.Find("Button_Done").gameObject);
            CloseBox();
        }
        Assert.True(HallLogin.RunUntil(() => (int)Player()["tasks"]["score"] == 60));
        // The score comes with the player's data and shows on the panel; only the unfinished row shows its progress (a
        // reused row kept the "1/3" of the row it showed before).
        XDataEverydayTaskPanel panel = tasks.GetComponent<XDataEverydayTaskPanel>();
        Assert.True(HallLogin.RunUntil(() => panel.lbNowActiveNum.text == "60"));
        Assert.Equal(new[] { "1/3" }, tasks.GetComponentsInChildren<XDataEverydayTaskItem>()
            .Where(r => r.mStateLabel.gameObject.activeInHierarchy).Select(r => r.mStateLabel.text).ToArray());

        Click(tasks.GetComponent<XDataEverydayTaskPanel>().objGainAward);
        TaskSelectRewardPanel pick = UIManager.Instance.GetPanelWithType<TaskSelectRewardPanel>();
        Assert.True(pick.gameObject.activeInHierarchy);
        GameObject[] slots = pick.GetComponent<XDataTaskSelectRewardPanel>().objAwardItme;
        // The seed's two awards, each a gem drawn with the gem template under its slot's icon root.
        Assert.Equal(new[] { "Red 1 x2", "Blue 1 x2" }, slots.Select(s => s.transform.Find("objIconRoot").GetComponentInChildren<XDataAwardGem>().name.text).ToArray());
        Assert.NotNull(slots[0].GetComponentInChildren<AwardGem>());

        Click(slots[1].transform.Find("objSelectButton").gameObject);
        CloseBox();
        Assert.True(HallLogin.RunUntil(() => (int)Player()["tasks"]["selectedID"] == 2));
        Engine.Run(5);
        Assert.False(pick.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
        Click(tasks.GetComponent<XDataEverydayTaskPanel>().objReturnButton);
    }

    [Fact]
    public void HallFlagOpensTheCountryScreenAndAPickChangesTheCountry()
    {
        MenuPanel menu = JobsViewsTests.Hall();
        UserData user = TSingleton<UserData>.GetInstance();
        UISprite flag = menu.transform.Find("Panel/Left/Bg/CountryIcon").GetComponent<UISprite>();
        // The seed's player has a country (a created one always has), so its flag shows.
        Assert.True(flag.gameObject.activeInHierarchy);
        int first = user.charCountry;

        NationalityItem picked = PickCountry(flag, first);
        Assert.True(HallLogin.RunUntil(() => user.charCountry == picked.ID));
        Assert.Equal(picked.ID, (int)Player()["charCountry"]);
        Assert.True(menu.gameObject.activeInHierarchy);
        Assert.Equal(NationalityManager.GetInstance().GetDataListByID(picked.ID).flagName, flag.spriteName);

        // A second change costs diamonds the player lacks: refused with its text, the country stays.
        int credit = user.charCredit;
        PickCountry(flag, picked.ID);
        MessageOKPanel box = null;
        Assert.True(HallLogin.RunUntil(() => (box = UIManager.Instance.GetPanelWithType<MessageOKPanel>()) != null && box.gameObject.activeInHierarchy));
        Assert.Contains(box.GetComponentsInChildren<UILabel>(), l => l.text == "Not enough diamonds.");
        Assert.Equal(picked.ID, user.charCountry);
        Assert.Equal(credit, user.charCredit);
        Click(box.transform.Find("Animation/Content/Button").gameObject);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The flag's click, a country other than the given one, the screen's return and the prompt's OK.</summary>
    static NationalityItem PickCountry(UISprite flag, int other)
    {
        Click(flag.gameObject);
        SelectNationalityPanel screen = UIManager.Instance.GetPanelWithType<SelectNationalityPanel>();
        Assert.True(screen.gameObject.activeInHierarchy);
        Engine.Run(5);
        NationalityItem row = screen.GetComponentsInChildren<NationalityItem>().First(r => r.ID != other);
        Click(row.gameObject);
        Click(screen.GetComponent<XDataSelectNationalityPanel>().returnBtn);
        MessageCheckPanel prompt = UIManager.Instance.GetPanelWithType<MessageCheckPanel>();
        Assert.True(prompt.gameObject.activeInHierarchy);
        Click(prompt.transform.Find("OkButton").gameObject);
        return row;
    }
}
