// Tests of the xGame UI core (issue 6): the prefab table, the UI event hubs, localised texts, message boxes and
// the dynamic scroll list.
using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

[Collection("UiTests")]
public class UiTests
{
    public UiTests()
    {
        Engine.Reset();
        // a panel's UIManager of a test before listens on the logic events no more
        TSingleton<UILogicManager>.Destory();
    }

    static void UseLanguage(int languageId)
    {
        TSingleton<LanguageManager>.GetInstance().setCurLanguageType(languageId);
        IEnumeratorRun(TSingleton<LanguageManager>.GetInstance().SynReLoadConfig());
    }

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
        Assert.True(TSingleton<UIStringDataManager>.GetInstance().GetData((int)UI_ID.UCANCEL, ref data));
        Assert.Equal("取消", data.Content);
        Assert.False(TSingleton<UIStringDataManager>.GetInstance().GetData(99999, ref data));
        UseLanguage((int)LanguageManager.LANGUAGE.ENGLISH);
    }

    [Fact]
    public void UnknownLanguageFallsBackToTheFirstOfTheTable()
    {
        TSingleton<LanguageManager>.GetInstance().setCurLanguageType(77);
        Assert.Equal(3, TSingleton<LanguageManager>.GetInstance().GetCurLanguageId());
    }

    [Fact]
    public void LogicEventsReachListenersUntilRemovedAndListenersMayUnsubscribeWhileCalled()
    {
        var calls = new List<object>();
        Action<object> once = null;
        once = p => { calls.Add(p); UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessage, once); };
        Action<object> always = p => calls.Add("always:" + p);
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessage, once);
        UILogicManager.Instance.AddEventListener((int)UILogicEventDefine.EUILogicEvent.NotifyMessage, always);

        TSingleton<UILogicManager>.GetInstance().ShowUIMessage("a");
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyMessage, "b");
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyMessage, always);
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyMessage, "c");

        Assert.Equal(new object[] { "a", "always:a", "always:b" }, calls);
    }

    [Fact]
    public void SocialEventsCastToLogicEventsStayApartFromThem()
    {
        var got = new List<string>();
        UILogicManager.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)UILogicEventDefine.SocialEvent.eUpdateFriendList, p => got.Add("social"));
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
            var thread = new System.Threading.Thread(() => UIEventManager.Instance.RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_GetPublishGateSuc, 7));
            thread.Start();
            thread.Join();
            Assert.Empty(got);
            UIEventManager.Instance.Update(Time.time);
            Assert.Equal(new object[] { 7 }, got);
        }
        finally
        {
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

        button.SendMessage("OnClick");
        Assert.Equal(1, calls);
        Assert.False(panel.IsShow);
        Assert.False(root.activeSelf);
    }

    [Fact]
    public void DynamicScrollListFillsRowsFromItsDataInOrder()
    {
        var svObj = new GameObject("ScrollView");
        svObj.AddComponent<UIPanel>();
        UIScrollView sv = svObj.AddComponent<UIScrollView>();
        sv.movement = UIScrollView.Movement.Vertical;
        var itemRoot = new GameObject("Grid");
        itemRoot.transform.parent = svObj.transform;

        var prefab = new GameObject("Row");
        prefab.AddComponent<UIWidget>();
        DynamicScrollItem row = prefab.AddComponent<DynamicScrollItem>();
        row.width = 100;
        row.height = 40;

        var view = new DynamicScrollView<string>();
        view.Init(prefab, sv);
        var shown = new List<string>();
        view.InitData(new List<string> { "a", "b", "c", "d", "e", "f", "g" }, (item, data) => shown.Add(item.dataIndex + data));

        Assert.Equal(new[] { "0a", "1b", "2c" }, shown);
        Assert.Equal(3, view.itemList.Count);
        Assert.Equal(new[] { 0, 1, 2 }, view.itemList.ConvertAll(i => i.dataIndex));
        Assert.True(view.itemList[1].transform.localPosition.y < view.itemList[0].transform.localPosition.y);
    }
}
