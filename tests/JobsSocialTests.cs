// The social jobs from the hall, logged in at the servers' stand-in, by clicks on the shipped views: the
// hall's user-info button opens the profile, whose rename (paid) changes the name on both sides; the profile's
// friends button, a friend found by account number and added, a search for nobody answered, a friend deleted, a
// friend's chat; the hall's message button lists a friend's application, agreed or refused on both sides, and no corps application withdrawn while it was closed; a corps
// of the corps ranking joined, left (the list shows the corps), and one created with the device's picture (refused
// creates are answered); the corps list shows my streamer picture; my corps page's chat; the hall's settings button and a language pick; the
// league's answer to my corps' match info asks nothing again.
using System.Linq;
using System.Reflection;
using cybeZo;
using LitJson;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.GameHallLogic.Chat;
using selneRo.GameLogic.GameHallLogic.ChatSystem;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;
using Friends = selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;

static class SocialClicks
{
    /// <summary>The login's steps done and the hall shown (the loading level enters the hall before the last step).</summary>
    public static MenuPanel Hall()
    {
        FieldInfo step = typeof(LoginProcessController).GetField("curLoginProcess", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(HallLogin.RunUntil(() => (LoginProcess)step.GetValue(null) == LoginProcess.LP_LASTFINISHED
            && TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.hall && Shown<MenuPanel>() != null));
        // its buttons are wired as it starts
        Assert.True(HallLogin.RunUntil(() => Shown<MenuPanel>().transform.Find("Panel/Left/Button_UserInfo").GetComponent<UIEventListener>() != null));
        // The menu's click debounce is static: a click time an earlier class left (its clock ran further) refuses clicks.
        TestScene.ClearMenuClick();
        return Shown<MenuPanel>();
    }

    public static T Shown<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
    }

    public static void Click(Component root, string path, int frames = 10)
    {
        root.transform.Find(path).gameObject.SendMessage("OnClick");
        Engine.Run(frames);
    }

    /// <summary>Types the text in the shown input box, a letter at a time (its limit follows the text typed), and
    /// submits it.</summary>
    public static void Type(string text)
    {
        UIInput input = Shown<InputPanel>().GetComponentsInChildren<UIInput>(true).First();
        for (int i = 1; i <= text.Length; ++i)
        {
            input.value = text.Substring(0, i);
        }
        input.Submit();
        Engine.Run(5);
    }

    public static string Message()
    {
        MessageOKPanel box = Shown<MessageOKPanel>();
        return box == null ? null : string.Join("|", box.GetComponentsInChildren<UILabel>().Select(l => l.text));
    }

    public static void Ok()
    {
        Click(Shown<MessageOKPanel>(), "Animation/Content/Button");
    }

    /// <summary>Hall > honor > corps ranking > Tidewater's row > join (a corps open to all takes me at once).</summary>
    public static void JoinTidewater(MenuPanel menu)
    {
        Click(menu, "Panel/Left/Button_News", 20);
        Shown<RankMainPanel>().GetComponentsInChildren<Transform>(true).First(t => t.name == "TeamButton").gameObject.SendMessage("OnClick");
        CorpsRankItem row = null;
        Assert.True(HallLogin.RunUntil(() => (row = Object.FindObjectsOfType<CorpsRankItem>()
            .FirstOrDefault(r => r.transform.Find("name")?.GetComponent<UILabel>().text == "Tidewater")) != null));
        row.gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => Shown<CorpsInfoPanel>() != null));
        Click(Shown<CorpsInfoPanel>(), "Left/Button_Join");
        Assert.True(HallLogin.RunUntil(() => Shown<MessageOKPanel>() != null));
        Assert.Equal("You joined the corps.", Message().Split('|')[0]);
        Ok();
        Assert.True(HallLogin.RunUntil(() => Shown<MyCorpsInfoPanel>() != null));
    }

    public static JsonData Player(HallLogin login)
    {
        return login.Stand.World.Accounts.First(a => a.CharId != 0).Player;
    }
}

public class JobsSocialProfileTests : IClassFixture<HallLogin>
{
    readonly HallLogin m_login;

    public JobsSocialProfileTests(HallLogin login)
    {
        m_login = login;
        // One left by an earlier class listens on a dropped event hub and lost its answer's handler.
        TSingleton<CharInfoSystem>.Destory();
    }

