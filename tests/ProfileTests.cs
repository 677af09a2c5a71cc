// The profile screen, opened by the hall menu's user info button after the login: its hero tab shows the hero, his
// skills' names and texts, and a skill icon's click marks it (the passive's too); it shows its data page again when its
// data tab is clicked; the page asks the servers' stand-in for the statistics by mode, shows them on each mode's panel and then
// opens its battle tab, whose page holds the mode panels. The history tab lists the player's battles, one played
// before among them, a row's click shows that battle's details and its share button lists my friends; the battle counts in the profile's and the honor
// page's battles; the honor screen's ladder tab reads the ladder battles and wins, its 3v3 friends' page my 3v3 title.
using System.Linq;
using System.Reflection;
using cybeZo;
using PlayerUIManager;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class ProfileTests : IClassFixture<HallLogin>
{
    public ProfileTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
        // One left by an earlier class lost its answer's handler when the login cleared them.
        TSingleton<CharInfoSystem>.Destory();
    }

    [Fact]
    public void ProfileDataTabShowsTheStatisticsAndItsBattleTabTheModePanels()
    {
        // The login goes on to the hall; the profile opens from there by the menu's user info button.
        CharInfoMainPanel profile = TestScene.HallOpen<CharInfoMainPanel>("Panel/Left/Button_UserInfo");
        Engine.Run(30);
        profile.transform.Find("Left/Button_Hero").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Transform heroes = UIManager.Instance.GetPanelWithType<CharInfoHeroPanel>().transform;
        Assert.Equal(new[] { "Blade", "Warrior", "Cleave", "Slashes the enemies in front for physical damage." },
            new[] { "HeroName", "HeroType", "Skill/SkillName", "Skill/SkillDesc/SkillDescPanel/Root/SkillDesc" }.Select(l => heroes.Find("Center/" + l).GetComponent<UILabel>().text));
        heroes.Find("Center/Skill/2").gameObject.SendMessage("OnClick");
        Assert.Equal("Charge", heroes.Find("Center/Skill/SkillName").GetComponent<UILabel>().text);
        Assert.Equal(new[] { false, true, false, false }, Enumerable.Range(1, 4).Select(i => heroes.Find("Center/Skill/" + i + "/Light").gameObject.activeSelf));
        // The fourth icon is the hero's passive skill.
        heroes.Find("Center/Skill/4").gameObject.SendMessage("OnClick");
        Assert.Equal(new[] { "Blade Mastery", "Passive: the swordsman's long training with the blade." },
            new[] { "Skill/SkillName", "Skill/SkillDesc/SkillDescPanel/Root/SkillDesc" }.Select(l => heroes.Find("Center/" + l).GetComponent<UILabel>().text));
        profile.transform.Find("Left/Button_Data").gameObject.SendMessage("OnClick");
        Engine.Run(5);

        CharInfoDataPanel data = UIManager.Instance.GetPanelWithType<CharInfoDataPanel>();
        Assert.True(data.gameObject.activeInHierarchy);
        XDataNewCharInfoPanel page = data.GetComponent<XDataNewCharInfoPanel>();
        // The page opens on its account tab; the statistics by mode come from the stand-in.
        Assert.True(page.m_TablePanel[0].activeInHierarchy);
        XDataNewCharBattleInfoPanel common = page.m_ModePanel[(int)InfoModeMenuType.Common].GetComponent<XDataNewCharBattleInfoPanel>();
        Assert.True(HallLogin.RunUntil(() => !string.IsNullOrEmpty(common.m_KDA.text)));

        page.m_TableMenuButton[(int)TabMenuType.BattleInfo].SendMessage("OnClick");
        Engine.Run(5);
        Assert.Empty(Engine.Exceptions);
        Assert.True(common.gameObject.activeInHierarchy);
        Assert.False(page.m_TablePanel[(int)TabMenuType.AccountInfo].activeSelf);
    }

    [Fact]
    public void HistoryShareButtonListsMyFriends()
    {
        // The history tab's share button asks for the friend list; its answer fills the share list with my friends.
        CharInfoMainPanel profile = TestScene.HallOpen<CharInfoMainPanel>("Panel/Left/Button_UserInfo");
        profile.transform.Find("Left/Button_BattleDetails").gameObject.SendMessage("OnClick");
        BattleDetailsPanel details = null;
        Assert.True(HallLogin.RunUntil(() => (details = UIManager.Instance.GetPanelWithType<BattleDetailsPanel>()) != null
            && details.gameObject.activeInHierarchy));
        details.GetComponent<XDataBattleDetailsPanel>().m_ShareButton.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => details.transform.Find("m_FriendItemRoot").GetComponentsInChildren<XDataShareFriendItem>()
            .Any(f => f.lbFriendName.text == "Kestrel")));
        Assert.Empty(Engine.Exceptions);
    }
}

public class ProfileHistoryTests : JobsMatchBase, IClassFixture<HallLogin>
{
    readonly GameObject m_keeper;
    readonly HallLogin m_login;

