// From the hall after the stand-in login, each button of the menu (MenuPanel's objLeftButtons and the
// right-hand buttons, the invite messages' among them) opens the screen its code asks for with no exception and plays
// its click sound, the talent button below the corps honor shows its refusal's text, each screen's return button takes
// the user back to the hall, and the menu's highlight follows the screen (the game-state change). The hall's link events: a game link the server drops shows the menu's reconnect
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
        // Each screen's return button (its path under the screen's panel), which takes the user back to the hall.
        Dictionary<string, string> returns = new Dictionary<string, string>
        {
            { "Button_Play", "TopRight/Button_Return" }, { "Button_Hero", "Anchor_TopRight/Button_Return" }, { "Button_Talent", "TopRight/Button_Return" },
            { "Button_News", "TopRight/Button_Return" }, { "Button_Store", "UserMoney/ReturnButton/ReturnButton" }, { "Button_UserInfo", "BackButton" },
            { "Button_Ob", "obj_BackButton" }, { "Button_Task", "objReturnButton" }, { "Button_Recruit", "TopRight/ReturnButton" },
            { "Button_MsgInvite", "Right/Btn_Return" }, { "Button_Setting", "returnBtn" }, { "Button_Message", "Right/Btn_Return" },
            { "Button_Treasure", "PageRoot/UserMoney/ReturnButton/ReturnButton" }, { "Button_Package", "ReturnButton/ReturnButton" },
        };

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
            List<Transform> shown = Screens();
            button.SendMessage("OnClick");
            Engine.Run(30);
            Assert.True(exceptions == Engine.Exceptions.Count, button.name + ": " + string.Join(" | ", Engine.Exceptions.GetRange(exceptions, Engine.Exceptions.Count - exceptions)));
            if (screens.ContainsKey(button.name))
            {
                Assert.Equal(screens[button.name], states.CurrentState);
            }
            List<Transform> opened = Screens().FindAll(p => !shown.Contains(p));
            Assert.True(states.CurrentState != GameState.hall && opened.Count > 0, button.name + " opens nothing");
            Assert.NotNull(button.GetComponent<UIButtonAudio>());
            // The menu lights the button of the screen shown, and clears it back in the hall.
            Transform light = button.transform.Find("type1_highLight");
            Assert.True(light == null || light.gameObject.activeSelf, button.name);
            Transform back = opened.ConvertAll(p => p.Find(returns[button.name])).Find(t => t != null);
            Assert.True(back != null, button.name + ": no return in " + string.Join(", ", opened.ConvertAll(p => p.name)));
            back.gameObject.SendMessage("OnClick");
            Assert.True(HallLogin.RunUntil(() => states.CurrentState == GameState.hall), button.name + ": its return left " + states.CurrentState);
            Engine.Run(30);
            Assert.True(light == null || !light.gameObject.activeSelf, button.name);
        }
        Assert.True(UIManager.Instance.GetPanelWithType<MsgInvitePanel>() != null);
    }

    /// <summary>The screens shown under the UI root's anchor (the treasure page is no NGUIBasePanel).</summary>
    static List<Transform> Screens()
    {
        Transform anchor = GameObject.Find("UI Root (2D)/Camera/Anchor").transform;
        List<Transform> shown = new List<Transform>();
        for (int i = 0; i < anchor.childCount; ++i)
        {
            if (anchor.GetChild(i).gameObject.activeInHierarchy) shown.Add(anchor.GetChild(i));
        }
        return shown;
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