    // The hall's user-info button opens the profile; its rename asks the cost (the diamond's text; the session's
    // first dialog, its buttons named) and, agreed, the name changes on both sides and the diamonds are paid; its head
    // opens the head page, where a built-in head and then the device's picture saved is the head on both sides.
    [Fact]
    public void UserInfoButtonOpensTheProfileWhoseRenameChangesTheNameOnBothSides()
    {
        MenuPanel menu = SocialClicks.Hall();
        SocialClicks.Click(menu, "Panel/Left/Button_UserInfo", 20);
        CharInfoMainPanel profile = SocialClicks.Shown<CharInfoMainPanel>();
        Assert.NotNull(profile);
        SocialClicks.Click(profile, "Left/Button_Data");
        CharInfoDataPanel data = SocialClicks.Shown<CharInfoDataPanel>();
        int credit = TSingleton<UserData>.GetInstance().charCredit;

        SocialClicks.Click(data, "Right/Content/Top/BaseInfo/CharName/ChangeName");
        SocialClicks.Type("Falcon");
        MessageCheckPanel cost = SocialClicks.Shown<MessageCheckPanel>();
        Assert.Contains("100", string.Join("|", cost.GetComponentsInChildren<UILabel>().Select(l => l.text)));
        XDataMessageCheckPanel buttons = cost.GetComponent<XDataMessageCheckPanel>();
        Assert.Equal(new[] { "OK", "Cancel" }, new[] { buttons.LabelOK.text, buttons.CancelLabel.text });
        SocialClicks.Click(cost, "OkButton");
        Assert.True(HallLogin.RunUntil(() => TSingleton<UserData>.GetInstance().charName == "Falcon"));
        Assert.Equal("Falcon", data.transform.Find("Right/Content/Top/BaseInfo/CharName").GetComponent<UILabel>().text);
        Assert.Equal("Falcon", (string)SocialClicks.Player(m_login)["charName"]);
        Assert.True(HallLogin.RunUntil(() => TSingleton<UserData>.GetInstance().charCredit == credit - 100));
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        SocialClicks.Ok();

        SocialClicks.Click(data, "Right/Content/Top/BaseInfo/Texture_Icon");
        CreateMasterPanel head = SocialClicks.Shown<ChangeHeadPanel>().GetComponentInChildren<CreateMasterPanel>();
        CreateMasterItem[] heads = head.GetComponentsInChildren<CreateMasterItem>();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, heads.Select(h => h.HeadIconID));
        heads[2].gameObject.SendMessage("OnClick");
        SocialClicks.Click(head, "Move/ChangeName");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        SocialClicks.Ok();
        Assert.Equal(3, TSingleton<UserData>.GetInstance().charHead);
        Assert.Equal(3, (int)SocialClicks.Player(m_login)["charHead"]);
        SocialClicks.Click(data, "Right/Content/Top/BaseInfo/Texture_Icon");
        head = SocialClicks.Shown<ChangeHeadPanel>().GetComponentInChildren<CreateMasterPanel>();
        SocialClicks.Click(head, "Move/CharIconList/UpdateHeadButton");
        Assert.True(head.transform.Find("Move/CharIconList/Root/CreateMasterIconItemCustom").gameObject.activeInHierarchy);
        SocialClicks.Click(head, "Move/ChangeName");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        Assert.Equal("Your head picture was changed.", SocialClicks.Message().Split('|')[0]);
        SocialClicks.Ok();
        int photo = TSingleton<UserData>.GetInstance().charHead;
        Assert.True(photo > 10000);
        Assert.Equal(photo, (int)SocialClicks.Player(m_login)["charHead"]);
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsSocialFriendsTests : IClassFixture<HallLogin>
{
    readonly HallLogin m_login;

    public JobsSocialFriendsTests(HallLogin login)
    {
        m_login = login;
        // One an earlier class made listens on the answers' table its login cleared.
        TSingleton<ChatSystem>.Destory();
    }

    // The profile's friends page; the add page takes an account number (a name is refused, a number nobody has
    // is answered so and the page goes back to the search's kinds), lists the player of that number and its add button
    // makes him a friend on both sides (a second add is answered too); a friend on line shows so; a deleted friend's
    // row goes; a friend's chat button opens the chat, whose line shows as a row.
    [Fact]
    public void FriendFoundByAccountNumberIsAddedAndADeletedOnesRowGoes()
    {
        MenuPanel menu = SocialClicks.Hall();
        SocialClicks.Click(menu, "Panel/Left/Button_UserInfo", 20);
        SocialClicks.Click(SocialClicks.Shown<CharInfoMainPanel>(), "Left/Button_Friend", 20);
        MyFriendsPanel mine = SocialClicks.Shown<MyFriendsPanel>();
        SocialClicks.Click(mine, "Bottom/Button_AddFriends");
        AddFriendsPanel add = SocialClicks.Shown<AddFriendsPanel>();
        Assert.True(add.transform.Find("SearchTypePanel").gameObject.activeInHierarchy);
        SocialClicks.Click(add, "SearchTypePanel/Button_InputAccount");
        UIInput input = add.transform.Find("InputAccountPanel/Input").GetComponent<UIInput>();
        input.value = "Marlin";
        input.Submit();
        Engine.Run(5);
        Assert.False(string.IsNullOrEmpty(SocialClicks.Message()));
        SocialClicks.Ok();

        SocialClicks.Click(add, "SearchTypePanel/Button_InputAccount");
        input.value = "999999001";
        input.Submit();
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        Assert.Equal("No player was found.", SocialClicks.Message().Split('|')[0]);
        SocialClicks.Ok();
        Assert.True(add.transform.Find("SearchTypePanel").gameObject.activeInHierarchy);
        Assert.False(add.transform.Find("AddPanel").gameObject.activeInHierarchy);

        SocialClicks.Click(add, "SearchTypePanel/Button_InputAccount");
        input.value = "200002001";
        input.Submit();
        Assert.True(HallLogin.RunUntil(() => add.transform.Find("AddPanel").gameObject.activeInHierarchy));
        Assert.Equal("Marlin", add.transform.Find("AddPanel/Label_Name").GetComponent<UILabel>().text);
        SocialClicks.Click(add, "AddPanel/AddButton");
        Assert.True(HallLogin.RunUntil(() => Friends.FriendSystem.Instance.GetFriendData(200002) != null && SocialClicks.Message() != null));
        Assert.Contains(200002, SocialClicks.Player(m_login)["friends"]["list"].Cast<JsonData>().Select(j => (int)j));
        SocialClicks.Ok();
        input.Submit();
        Assert.True(HallLogin.RunUntil(() => add.transform.Find("AddPanel").gameObject.activeInHierarchy));
        SocialClicks.Click(add, "AddPanel/AddButton");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        Assert.Equal("Request sent.", SocialClicks.Message().Split('|')[0]);
        Assert.Single(SocialClicks.Player(m_login)["friends"]["list"].Cast<JsonData>(), j => (int)j == 200002);
        SocialClicks.Ok();

        SocialClicks.Click(SocialClicks.Shown<FriendsPanel>(), "Right/Button_Return");
        SocialClicks.Click(SocialClicks.Shown<FriendsPanel>(), "Right/Button_Return");
        mine = SocialClicks.Shown<MyFriendsPanel>();
        SocialClicks.Click(mine, "Bottom/Button_Edit");
        Transform kestrel = mine.GetComponentsInChildren<UILabel>().First(l => l.name == "Label_Name" && l.text == "Kestrel").transform.parent;
        Assert.Equal("Online", kestrel.Find("UIWidget/Label_State").GetComponent<UILabel>().text);
        kestrel.GetComponentsInChildren<Transform>().First(t => t.name == "DeleteButton").gameObject.SendMessage("OnClick");
        Assert.True(HallLogin.RunUntil(() => !mine.GetComponentsInChildren<UILabel>().Any(l => l.name == "Label_Name" && l.text == "Kestrel")));
        SocialClicks.Click(mine, "Bottom/Button_Edit");
        Transform marlin = mine.GetComponentsInChildren<UILabel>().First(l => l.name == "Label_Name" && l.text == "Marlin").transform.parent;

        marlin.GetComponentsInChildren<Transform>().First(t => t.name == "ChatButton").gameObject.SendMessage("OnClick");
        Engine.Run(10);
        ChatPanel chat = SocialClicks.Shown<ChatPanel>();
        chat.transform.Find("msgInput").GetComponent<UIInput>().value = "gg next game?";
        SocialClicks.Click(chat, "objSendBtn");
        Assert.True(HallLogin.RunUntil(() => chat.transform.Find("room").GetComponentsInChildren<XDataChatMessageItem_UI>().Any(r => r.lbSelfMsg.text == "gg next game?")));
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsSocialApplyTests : IClassFixture<HallLogin>
{
    readonly HallLogin m_login;

    public JobsSocialApplyTests(HallLogin login)
    {
        m_login = login;
    }

    // The hall's message button lists a friend's application on the first visit; agreed, he is a friend on both
    // sides and the box says so; another one refused goes on both sides and the box says so.
    [Fact]
    public void ApplicationShowsOnTheFirstVisitAndItsAgreeAndRefuseAreAnswered()
    {
        MenuPanel menu = SocialClicks.Hall();
        ApplyFriendItem osprey = Application(menu, "Osprey");
        JsonData friends = SocialClicks.Player(m_login)["friends"];
        SocialClicks.Click(osprey, "AcceptButton");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        Assert.Equal("Friend request accepted.", SocialClicks.Message().Split('|')[0]);
        SocialClicks.Ok();
        Assert.NotNull(Friends.FriendSystem.Instance.GetFriendData(200003));
        Assert.Contains(200003, friends["list"].Cast<JsonData>().Select(j => (int)j));
        Assert.Empty(SocialClicks.Shown<MessagePanel>().GetComponentsInChildren<ApplyFriendItem>());
        SocialClicks.Click(SocialClicks.Shown<MessagePanel>(), "Right/Btn_Return", 40);

        // Heron asks too (the stand-in's player), and is refused.
        friends["applies"].Add(200004);
        ApplyFriendItem heron = Application(menu, "Heron");
        SocialClicks.Click(heron, "RefuseButton");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        Assert.Equal("Friend request refused.", SocialClicks.Message().Split('|')[0]);
        SocialClicks.Ok();
        Assert.Null(Friends.FriendSystem.Instance.GetFriendData(200004));
        Assert.Equal(0, friends["applies"].Count);
        Assert.DoesNotContain(200004, friends["list"].Cast<JsonData>().Select(j => (int)j));
        Assert.Empty(Engine.Exceptions);
    }

    // A corps application the servers tell me of shows as a row of the message page; one withdrawn while the page is
    // closed is gone when it opens again.
    [Fact]
    public void CorpsApplicationWithdrawnWhileClosedIsGoneOnTheNextVisit()
    {
        MenuPanel menu = SocialClicks.Hall();
        CorpsSystem corps = TSingleton<CorpsSystem>.GetInstance();
        corps.OnApplyList(JsonMapper.ToObject("{\"list\":[{\"charID\":200004,\"serverID\":1,\"name\":\"Heron\"}]}"));
        SocialClicks.Click(menu, "Panel/Right/Button_Message", 20);
        Transform rows = SocialClicks.Shown<MessagePanel>().transform.Find("Center/ListPanel/Table/Corps");
        Assert.Equal(1, rows.Cast<Transform>().Count(r => r.gameObject.activeSelf));
        SocialClicks.Click(SocialClicks.Shown<MessagePanel>(), "Right/Btn_Return", 40);
        Assert.False(rows.gameObject.activeInHierarchy);

        corps.OnApplyList(JsonMapper.ToObject("{\"list\":[]}"));
        SocialClicks.Click(menu, "Panel/Right/Button_Message", 20);
        Assert.True(rows.gameObject.activeInHierarchy);
        Assert.Equal(0, rows.Cast<Transform>().Count(r => r.gameObject.activeSelf));
        SocialClicks.Click(SocialClicks.Shown<MessagePanel>(), "Right/Btn_Return", 40);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The hall's message button, and the one application the message page lists.</summary>
    static ApplyFriendItem Application(MenuPanel menu, string name)
    {
        // The visit asks for the applications again: the row is taken once that answer is drawn, not from the list an
        // earlier visit left (an answer to it would come back with the row clicked on).
        bool answered = false;
        System.Action<object> drawn = _ => answered = true;
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyListPosted, drawn);
        SocialClicks.Click(menu, "Panel/Right/Button_Message");
        ApplyFriendItem row = null;
        Assert.True(HallLogin.RunUntil(() => answered && (row = SocialClicks.Shown<MessagePanel>()?.GetComponentsInChildren<ApplyFriendItem>().SingleOrDefault()) != null));
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Message_FriendApplyListPosted, drawn);
        Assert.Equal(name, row.transform.Find("Label_Name").GetComponent<UILabel>().text);
        return row;
    }
}

public class JobsSocialCorpsTests : IClassFixture<HallLogin>, System.IDisposable
{
    readonly HallLogin m_login;

    public JobsSocialCorpsTests(HallLogin login)
    {
        m_login = login;
        TSingleton<ChatSystem>.Destory();
    }

    public void Dispose()
    {
        // The corps ranking's row leaves the jump back to the corps ranking (the honor screen's corps tab).
        TSingleton<UIJumpStateManager>.Destory();
    }

    // A corps of the corps ranking joined, then left from my corps' settings page (the corps list shows the
    // corps); the create page refuses a taken name and too little gold with their errors and makes nothing, then makes a
    // corps with the device's picture as its icon, paid in gold, and my corps page shows it; a search from it shows the
    // corps found. My corps page's chat sends a line to the corps, which shows it.
    [Fact]
    public void CorpsJoinedAndLeftThenOneCreatedShowsAsMineAndASearchShowsTheOneFound()
    {
        MenuPanel menu = SocialClicks.Hall();
        SocialClicks.JoinTidewater(menu);
        MyCorpsInfoPanel mine = SocialClicks.Shown<MyCorpsInfoPanel>();

        SocialClicks.Click(mine, "MsgButton");
        CorpsChatPanel chat = SocialClicks.Shown<CorpsChatPanel>();
        chat.msgInput.value = "gather at mid";
        SocialClicks.Click(chat, "Send");
        Assert.True(HallLogin.RunUntil(() => mine.transform.Find("TeamChatPanel/Room").GetComponentsInChildren<XDataChatMessageItem_UI>()
            .Any(r => r.lbSelfMsg.text == "gather at mid")));
        SocialClicks.Click(mine, "MsgButton");

        SocialClicks.Click(mine, "Anchor/Button_Create");
        SocialClicks.Click(SocialClicks.Shown<CreateCorpsPanel>(), "exitBtn");
        SocialClicks.Click(SocialClicks.Shown<MessageCheckPanel>(), "OkButton");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Shown<CorpsListPanel>() != null));
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Shown<CorpsListPanel>().GetComponentsInChildren<XDataCorpsItem>().Any(r => r.name.text == "Tidewater")));

        SocialClicks.Click(SocialClicks.Shown<CorpsListPanel>(), "Anchor/Button_Create");
        CreateCorpsPanel create = SocialClicks.Shown<CreateCorpsPanel>();
        SocialClicks.Click(create, "Left/TeamFlag");
        SocialClicks.Click(SocialClicks.Shown<MessageCheckPanel>(), "OkButton");
        Assert.True(HallLogin.RunUntil(() => TSingleton<CorpsSystem>.GetInstance().myCorpsIconID > 0));
        int gold = TSingleton<UserData>.GetInstance().charGold;
        Assert.Equal("This name is not allowed or already used.", Create(create, "Tidewater"));
        SocialClicks.Player(m_login)["charGold"] = 500;
        Assert.Equal("Not enough gold.", Create(create, "Falcons"));
        Assert.Null(TSingleton<CorpsSystem>.GetInstance().myCorpsInfo);
        Assert.Equal(500, (int)SocialClicks.Player(m_login)["charGold"]);
        SocialClicks.Player(m_login)["charGold"] = gold;

        SocialClicks.Click(create, "Center/Create/Button_Money");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        SocialClicks.Ok();
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Shown<MyCorpsInfoPanel>() != null));
        Assert.Equal("Falcons", mine.transform.Find("name").GetComponent<UILabel>().text);
        Assert.Equal(gold - 1000, (int)SocialClicks.Player(m_login)["charGold"]);

        SocialClicks.Click(mine, "Anchor/Button_Search");
        SocialClicks.Type("Highland");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Shown<CorpsInfoPanel>() != null));
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Shown<CorpsInfoPanel>().transform.Find("name").GetComponent<UILabel>().text == "Highland"));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The create page's name typed and its gold button: the refusal's text, its box closed.</summary>
    static string Create(CreateCorpsPanel create, string name)
    {
        SocialClicks.Click(create, "nameInput");
        SocialClicks.Type(name);
        SocialClicks.Click(create, "Center/Create/Button_Money");
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Message() != null));
        string text = SocialClicks.Message().Split('|')[0];
        SocialClicks.Ok();
        return text;
    }
}