    public ProfileHistoryTests(HallLogin login) : base(login)
    {
        m_login = login;
        TSingleton<CharInfoSystem>.Destory();
        // The start's level loader, which loads the hall's scene the battle end's return asks for.
        m_keeper = TestScene.LevelLoaderKeeper();
    }

    public override void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(m_keeper);
        base.Dispose();
    }

    [Fact]
    public void HistoryListsTheBattlesOnePlayedAmongThemAndARowShowsItsDetails()
    {
        // A battle given up (the score board's detail panel); the end panel's return to the hall.
        LitJson.JsonData counts = GameServer.OwnState.Own(m_login.Stand.World, m_login.Stand.World.Accounts[0], "charBattle");
        int battles = (int)counts["totalTimes"], wins = (int)counts["winTimes"];
        JobsHudGiveUpTests.GiveUp(TestScene.HallToOnlineOneVsOne(101)).Find("backButton").gameObject.SendMessage("OnClick");
        Assert.True(TestScene.BackInHall());

        CharInfoMainPanel profile = TestScene.HallOpen<CharInfoMainPanel>("Panel/Left/Button_UserInfo");
        profile.transform.Find("Left/Button_BattleDetails").gameObject.SendMessage("OnClick");
        BattleDetailsPanel details = null;
        Assert.True(HallLogin.RunUntil(() => (details = UIManager.Instance.GetPanelWithType<BattleDetailsPanel>()) != null
            && details.transform.Find("m_BattleDetailItemRoot").childCount == 2));
        BattleDetailItem[] rows = details.transform.Find("m_BattleDetailItemRoot").GetComponentsInChildren<BattleDetailItem>();
        // Newest first: the battle just lost with hero 101, then the seed's.
        Assert.Equal(new[] { 0, 1 }, rows.Select(r => r.m_CharBattleData.BattleResult));
        Assert.Equal(101, rows[0].m_CharBattleData.UseHeroId);
        UILabel kills = details.GetComponent<XDataBattleDetailsPanel>().m_KillHeroCount;
        Assert.Equal("0", kills.text);
        rows[1].gameObject.SendMessage("OnClick");
        Assert.Equal("9", kills.text);

        // The battle counts in the profile's data page and in the honor page (the menu's news button, its honor tab).
        profile.transform.Find("Left/Button_Data").gameObject.SendMessage("OnClick");
        CharInfoDataPanel data = UIManager.Instance.GetPanelWithType<CharInfoDataPanel>();
        Assert.True(HallLogin.RunUntil(() => data.transform.Find("Right/Content/Account/BattleInfo/AllInfo/Label_TotalTimes").GetComponent<UILabel>().text == (battles + 1).ToString()));
        data.transform.Find("BackButton").gameObject.SendMessage("OnClick");
        RankMainPanel ranks = TestScene.HallOpen<RankMainPanel>("Panel/Left/Button_News");
        // The ladder tab (its GodButton), opened first, reads my ladder battles and wins.
        ranks.transform.Find("Left/Left/GodButton").gameObject.SendMessage("OnClick");
        XDataHonorPanel honor = null;
        Assert.True(HallLogin.RunUntil(() => (honor = UnityEngine.Object.FindObjectOfType<XDataHonorPanel>()) != null
            && honor.Label_TotalTimes.text == "Battles  " + counts["ladderTotal"] && honor.Label_WinTimes.text == "Wins  " + counts["ladderWin"]));
        // Its rows too, mine among them (the battle just played counts in every mode's, not in these).
        Transform mine = null;
        Assert.True(HallLogin.RunUntil(() => (mine = honor.GetComponent<HonorPanel>().GetHonorItem(m_login.Stand.World.Accounts[0].CharId)?.transform) != null
            && mine.Find("Desc/Match_Num").GetComponent<UILabel>().text == "" + counts["ladderTotal"] && mine.Find("Desc/Win_Num").GetComponent<UILabel>().text == "" + counts["ladderWin"]));
        ranks.transform.Find("Left/Left/shenweiButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => honor.Label_TotalTimes.text.EndsWith(" " + (battles + 1)) && honor.Label_WinTimes.text.EndsWith(" " + wins)));
        // The medal turns it to my friends' 3v3 ladder page; my battle counts coming there keep my 3v3 table's title.
        honor.transform.Find("Center/SwordShield/HonorIconPanel/Collider").gameObject.SendMessage("OnClick");
        bool came = false;
        System.Action<object> heard = p => came = true;
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.E_GET_BATTLE_INFO, heard);
        TSingleton<CharInfoSystem>.GetInstance().RequestCharBattleInfo();
        Assert.True(HallLogin.RunUntil(() => came));
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.E_GET_BATTLE_INFO, heard);
        Assert.Equal("3v3 Ladder 1", honor.honorTitle.text);
        Assert.Empty(Engine.Exceptions);
    }
}
