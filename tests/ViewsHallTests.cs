// Hall screens whose code reads its view's Animation clips (a view holds a blank clip of each name the code uses):
// the menu's Play opens the mode screen, its ranked page opens and closes, and its return goes back to the hall once
// its exit clip has played. The menu's Store opens the store, its hero tab's page refreshes once its enter clip
// has played, and the charge panel its diamond button opens closes once its clip has played back. The login's
// register page warns, playing its warning's clip, when its two passwords differ, and keeps a failure shown; it and the
// login page keep the account's name, never its password. The menu's task button opens the
// daily tasks, whose return button (wired as the panel starts) closes them once their exit clip has played. The
// hall lists each owned hero on its star panel, whose items play their effect clip as they come up.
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

public class ViewsHallTests : IDisposable
{
    // The systems the hall's screens make as they open (store, tasks, menu) go with the test.
    readonly HashSet<Type> m_Singletons = TestScene.Singletons();

    // The menu's 0.3 s debounce keeps the time of its last accepted click in a static; the engine's clock restarts.
    static readonly FieldInfo s_MenuLastClick = typeof(MenuPanel).GetField("_LastClickTime", BindingFlags.NonPublic | BindingFlags.Static);

    public ViewsHallTests()
    {
        Engine.Reset();
        TestScene.Hall();
        s_MenuLastClick.SetValue(null, 0f);
    }

    public void Dispose()
    {
        TSingleton<GameStateManager>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        TestScene.EndSingletonsSince(m_Singletons);
        s_MenuLastClick.SetValue(null, 0f);
        Engine.Reset();
    }