public class JobsSocialCorpsListTests : IClassFixture<HallLogin>, System.IDisposable
{
    public JobsSocialCorpsListTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
    }

    public void Dispose()
    {
        TSingleton<AfreecaMgr>.Destory();
    }

    // On a channel with a streamer link, the corps list shows my streamer picture, fetched from its address.
    [Fact]
    public void CorpsListShowsMyStreamerPicture()
    {
        string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".png");
        System.IO.File.WriteAllBytes(file, new Texture2D(4, 4).EncodeToPNG());
        TSingleton<AfreecaMgr>.GetInstance().enabled = true;
        TSingleton<AfreecaMgr>.GetInstance().InitMyAfreecaInfo("Skylark", new System.Uri(file).AbsoluteUri);
        SocialClicks.Hall();
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Corps);
        Assert.True(HallLogin.RunUntil(() => SocialClicks.Shown<CorpsListPanel>() != null));
        UITexture icon = SocialClicks.Shown<CorpsListPanel>().GetComponent<XDataCorpsListPanel>().icon;
        Assert.True(HallLogin.RunUntil(() => icon.mainTexture != null));
        SocialClicks.Click(SocialClicks.Shown<CorpsListPanel>(), "TopRight/Button_Return", 20);
        System.IO.File.Delete(file);
        Assert.Empty(Engine.Exceptions);
    }
}

