// Hall screens whose pages are picked by their tab buttons, as a user clicks them (each view holds a tab for each page its
// code maps by name or index). The settings screen (from the hall menu's settings button) opens its display and
// language pages from their tabs, and a language picked there restarts the login in it.
// The gem screen's menu (the screen from the hall menu's hero button), the league's,
// the recruit screen's, the video hall's and the
// spectating screen's tabs open their pages.
using System;
using System.Collections.Generic;
using System.Reflection;
using cybeZo;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class TabsTests : IDisposable
{
    // The systems the screens make as they open go with the test.
    readonly HashSet<Type> m_Singletons = TestScene.Singletons();

    public TabsTests()
    {
        Engine.Reset();
        TestScene.Hall();
    }

    public void Dispose()
    {
        TSingleton<GameStateManager>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        TestScene.EndSingletonsSince(m_Singletons);
        Engine.Reset();
    }

    /// <summary>The screen's panel once the game has entered the state that opens it.</summary>
    static T Open<T>(GameState state, string key) where T : NGUIBasePanel
    {
        TSingleton<GameStateManager>.GetInstance().ChangeState(state);
        Engine.Run(30);
        return UIManager.Instance.GetPanel<T>(UIPrefabManager.UIDefine[key], false);
    }

    /// <summary>Clicks the button at that path under the view, then runs a few frames.</summary>
    static void Click(Component view, string path)
    {
        view.transform.Find(path).gameObject.SendMessage("OnClick");
        Engine.Run(5);
    }

    [Fact]
    public void SettingsScreenOpensThePageOfTheTabClicked()
    {
        // From the hall menu's settings button.
        MenuPanel menu = UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true);
        Engine.Run(30);
        Click(menu, "Panel/Right/Button_Setting");
        Engine.Run(30);
        SettingMenuPanel settings = UIManager.Instance.GetPanel<SettingMenuPanel>(UIPrefabManager.UIDefine["SettingMainPanel"], false);
        Assert.True(settings.gameObject.activeInHierarchy);
        Assert.Equal((int)SettingMenuPanel.PageType.Setting, settings.currentMenuIndex);

        // The display tab (outside the grid) and the language tab open their pages.
        Click(settings, "0008");
        Assert.Equal((int)SettingMenuPanel.PageType.DisplayOptions, settings.currentMenuIndex);
        Assert.True(settings.GetComponentInChildren<QualitySettingPanel>(true).gameObject.activeInHierarchy);
        Click(settings, "menuRoot/0006");
        Assert.Equal((int)SettingMenuPanel.PageType.Language, settings.currentMenuIndex);
        Assert.True(settings.GetComponentInChildren<SettingLanguagePanel>(true).gameObject.activeInHierarchy);
    }

    [Fact]
    public void GemLeagueRecruitVideoAndObserverScreensOpenThePageOfTheTabClicked()
    {
        // The gem screen from the hall menu's hero button (the menu's click debounce is static: no click before this one).
        MenuPanel menu = UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true);
        Engine.Run(30);
        TestScene.ClearMenuClick();
        menu.GetComponent<XDataMenuPanel>().objLeftButtons[1].SendMessage("OnClick");
        Engine.Run(30);
        GemMainPanel gem = UIManager.Instance.GetPanelWithType<GemMainPanel>();
        Click(gem, "Anchor_Left/Menu/Button_Decompose");
        Assert.True(UIManager.Instance.GetPanel<GemDecomposePanel>(UIPrefabManager.UIDefine["GemDecomposePanel"], false).gameObject.activeInHierarchy);

        // The league's third tab opens the talent page (index + 1).
        LeaguePanel league = Open<LeaguePanel>(GameState.league, "LeagueMenuPanel");
        Click(league, "Menu/2");
        Assert.Equal((int)LeagueUIDefine.LeaguePanelType.Talent, league.currentMenuIndex);

        // The recruit screen's store tab and the video hall's local tab light their selected flags.
        RecruitMenuPanel recruit = Open<RecruitMenuPanel>(GameState.RecruitMenuView, "RecruitMenuPanel");
        Click(recruit, "Menu/RecruitStore");
        Assert.True(recruit.transform.Find("Menu/RecruitStore/On").gameObject.activeSelf);
        Assert.False(recruit.transform.Find("Menu/Recruit/On").gameObject.activeSelf);
        VideoHallMenuPanel video = Open<VideoHallMenuPanel>(GameState.observerList, "VideoHallMenuPanel");
        Click(video, "grid_VideoHallMenuButtonRoot/LocalVideo");
        Assert.True(video.transform.Find("grid_VideoHallMenuButtonRoot/LocalVideo/On").gameObject.activeSelf);

        // The spectating screen's local-match menu opens that list.
        ObMainPanel ob = Open<ObMainPanel>(GameState.observer, "ObPanelPrefab");
        Click(ob, "Menu/0005");
        Assert.Equal(ObMatchType.OM_LOCAL, ob.currentType);
    }
}