    /// <summary>The menu's left buttons, once the hall view has opened it.</summary>
    static List<GameObject> MenuButtons()
    {
        MenuPanel menu = UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true);
        Engine.Run(30);
        return menu.GetComponent<XDataMenuPanel>().objLeftButtons;
    }

    [Fact]
    public void ModeScreenOpensFromPlayAndItsReturnGoesBackToTheHallAfterItsClip()
    {
        List<GameObject> buttons = MenuButtons();
        GameStateManager states = TSingleton<GameStateManager>.GetInstance();

        buttons[0].SendMessage("OnClick");
        Engine.Run(30);
        Assert.Equal(GameState.CHOSE_MODE_VIEW, states.CurrentState);
        ModePanel mode = UIManager.Instance.GetPanel<ModePanel>(UIPrefabManager.UIDefine["ModePrefab"], false);
        Assert.True(mode.gameObject.activeInHierarchy);

        // The ranked button opens its page, which reads its clip's length; the first return closes that page.
        mode.transform.Find("CenterAnim/Center/Button_Rank").gameObject.SendMessage("OnClick");
        Engine.Run(30);
        GameObject back = mode.transform.Find("TopRight/Button_Return").gameObject;
        back.SendMessage("OnClick");
        Engine.Run(30);
        Assert.Equal(GameState.CHOSE_MODE_VIEW, states.CurrentState);

        // The second leaves for the hall; the screen hides once its exit clip has played.
        back.SendMessage("OnClick");
        Engine.Run(30);
        Assert.Equal(GameState.HallGame, states.CurrentState);
        Assert.False(mode.gameObject.activeInHierarchy);
    }

    [Fact]
    public void StoreHeroPageShowsAndItsChargePanelClosesAfterItsClip()
    {
        MenuButtons()[4].SendMessage("OnClick");
        Engine.Run(30);
        Assert.Equal(GameState.UI_STORE, TSingleton<GameStateManager>.GetInstance().CurrentState);
        StoreMenuPanel store = UIManager.Instance.GetPanel<StoreMenuPanel>(UIPrefabManager.UIDefine["StoreMainPanel"], false);

        // The hero tab (the second of configs/UIMenu's store entries; the panel names its tabs by position) shows its page,
        // refreshed after its enter clip.
        store.transform.Find("Menu/01").gameObject.SendMessage("OnClick");
        Engine.Run(30);
        StoreSubPage hero = Array.Find(store.GetComponentsInChildren<StoreSubPage>(true), p => p.GetComponent<XDataStoreSubPage>().pageType == StoreUIDefine.PageType.Hero);
        Assert.True(hero.gameObject.activeInHierarchy);
        Assert.DoesNotContain(Engine.Exceptions, e => e.StackTrace.Contains("StoreSubPage.DelayFresh"));
        // Its list shows a row for the store's hero (configs' one), named by the row's own script.
        Assert.Equal("Blade", Array.ConvertAll(hero.GetComponentsInChildren<StoreHeroItemInfo_UI>(), r => r.GetComponent<XDataStoreHeroItemInfo_UI>().lbHeroName.text)[0]);

        store.transform.Find("UserMoney/Diamond/AddButton").gameObject.SendMessage("OnClick");
        ChargePanel charge = UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], false);
        Assert.True(charge.gameObject.activeInHierarchy);
        charge.transform.Find("ReturnButton/ReturnButton").gameObject.SendMessage("OnClick");
        Engine.Run(30);
        Assert.False(charge.gameObject.activeInHierarchy);
    }

    [Fact]
    public void RegisterWarnsWhenItsPasswordsDiffer()
    {
        LoginPanel login = UIManager.Instance.GetPanel<LoginPanel>(UIPrefabManager.UIDefine["LoginPanel"], true);
        login.transform.Find("Btn/Btn_Register").gameObject.SendMessage("OnClick");
        RegisterPanel register = UIManager.Instance.GetPanel<RegisterPanel>(UIPrefabManager.UIDefine["RegisterPanel"], false);
        Assert.True(register.gameObject.activeInHierarchy);
        register.transform.Find("input/InputMail").GetComponent<UIInput>().value = "player@example.com";
        register.transform.Find("input/InputPwd").GetComponent<UIInput>().value = "secret1";
        register.transform.Find("input/InputPwdEnsure").GetComponent<UIInput>().value = "secret2";

        register.transform.Find("Btn/Btn_Next").gameObject.SendMessage("OnClick");
        Transform warn = register.transform.Find("input/Warn");
        Assert.Equal(UIHelper.getString(417), warn.GetComponent<UILabel>().text);
        Assert.True(warn.GetComponent<Animation>().isPlaying);
    }

    // An account server's success answer to the register page and to the login page keeps the account's name for the
    // next login, never its password.
    [Fact]
    public void RegisterAndLoginKeepTheAccountNameButNotThePassword()
    {
        LoginRegMgr_LY account = UIManager.Instance.GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true);
        LoginPanel login = UIManager.Instance.GetPanel<LoginPanel>(UIPrefabManager.UIDefine["LoginPanel"], true);
        login.Show();
        login.transform.Find("input/InputAccount").GetComponent<UIInput>().value = "player@example.com";
        login.transform.Find("input/InputPwd").GetComponent<UIInput>().value = "secret1";
        account.RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, 0);
        Assert.Equal("player@example.com", PlayerPrefs.GetString("UserName"));
        Assert.False(PlayerPrefs.HasKey("UserPassword"));

        login.transform.Find("Btn/Btn_Register").gameObject.SendMessage("OnClick");
        RegisterPanel register = UIManager.Instance.GetPanel<RegisterPanel>(UIPrefabManager.UIDefine["RegisterPanel"], false);
        register.transform.Find("input/InputMail").GetComponent<UIInput>().value = "other@example.com";
        register.transform.Find("input/InputPwd").GetComponent<UIInput>().value = "secret2";
        account.RaiseUIEvent(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_RegFinished, 0);
        Assert.Equal("other@example.com", PlayerPrefs.GetString("UserName"));
        Assert.False(PlayerPrefs.HasKey("UserPassword"));
    }

    // A register that fails (the account server can't be reached) leaves its failure on the message box, not the
    // registered text.
    [Fact]
    public void AFailedRegisterKeepsItsFailureShown()
    {
        UIManager.Instance.GetPanel<LoginPanel>(UIPrefabManager.UIDefine["LoginPanel"], true).transform.Find("Btn/Btn_Register").gameObject.SendMessage("OnClick");
        RegisterPanel register = UIManager.Instance.GetPanel<RegisterPanel>(UIPrefabManager.UIDefine["RegisterPanel"], false);
        register.transform.Find("input/InputMail").GetComponent<UIInput>().value = "player@example.com";
        register.transform.Find("input/InputPwd").GetComponent<UIInput>().value = "secret1";
        register.transform.Find("input/InputPwdEnsure").GetComponent<UIInput>().value = "secret1";

        register.transform.Find("Btn/Btn_Next").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => UIManager.Instance.GetPanelWithType<MessageOKPanel>() != null));
        MessageOKPanel box = UIManager.Instance.GetPanelWithType<MessageOKPanel>();
        Assert.Equal(UIHelper.getString(411), box.transform.Find("Animation/Content/Label").GetComponent<UILabel>().text);
    }

    [Fact]
    public void DailyTasksOpenFromTheMenuAndCloseAfterTheirClip()
    {
        List<GameObject> buttons = MenuButtons();
        MenuPanel menu = UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], false);
        menu.transform.Find("Panel/Right/Button_Task").gameObject.SendMessage("OnClick");
        Engine.Run(30);
        EverydayTaskPanel tasks = UIManager.Instance.GetPanel<EverydayTaskPanel>(UIPrefabManager.UIDefine["TaskPanel"], false);
        Assert.True(tasks.gameObject.activeInHierarchy);

        tasks.GetComponent<XDataEverydayTaskPanel>().objReturnButton.SendMessage("OnClick");
        Engine.Run(30);
        Assert.Equal(GameState.mainmenu, TSingleton<GameStateManager>.GetInstance().CurrentState);
        Assert.False(tasks.gameObject.activeInHierarchy);
    }

    [Fact]
    public void HallListsEachOwnedHeroWithItsStars()
    {
        TSingleton<UserData>.GetInstance().heroList.Add(new selneRo.Project.Assets.Scripts.DataManager.Char.CharHeroData { hero_id = 101 });
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.HallGame);
        Engine.Run(5);
        HeroStarPanel stars = UIManager.Instance.GetPanel<HeroStarPanel>(UIPrefabManager.UIDefine["HeroStarPrefab"], false);
        HeroStarItem item = stars.GetComponentInChildren<HeroStarItem>();
        Assert.True(item.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }
}
