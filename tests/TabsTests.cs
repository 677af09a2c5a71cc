// Hall screens whose pages are picked by their tab buttons, as a user clicks them (each view holds a tab for each page its
// code maps by name or index). B19: the settings screen opens its display and language pages from their tabs. B10/B15/B12:
// the gem screen's menu (the screen from the hall menu's hero button), the league's,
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
        SettingMenuPanel settings = Open<SettingMenuPanel>(GameState.suggest, "SettingMainPanel");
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