public class JobsSocialSettingsTests : IClassFixture<HallLogin>, System.IDisposable
{
    public JobsSocialSettingsTests(HallLogin login)
    {
        // One made by an earlier class listens on a dropped event hub.
        TSingleton<LanguageManager>.Destory();
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteKey("CurLanguageType");
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.LanguageType, TSingleton<LanguageManager>.GetInstance().GetCurLanguageId());
        TSingleton<UIStringDataManager>.GetInstance().ReInit();
    }

    // The hall's settings button opens the settings; a language picked and agreed to is the language the texts
    // are shown in from then on.
    [Fact]
    public void SettingsButtonOpensTheSettingsWhoseLanguagePickChangesTheTexts()
    {
        MenuPanel menu = SocialClicks.Hall();
        SocialClicks.Click(menu, "Panel/Right/Button_Setting", 20);
        SettingMenuPanel settings = SocialClicks.Shown<SettingMenuPanel>();
        Assert.NotNull(settings);
        SocialClicks.Click(settings, "menuRoot/0006");
        Assert.Equal("OK", UIStringHelper.GetUIStringInfo(5));
        SettingLanguageItem chinese = SocialClicks.Shown<SettingLanguagePanel>().GetComponentsInChildren<SettingLanguageItem>().First(i => i.name == "ChS");
        chinese.gameObject.SendMessage("OnClick");
        Engine.Run(5);
        SocialClicks.Click(SocialClicks.Shown<MessageCheckPanel>(), "OkButton", 30);

        Assert.Equal(1, TSingleton<LanguageManager>.GetInstance().GetCurLanguageId());
        Assert.Equal("确定", UIStringHelper.GetUIStringInfo(5));
        Assert.Empty(Engine.Exceptions);
    }

    // The settings' system page holds the network accelerator's switch (the seed's FunctionFlag allows it); a click
    // turns it on, starting the native engine through its bridge, and saves it; a second turns it off. The server's flag
    // withdrawn hides it.
    [Fact]
    public void AcceleratorSwitchInTheSettingsStartsAndStopsTheEngine()
    {
        SocialClicks.Click(SocialClicks.Hall(), "Panel/Right/Button_Setting", 20);
        SettingMenuPanel settings = SocialClicks.Shown<SettingMenuPanel>();
        NetAcceleratorSetting accelerator = settings.GetComponentInChildren<NetAcceleratorSetting>();
        Assert.True(accelerator.transform.Find("off").gameObject.activeSelf);
        foreach (string state in new[] { "on", "off" })
        {
            accelerator.gameObject.SendMessage("OnClick");
            Assert.True(accelerator.transform.Find(state).gameObject.activeSelf);
            Assert.Equal(state == "on" ? "StartSBEngine" : "StopSBEngine", AndroidJavaObject.Calls.Last().Split('.').Last());
            float saved = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.NetAcceleratorSwitch);
            Assert.Equal(state == "on" ? 1f : 0f, saved);
        }
        // The player's data (GameManager raises NotifyUserData) withdrawing the accelerator (FunctionFlag bit 2) hides
        // the switch and keeps the engine stopped; the hidden switch rereads and saves what it is told of, once.
        UserData user = TSingleton<UserData>.GetInstance();
        int flag = user.FunctionFlag;
        user.FunctionFlag = flag & ~2;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyUserData, null);
        Assert.False(accelerator.gameObject.activeSelf);
        Assert.Equal("StopSBEngine", AndroidJavaObject.Calls.Last().Split('.').Last());
        user.FunctionFlag = flag;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyUserData, null);
        // Switched on, the flag withdrawn and given back: the choice is kept, so the switch comes back on with the engine.
        accelerator.gameObject.SendMessage("OnClick");
        user.FunctionFlag = flag & ~2;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyUserData, null);
        Assert.Equal("StopSBEngine", AndroidJavaObject.Calls.Last().Split('.').Last());
        user.FunctionFlag = flag;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyUserData, null);
        Assert.True(accelerator.transform.Find("on").gameObject.activeSelf);
        Assert.Equal("StartSBEngine", AndroidJavaObject.Calls.Last().Split('.').Last());
        accelerator.gameObject.SendMessage("OnClick");
        SocialClicks.Click(settings, "returnBtn", 20);
    }
}

