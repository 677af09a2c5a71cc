// Hall screens whose pages are picked by their tab buttons, as a user clicks them (each view holds a tab for each page its
// code maps by name or index). B19: the settings screen opens its display and language pages from their tabs. B9: the
// hero screen's left buttons open their pages. B10/B15/B12: the gem screen's menu, the league's,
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
    /// <summary>The TSingleton&lt;T&gt; classes of the game's assemblies that hold an instance.</summary>
    static HashSet<Type> Singletons()
    {
        var made = new HashSet<Type>();
        foreach (var asm in new[] { typeof(CodeUpdateManager).Assembly, typeof(GameHallScene).Assembly })
            foreach (Type t in asm.GetTypes())
            {
                if (t.IsAbstract || t.ContainsGenericParameters || !typeof(IDisposable).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                Type s = typeof(TSingleton<>).MakeGenericType(t);
                if (s.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) != null) made.Add(s);
            }
        return made;
    }

    // The systems the screens make as they open go with the test.
    readonly HashSet<Type> m_Singletons = Singletons();

    public TabsTests()
    {
        Engine.Reset();
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
    }

    public void Dispose()
    {
        TSingleton<GameStateManager>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        for (int pass = 0; pass < 5; ++pass)
        {
            List<Type> made = new List<Type>(Singletons());
            made.RemoveAll(m_Singletons.Contains);
            if (made.Count == 0) break;
            foreach (Type t in made) t.GetMethod("Destory").Invoke(null, null);
        }
        Engine.Reset();
    }

    [Fact]
    public void SettingsAndHeroScreensOpenThePageOfTheTabClicked()
    {
        GameStateManager states = TSingleton<GameStateManager>.GetInstance();
        states.ChangeState(GameState.suggest);
        Engine.Run(30);
        SettingMenuPanel settings = UIManager.Instance.GetPanel<SettingMenuPanel>(UIPrefabManager.UIDefine["SettingMainPanel"], false);
        Assert.Equal((int)SettingMenuPanel.PageType.Setting, settings.currentMenuIndex);

        // The display tab (outside the grid) and the language tab open their pages.
        settings.transform.Find("0008").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.Equal((int)SettingMenuPanel.PageType.DisplayOptions, settings.currentMenuIndex);
        Assert.True(settings.GetComponentInChildren<QualitySettingPanel>(true).gameObject.activeInHierarchy);
        settings.transform.Find("menuRoot/0006").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.Equal((int)SettingMenuPanel.PageType.Language, settings.currentMenuIndex);
        Assert.True(settings.GetComponentInChildren<SettingLanguagePanel>(true).gameObject.activeInHierarchy);

        // The hero screen's fifth left button opens the skin page.
        states.ChangeState(GameState.heroManage);
        Engine.Run(30);
        HeroManagePanel hero = UIManager.Instance.GetPanel<HeroManagePanel>(UIPrefabManager.UIDefine["HeroManagePanel"], false);
        hero.transform.Find("Left/4").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.Equal(HeroManagePageState.Skin, TSingleton<HeroManagePageStateMgr>.GetInstance().CurrentState);
    }

    [Fact]
    public void GemLeagueRecruitVideoAndObserverScreensOpenThePageOfTheTabClicked()
    {
        GameStateManager states = TSingleton<GameStateManager>.GetInstance();
        states.ChangeState(GameState.runestone);
        Engine.Run(30);
        GemMainPanel gem = UIManager.Instance.GetPanel<GemMainPanel>(UIPrefabManager.UIDefine["GemMainPanel"], false);
        gem.transform.Find("Anchor_Left/Menu/Button_Decompose").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.True(UIManager.Instance.GetPanel<GemDecomposePanel>(UIPrefabManager.UIDefine["GemDecomposePanel"], false).gameObject.activeInHierarchy);

        // The league's third tab opens the talent page (index + 1).
        states.ChangeState(GameState.league);
        Engine.Run(30);
        LeaguePanel league = UIManager.Instance.GetPanel<LeaguePanel>(UIPrefabManager.UIDefine["LeagueMenuPanel"], false);
        league.transform.Find("Menu/2").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.Equal((int)LeagueUIDefine.LeaguePanelType.Talent, league.currentMenuIndex);

        // The recruit screen's store tab and the video hall's local tab light their selected flags.
        states.ChangeState(GameState.RecruitMenuView);
        Engine.Run(30);
        RecruitMenuPanel recruit = UIManager.Instance.GetPanel<RecruitMenuPanel>(UIPrefabManager.UIDefine["RecruitMenuPanel"], false);
        recruit.transform.Find("Menu/RecruitStore").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.True(recruit.transform.Find("Menu/RecruitStore/On").gameObject.activeSelf);
        Assert.False(recruit.transform.Find("Menu/Recruit/On").gameObject.activeSelf);
        states.ChangeState(GameState.observerList);
        Engine.Run(30);
        VideoHallMenuPanel video = UIManager.Instance.GetPanel<VideoHallMenuPanel>(UIPrefabManager.UIDefine["VideoHallMenuPanel"], false);
        video.transform.Find("grid_VideoHallMenuButtonRoot/LocalVideo").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.True(video.transform.Find("grid_VideoHallMenuButtonRoot/LocalVideo/On").gameObject.activeSelf);

        // The spectating screen's local-match menu opens that list.
        states.ChangeState(GameState.observer);
        Engine.Run(30);
        ObMainPanel ob = UIManager.Instance.GetPanel<ObMainPanel>(UIPrefabManager.UIDefine["ObPanelPrefab"], false);
        ob.transform.Find("Menu/0005").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.Equal(ObMatchType.OM_LOCAL, ob.currentType);
    }
}
