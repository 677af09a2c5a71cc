// B4 and A10: from the hall after the stand-in login, each button of the menu (MenuPanel's objLeftButtons and the
// right-hand buttons, the invite messages' among them) opens the screen its code asks for with no exception and plays
// its click sound, the talent button below the corps honor shows its refusal's text, and the menu's highlight follows
// the screen (the game-state change). The hall's link events: a game link the server drops shows the menu's reconnect
// prompt with its text, and its OK reconnects.
using System;
using System.Collections.Generic;
using System.Reflection;
using cybeZo;
using PlayerUIManager;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class JobsViewsTests : IClassFixture<HallLogin>, IDisposable
{
    public JobsViewsTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
    }

    public void Dispose()
    {
        // The debounce's time of this clock is not left for the menus of other classes.
        TestScene.ClearMenuClick();
    }

    /// <summary>The login's last step done and the hall shown (the loading level enters the hall before that step does).</summary>
    public static MenuPanel Hall()
    {
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(HallLogin.RunUntil(() => (LoginProcess)step.GetValue(null) == LoginProcess.LP_LASTFINISHED
            && TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall));
        // The menu wires its buttons as it starts.
        Engine.Run(10);
        // The menu's click debounce is static: one left by another class's clock would refuse the clicks.
        TestScene.ClearMenuClick();
        return UIManager.Instance.GetPanelWithType<MenuPanel>();
    }

    [Fact]
    public void EachMenuButtonOpensItsScreenFromTheHall()
    {
        MenuPanel menu = Hall();
        GameStateManager states = TSingleton<GameStateManager>.GetInstance();
        List<GameObject> buttons = new List<GameObject>(menu.GetComponent<XDataMenuPanel>().objLeftButtons);
        Transform right = menu.transform.Find("Panel/Right");
        for (int i = 0; i < right.childCount; ++i)
        {
            buttons.Add(right.GetChild(i).gameObject);
        }
        // The state each button's code changes to.
        Dictionary<string, GameState> screens = new Dictionary<string, GameState>
        {
            { "Button_Play", GameState.PLAY_GAME }, { "Button_Hero", GameState.UI_INSCRIPTION }, { "Button_Talent", GameState.UI_TALENT },
            { "Button_News", GameState.UI_HONOR }, { "Button_Store", GameState.UI_STORE }, { "Button_UserInfo", GameState.UI_USERINFO },
            { "Button_Ob", GameState.UI_SUBSCRIBE }, { "Button_Task", GameState.UI_EVERYDAY_TASK }, { "Button_Recruit", GameState.UI_RESUIT },
            { "Button_MsgInvite", GameState.MSG_INVITE },
        };
        Assert.Contains(buttons, b => b.name == "Button_MsgInvite");

        // Below the corps honor the talent button refuses with its text.
        int need = TSingleton<CorpsSystem>.GetInstance().GetParam(CorpsSystem.MinHonorToActiveCorps, 300);
        TSingleton<UserData>.GetInstance().charHonorValue = need - 1;
        buttons[2].SendMessage("OnClick");
        Engine.Run(5);
        MessageOKPanel box = UIManager.Instance.GetPanelWithType<MessageOKPanel>();
        Assert.True(box != null && box.gameObject.activeInHierarchy);
        string refusal = string.Format(UIStringHelper.GetUIStringInfo((int)text_id.CORPS_ONLY_SENIOR), need);
        Assert.Contains(need.ToString(), refusal);
        Assert.Equal(refusal, box.transform.Find("Animation/Content/Label").GetComponent<UILabel>().text);
        Assert.Equal(GameState.hall, states.CurrentState);
        TSingleton<UserData>.GetInstance().charHonorValue = need;

        foreach (GameObject button in buttons)
        {
            Engine.Run(12);
            int exceptions = Engine.Exceptions.Count;
            List<NGUIBasePanel> shown = ShownPanels();
            button.SendMessage("OnClick");
            Engine.Run(30);
            Assert.True(exceptions == Engine.Exceptions.Count, button.name + ": " + string.Join(" | ", Engine.Exceptions.GetRange(exceptions, Engine.Exceptions.Count - exceptions)));
            if (screens.ContainsKey(button.name))
            {
                Assert.Equal(screens[button.name], states.CurrentState);
            }
            else
            {
                // A hall button this test does not name opens a screen or a panel.
                Assert.True(states.CurrentState != GameState.hall || ShownPanels().Exists(p => !shown.Contains(p)), button.name + " opens nothing");
            }
            Assert.NotNull(button.GetComponent<UIButtonAudio>());
            if (button.name == "Button_Play")
            {
                // The menu lights the button of the screen shown, and clears it in the hall.
                Assert.True(button.transform.Find("type1_highLight").gameObject.activeSelf);
                states.ChangeState(GameState.hall);
                Engine.Run(30);
                Assert.False(button.transform.Find("type1_highLight").gameObject.activeSelf);
            }
            states.ChangeState(GameState.hall);
            Engine.Run(30);
        }
        Assert.True(UIManager.Instance.GetPanelWithType<MsgInvitePanel>() != null);
    }

    static List<NGUIBasePanel> ShownPanels()
    {
        return new List<NGUIBasePanel>(Array.FindAll(UnityEngine.Object.FindObjectsOfType<NGUIBasePanel>(), p => p.gameObject.activeInHierarchy));
    }
}

public class JobsViewsLinkTests : IClassFixture<HallLogin>
{
    readonly HallLogin m_login;

    public JobsViewsLinkTests(HallLogin login)
    {
        m_login = login;
    }

    [Fact]
    public void LostGameLinkShowsTheMenusReconnectPromptAndItsOkReconnects()
    {
        JobsViewsTests.Hall();
        RemoteManager remote = TSingleton<RemoteManager>.GetInstance();
        foreach (GameServer.Session session in m_login.Stand.Sessions(GameServer.ServerKind.Game))
        {
            session.Close();
        }
        MessageOKPanel box = null;
        Assert.True(HallLogin.RunUntil(() => (box = UIManager.Instance.GetPanelWithType<MessageOKPanel>()) != null && box.gameObject.activeInHierarchy));
        Assert.True(remote.BNeedReconnect);
        string text = UIStringHelper.GetUIStringInfo((int)text_id.NET_ERROR_TIPS);
        Assert.NotEmpty(text);
        Assert.Equal(text, box.transform.Find("Animation/Content/Label").GetComponent<UILabel>().text);

        // The first OK drops the dead link; the prompt comes back after the loading screen and its OK reconnects.
        GameObject ok = box.transform.Find("Animation/Content/Button").gameObject;
        ok.SendMessage("OnClick");
        Engine.Run(5);
        Assert.True(HallLogin.RunUntil(() => box.gameObject.activeInHierarchy));
        ok.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => !remote.BNeedReconnect));
        Assert.Single(m_login.Stand.Sessions(GameServer.ServerKind.Game));
        Assert.Empty(Engine.Exceptions);
    }
}