public class JobsSocialFeedbackTests : IClassFixture<HallLogin>, System.IDisposable
{
    readonly HallLogin m_login;

    public JobsSocialFeedbackTests(HallLogin login)
    {
        m_login = login;
        // One made by an earlier class lost its answers' handlers when the login cleared them.
        TSingleton<selneRo.GameLogic.Others.UserSuggestSystem.UserSuggestSystem>.Destory();
    }

    public void Dispose()
    {
        TSingleton<ServerInfoManager>.GetInstance().IsChina = false;
    }

    // The settings' feedback page (the China branch: this build's GameHallScene sets IsChina false, and the
    // feedback tab opens the channel SDK's help) sends the text, and the answer clears the page.
    [Fact]
    public void FeedbackSentClearsThePage()
    {
        MenuPanel menu = SocialClicks.Hall();
        TSingleton<ServerInfoManager>.GetInstance().IsChina = true;
        SocialClicks.Click(menu, "Panel/Right/Button_Setting", 20);
        SocialClicks.Click(SocialClicks.Shown<SettingMenuPanel>(), "menuRoot/0001");
        UserSuggestPage page = SocialClicks.Shown<UserSuggestPage>();
        UIInput input = page.transform.Find("input").GetComponent<UIInput>();
        input.value = "The shop button lags";
        SocialClicks.Click(page, "commitBtn");

        Assert.True(HallLogin.RunUntil(() => input.value == string.Empty));
        Assert.Contains("The shop button lags", SocialClicks.Player(m_login).ToJson());
    }
}

