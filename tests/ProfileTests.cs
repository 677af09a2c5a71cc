// B18: the profile screen, opened by its game state, shows its data page again when its data tab is clicked (after the
// hero tab): CharInfoDataPanel shows NewCharInfoPanel, which binds the page's tabs and a battle panel for each mode.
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

public class ProfileTests : IDisposable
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

    public ProfileTests()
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
    public void ProfileDataTabShowsTheDataPageWithAPanelForEachMode()
    {
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.CharInfo);
        Engine.Run(30);
        CharInfoMainPanel profile = UIManager.Instance.GetPanelWithType<CharInfoMainPanel>();
        profile.transform.Find("Left/Button_Hero").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        profile.transform.Find("Left/Button_Data").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        Assert.Empty(Engine.Exceptions);

        CharInfoDataPanel data = UIManager.Instance.GetPanelWithType<CharInfoDataPanel>();
        Assert.True(data.gameObject.activeInHierarchy);
        XDataNewCharInfoPanel page = data.GetComponent<XDataNewCharInfoPanel>();
        // The page opens on its account tab; each mode's battle panel is bound, ready for the battle tab.
        Assert.True(page.m_TablePanel[0].activeInHierarchy);
        Assert.True(page.m_TableMenuButtonSelectFlag[0].activeSelf);
        Assert.All(page.m_ModePanel, mode => Assert.NotNull(mode.GetComponent<NewCharBattleInfoPanel>()));
    }
}