// A language picked on the settings' language page restarts the game's login in it (its dialog says so): back in the
// hall, its row is ticked and the next dialogs' buttons read in it; and back to English.
public class SettingsLanguageTests : IClassFixture<HallLogin>, IDisposable
{
    private const string LANGUAGE_KEY = "CurLanguageType";
    private readonly bool m_hadLanguage = PlayerPrefs.HasKey(LANGUAGE_KEY);
    private readonly int m_language = PlayerPrefs.GetInt(LANGUAGE_KEY, 0);
    private readonly bool m_hadSetting = PlayerPrefs.HasKey(selneRo.GameLogic.Others.SettingDefine.LanguageType);
    private readonly float m_setting = PlayerPrefs.GetFloat(selneRo.GameLogic.Others.SettingDefine.LanguageType, 0);

    public SettingsLanguageTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
        // It answers the language picked on the UI event hub of this login.
        TSingleton<LanguageManager>.Destory();
    }

    public void Dispose()
    {
        // The language as before, for the classes after.
        if (m_hadLanguage) PlayerPrefs.SetInt(LANGUAGE_KEY, m_language); else PlayerPrefs.DeleteKey(LANGUAGE_KEY);
        if (m_hadSetting) PlayerPrefs.SetFloat(selneRo.GameLogic.Others.SettingDefine.LanguageType, m_setting);
        else PlayerPrefs.DeleteKey(selneRo.GameLogic.Others.SettingDefine.LanguageType);
        TSingleton<selneRo.DataManager.UIString.UIStringDataManager>.GetInstance().ReInit();
        TestScene.ClearMenuClick();
    }

    static void Click(Component root, string path)
    {
        root.transform.Find(path).gameObject.SendMessage("OnClick");
        Engine.Run(10);
    }

    /// <summary>The language rows of the settings opened from the hall's settings button, by name.</summary>
    static Dictionary<string, SettingLanguageItem> Rows()
    {
        Click(JobsViewsTests.Hall(), "Panel/Right/Button_Setting");
        Click(UIManager.Instance.GetPanelWithType<SettingMenuPanel>(), "menuRoot/0006");
        SettingLanguagePanel page = UIManager.Instance.GetPanelWithType<SettingMenuPanel>().GetComponentInChildren<SettingLanguagePanel>();
        Assert.True(HallLogin.RunUntil(() => page.GetComponentsInChildren<SettingLanguageItem>().Length == 2));
        var rows = new Dictionary<string, SettingLanguageItem>();
        foreach (SettingLanguageItem row in page.GetComponentsInChildren<SettingLanguageItem>()) rows[row.name] = row;
        return rows;
    }

    static bool Ticked(SettingLanguageItem row)
    {
        return row.transform.Find("objCheck").gameObject.activeSelf;
    }

    /// <summary>The row's dialog, its cancel, and the row's dialog again: its buttons' texts.</summary>
    static string Buttons(SettingLanguageItem row)
    {
        row.gameObject.SendMessage("OnClick");
        Engine.Run(5);
        MessageCheckPanel box = UIManager.Instance.GetPanelWithType<MessageCheckPanel>();
        Click(box, "ButtonCancel");
        row.gameObject.SendMessage("OnClick");
        Engine.Run(5);
        string texts = box.transform.Find("LabelOK").GetComponent<UILabel>().text + " | " + box.transform.Find("CancelLabel").GetComponent<UILabel>().text;
        Click(box, "ButtonCancel");
        return texts;
    }

    /// <summary>The row picked and its dialog's OK: the login starts again at the server list, whose enter goes back to the hall.</summary>
    static void Pick(SettingLanguageItem row)
    {
        row.gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Click(UIManager.Instance.GetPanelWithType<MessageCheckPanel>(), "OkButton");
        SelectServerPanel servers = null;
        Assert.True(HallLogin.RunUntil(() => (servers = UIManager.Instance.GetPanelWithType<SelectServerPanel>()) != null && servers.gameObject.activeInHierarchy));
        Click(servers, "btnSelect");
    }

    [Fact]
    public void PickedLanguageRestartsTheLoginInIt_ItsRowTickedAndTheDialogsInIt()
    {
        Dictionary<string, SettingLanguageItem> rows = Rows();
        Assert.True(Ticked(rows["En"]));
        Pick(rows["ChS"]);
        rows = Rows();
        Assert.True(Ticked(rows["ChS"]));
        Assert.False(Ticked(rows["En"]));
        Assert.Equal("确定 | 取消", Buttons(rows["En"]));

        Pick(rows["En"]);
        rows = Rows();
        Assert.True(Ticked(rows["En"]));
        Assert.False(Ticked(rows["ChS"]));
        Assert.Equal("OK | Cancel", Buttons(rows["ChS"]));
        Assert.Empty(Engine.Exceptions);
    }
}