public class JobsSocialLeagueTests : System.IDisposable
{
    public JobsSocialLeagueTests()
    {
        Engine.Reset();
        TSingleton<LeagueSystem>.Destory();
    }

    public void Dispose()
    {
        HallRequest.Sender = null;
        TSingleton<LeagueSystem>.Destory();
        Engine.Reset();
    }

    // The answer to my corps' match info tells the match rows and the corps page (its check), not the
    // match-info listeners, which ask for it again (one request a frame).
    [Fact]
    public void CorpsMatchInfoIsToldAsTheCheckNotAsAChangedMatch()
    {
        LeagueMatchManager matches = TSingleton<LeagueSystem>.GetInstance().matchMgr;
        int changed = 0, checkedMatch = 0;
        UnityEngine.Events.UnityAction<int> onChanged = id => ++changed;
        matches.AddMatchInfoChangedListener(onChanged);
        System.Action<object> onChecked = id => checkedMatch = (int)id;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.LeagueCheck_Result_Notify, onChecked);

        matches.OnLeagueConfig(JsonMapper.ToObject("{\"matches\":[{\"matchID\":1,\"state\":1}]}"));
        matches.OnCorpsMatchInfo(JsonMapper.ToObject("{\"matchID\":1,\"corpsCheck\":2}"));

        Assert.Equal(1, changed);
        Assert.Equal(1, checkedMatch);
        Assert.Equal(2, matches.GetMatchInfoByMatchID(1).curCorpsCheck);
        matches.RemoveMatchInfoChangedListener(onChanged);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.LeagueCheck_Result_Notify, onChecked);
    }
}
