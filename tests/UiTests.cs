// Tests of the xGame UI core: the prefab table, the UI event hubs, localised texts, message boxes and
// the dynamic scroll list.
using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.RemoteScript.DataMgr;
using UnityEngine;
using Xunit;

/// <summary>
/// Sharing the "UiTests" collection with the UI kit tests keeps xUnit from running these classes in
/// parallel, so they never touch the engine and UI singletons at the same time.
/// </summary>
[Collection("UiTests")]
public class UiTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test. The
    /// LanguageManager singleton is not destroyed here, so the chosen language carries over from
    /// one test to the next.
    /// </summary>
    public UiTests()
    {
        Engine.Reset();
        // a panel's UIManager of a test before listens on the logic events no more
        TSingleton<UILogicManager>.Destory();
    }

    /// <summary>
    /// Sets the language and then drives the config reload to its end before returning, so the
    /// texts are already switched when the caller asserts on them.
    /// </summary>
    static void UseLanguage(int languageId)
    {
        TSingleton<LanguageManager>.GetInstance().setCurLanguageType(languageId);
        IEnumeratorRun(TSingleton<LanguageManager>.GetInstance().SynReLoadConfig());
    }

    /// <summary>
    /// Calls MoveNext until the enumerator finishes. Yielded values are dropped: a nested
    /// enumerator or a wait object that it yields is not run or waited on.
    /// </summary>
    static void IEnumeratorRun(System.Collections.IEnumerator e)
    {
        while (e.MoveNext())
        {
        }
    }

    [Fact]
    public void PrefabTableFindsPathsUnderPrefabAndFieldNamesAndFromTheConfig()
    {
        Assert.Equal(UIDefine.MessageOKPrefab, UIPrefabManager.UIDefine["MessageOKPanel"]);
        Assert.Equal(UIDefine.MenuPrefab, UIPrefabManager.UIDefine["MenuPrefab"]);
        Assert.Equal("UIPrefab/ChargeAward", UIPrefabManager.UIDefine["ChargeAward"]);
        // A name missing from the table throws rather than returning null, so callers must use
        // known panel names.
        Assert.Throws<KeyNotFoundException>(() => UIPrefabManager.UIDefine["NoSuchPanel"]);
    }

    [Fact]
    public void LocalisedTextsFollowTheChosenLanguage()
    {
        UseLanguage((int)LanguageManager.LANGUAGE.ENGLISH);
        Assert.Equal("L_En", TSingleton<LanguageManager>.GetInstance().GetCurLanguageName());
        Assert.Equal("Good", UIStringHelper.GetUIStringInfo(34));
        Assert.Equal("OK", UIStringDataManager.GetInstance().GetData((int)UI_ID.UOK).Content);

        UseLanguage((int)LanguageManager.LANGUAGE.CHINESE);
        Assert.Equal("良好", UIHelper.getString(34));
        UIStringData data = null;
        // The ref overload reports a miss through its bool result, as the lookup of id 99999 below
        // shows.
        Assert.True(TSingleton<UIStringDataManager>.GetInstance().GetData((int)UI_ID.UCANCEL, ref data));
        Assert.Equal("取消", data.Content);
        Assert.False(TSingleton<UIStringDataManager>.GetInstance().GetData(99999, ref data));
        // Switches back to English because the language outlives this test and later tests expect
        // the English texts.
        UseLanguage((int)LanguageManager.LANGUAGE.ENGLISH);
    }

    [Fact]
    public void UnknownLanguageFallsBackToTheFirstOfTheTable()
    {
        TSingleton<LanguageManager>.GetInstance().setCurLanguageType(77);
        // 77 is not in the language table, so the current id falls back to 3.
        Assert.Equal(3, TSingleton<LanguageManager>.GetInstance().GetCurLanguageId());
    }

    [Fact]
    public void LogicEventsReachListenersUntilRemovedAndListenersMayUnsubscribeWhileCalled()
    {
        var calls = new List<object>();
        Action<object> once = null;
        // Removes itself from inside its own call. The test checks that removing a listener during
        // dispatch does not stop the dispatch from reaching the listeners after it.
        once = p => { calls.Add(p); UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessage, once); };
        Action<object> always = p => calls.Add("always:" + p);
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessage, once);
        // The int overload feeds the same listener list as the enum overload, since both listeners
        // receive "a".
        UILogicManager.Instance.AddEventListener((int)UILogicEventDefine.EUILogicEvent.NotifyMessage, always);

        TSingleton<UILogicManager>.GetInstance().ShowUIMessage("a");
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyMessage, "b");
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessage, always);
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyMessage, "c");

        // Trace: "a" reaches both listeners, and once removes itself; "b" reaches only always,
        // which is then removed; "c" reaches nobody. once comes first because listeners are called
        // in the order they were added.
        Assert.Equal(new object[] { "a", "always:a", "always:b" }, calls);
    }

    [Fact]
    public void SocialEventsCastToLogicEventsStayApartFromThem()
    {
        var got = new List<string>();
        UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateFriendList, p => got.Add("social"));
        // The social event's value is not a member of the logic enum, so casting it cannot collide
        // with a logic event, yet it is still routed by its raw value.
        Assert.True(Enum.IsDefined(typeof(UILogicEventDefine.EUILogicEvent), (int)UILogicEventDefine.SocialEvent.eUpdateFriendList) == false);
        UILogicManager.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateFriendList, null);
        Assert.Equal(new[] { "social" }, got);
    }

    [Fact]
    public void AsyncUIEventsWaitForTheNextUpdate()
    {
        var got = new List<object>();
        Action<object> listener = p => got.Add(p);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.Http_GetPublishGateSuc, listener);
        try
        {
            // Raises from another thread, and Join makes sure the raise has finished. The event is
            // only queued until Update runs on the test thread.
            var thread = new System.Threading.Thread(() => UIEventManager.Instance.RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_GetPublishGateSuc, 7));
            thread.Start();
            thread.Join();
            Assert.Empty(got);
            UIEventManager.Instance.Update(Time.time);
            Assert.Equal(new object[] { 7 }, got);
        }
        finally
        {
            // UIEventManager survives between tests, so a listener left here would receive later
            // tests' events.
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.Http_GetPublishGateSuc, listener);
        }
    }

    [Fact]
    public void MessageBoxShowsTheTextAndCallsBackOnOk()
    {
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        MessageOKLittlePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKLittlePanel>(UIDefine.MessageOKLittlePrefab);
        GameObject root = panel.gameObject;
        UILabel label = root.transform.Find("Animation/Content/Label").GetComponent<UILabel>();
        GameObject button = root.transform.Find("Animation/Content/Button").gameObject;
        Assert.False(panel.IsShow);

        int calls = 0;
        panel.ShowMessage("Connection lost", () => calls++);
        Assert.True(panel.IsShow);
        Assert.True(root.activeSelf);
        Assert.Equal("Connection lost", label.text);

        // SendMessage("OnClick") stands in for a user's tap on the button.
        button.SendMessage("OnClick");
        Assert.Equal(1, calls);
        Assert.False(panel.IsShow);
        Assert.False(root.activeSelf);

        // A callback that shows a follow-up message through the same box leaves it shown.
        panel.ShowMessage("Connection lost", () => panel.ShowMessage("Returning to the hall"));
        // The box ends up shown, so the hide done by the click does not undo a show made from
        // inside the OK callback.
        button.SendMessage("OnClick");
        Assert.True(panel.IsShow);
        Assert.True(root.activeSelf);
        Assert.Equal("Returning to the hall", label.text);
    }

    /// <summary>Each list's rows, as "row name: server name", in the order they sit under its grid.</summary>
    static List<string> Rows(GameObject lists, string list)
    {
        var rows = new List<string>();
        foreach (Transform row in lists.transform.Find(list + "/ScrollView/Grid"))
        {
            rows.Add(row.name + ": " + row.Find("Name").GetComponent<UILabel>().text);
        }
        return rows;
    }

    [Fact]
    public void ServerListsFillTheirRowsFromTheirTypesServersInOrder()
    {
        TestScene.CodeUpdateManager();
        // Clears servers that earlier tests may have loaded, so only the seven added here are
        // listed.
        TSingleton<RemoteDataMgr>.Destory();
        // Recommended servers come first in the answer: the top list shows the new ones all the same.
        var servers = new List<string>();
        for (int i = 1; i <= 7; i++)
        {
            // Servers 1 to 5 get type 0 and servers 6 and 7 get type 1, because type is 1 only
            // when i > 5.
            servers.Add("{\"serverID\":" + i + ",\"serverName\":\"S" + i + "\",\"state\":2,\"icon\":0,\"type\":" + (i > 5 ? 1 : 0)
                + ",\"ip\":\"127.0.0.1\",\"port\":9001}");
        }
        TSingleton<RemoteDataMgr>.GetInstance().OnServerList(LitJson.JsonMapper.ToObject("{\"servers\":[" + string.Join(",", servers) + "]}"));

        GameObject lists = TestScene.View(UIPrefabManager.UIDefine["TwoServerList"]);
        // Runs five frames so the view has time to build its rows before they are read.
        Engine.Run(5);

        // The type-1 servers fill Top and the type-0 servers fill Bottom, each in answer order,
        // with rows named by a four-digit index counted from 0000.
        Assert.Equal(new[] { "0000: S6", "0001: S7" }, Rows(lists, "Top"));
        Assert.Equal(new[] { "0000: S1", "0001: S2", "0002: S3", "0003: S4", "0004: S5" }, Rows(lists, "Bottom"));
        // Destroyed again so these test servers do not leak into later tests.
        TSingleton<RemoteDataMgr>.Destory();
    }
}
