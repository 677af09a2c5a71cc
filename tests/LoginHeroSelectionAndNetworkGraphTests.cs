// Tests of the smaller data classes: the rules the login,
// hero-selection and network-graph jobs rest on, through the code that uses them.
using System;
using cybeZo;
using LitJson;
using selneRo.GameLogic.GM;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UIStateManager;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.RemoteScript.DataMgr;
using UnityEngine;
using Xunit;

public class LoginHeroSelectionAndNetworkGraphTests : IDisposable
{
    public LoginHeroSelectionAndNetworkGraphTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TSingleton<GMManager>.Destory();
        TSingleton<NearFriendData>.Destory();
        TSingleton<RemoteDataMgr>.Destory();
        TSingleton<UILogicManager>.Destory();
        TSingleton<UserDataSaveMgr>.Destory();
        TSingleton<ServerPackInfo>.Destory();
        TSingleton<UserData>.Destory();
        HallRequest.Sender = null;
    }

    // The publisher's login answer reaches what the login panel listens to, with the result code
    // the panel casts to int (0: logged in, the panel hides).
    [Fact]
    public void PublicLoginAnswerReachesTheLoginPanelWithItsResult()
    {
        object got = null;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(
            (UILogicEventDefine.EUILogicEvent)eUIEvent.EUIEvent_PUBLICLOGIN_RS, p => got = p);

        RemoteDataMgr.Instance.OnLogin(JsonMapper.ToObject("{\"result\":0,\"accountId\":5,\"sign\":\"s\"}"));

        Assert.Equal(0, (int)got);
        Assert.Equal(5, TSingleton<UserData>.GetInstance().accountId);
    }

    // The skin and weapon last taken into battle with a hero are preselected for that character
    // only, and a hero never saved has none.
    [Fact]
    public void HeroSelectionIsKeptPerCharacterAndHero()
    {
        UserData user = TSingleton<UserData>.GetInstance();
        UserDataSaveMgr save = TSingleton<UserDataSaveMgr>.GetInstance();
        user.charId = 11;
        save.SaveHeroSelectSkin(3, 301);
        save.SaveHeroSelectWeapon(3, 45);

        Assert.Equal(301, save.GetHeroSelectSkin(3));
        Assert.Equal(45, save.GetHeroSelectWeapon(3));
        Assert.Equal(0, save.GetHeroSelectSkin(4));

        user.charId = 12;
        Assert.Equal(0, save.GetHeroSelectSkin(3));
    }

    // The network graph reads the bytes received in each tenth of a second.
    [Fact]
    public void ReceivedBytesAreCountedPerTenthOfASecond()
    {
        // Its own instance: the socket tests feed the shared one from their receive threads.
        ServerPackInfo info = new ServerPackInfo();
        long before = (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks / 10000 / 100;
        info.AddPackMsg(100);
        info.AddPackMsg(28);
        long after = (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks / 10000 / 100;

        long sum = 0;
        for (long t = before; t <= after; t++)
        {
            sum += info.getPackMsgSize(t);
        }
        Assert.Equal(128, sum);
        Assert.Equal(0, info.getPackMsgSize(before - 50));
    }

    // A command typed in the GM panel goes to the game server and its answer is shown beside it;
    // "hide" is the panel's own; the log page sees what the game logs.
    [Fact]
    public void GMCommandsGoToTheServerAndShowTheirResult()
    {
        int sentId = 0;
        string sentCmd = null;
        HallRequest.Sender = (id, body) => { sentId = id; sentCmd = (string)body["cmd"]; };
        GMManager gm = GMManager.GetInstance();
        GMDefine.UIOperation? operation = null;
        gm.CMDMgr.onUIOperation += op => operation = op;

        gm.CMDMgr.SendCommand(" $addgold 10 ");
        Assert.Equal(GMManager.MSG_GM_COMMAND, sentId);
        Assert.Equal("$addgold 10", sentCmd);
        HallRequest.Dispatch(GMManager.MSG_GM_RESULT, JsonMapper.ToObject("{\"cmd\":\"$addgold 10\",\"result\":0,\"msg\":\"gold 110\"}"));
        Assert.Equal("gold 110", gm.CMDMgr.cmdList[0].result);

        gm.CMDMgr.SendCommand("hide");
        Assert.Equal(GMDefine.UIOperation.HIDE, operation);
        Assert.Equal("$addgold 10", sentCmd);

        Debug.LogWarning("low memory");
        Assert.Contains(gm.logMgr.logList, l => l.log == "low memory" && l.type == LogType.Warning);
    }

    // The many-times polish: a result can be picked only while the results are shown, and a new
    // polish starts only from the start or after the last one finished.
    [Fact]
    public void ManyPolishStepsFollowTheirOrder()
    {
        ManyPolishStateController ctrl = new ManyPolishStateController();
        Assert.True(ctrl.IsVaildNextState(ManyPolishStateController.StateType.ManyPolishState));
        Assert.False(ctrl.IsVaildNextState(ManyPolishStateController.StateType.ConfirmPolish));

        ctrl.SetCurrentState(ManyPolishStateController.StateType.ManyPolishResult);
        Assert.True(ctrl.IsVaildNextState(ManyPolishStateController.StateType.ConfirmPolish));
        Assert.True(ctrl.IsVaildNextState(ManyPolishStateController.StateType.GotoManyPolish));
        Assert.False(ctrl.IsVaildNextState(ManyPolishStateController.StateType.ManyPolishState));

        ctrl.SetCurrentState(ManyPolishStateController.StateType.State_Result);
        Assert.True(ctrl.IsVaildNextState(ManyPolishStateController.StateType.ManyPolishState));
    }

    // A search asked by the near-friends panel goes to the server; the players found are told as
    // a count and read back by index or id, and an unknown player reads as Id -1.
    [Fact]
    public void NearFriendSearchKeepsThePlayersFound()
    {
        int sentId = 0;
        HallRequest.Sender = (id, body) => sentId = id;
        NearFriendData data = TSingleton<NearFriendData>.GetInstance();
        object found = null;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NearFriends_NotifyResearch, p => found = p);

        NearFriendData.GprsLocation here = new NearFriendData.GprsLocation();
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NearFriends_RequestResearch, here);
        Assert.Equal(NearFriendData.MSG_RESEARCH, sentId);

        HallRequest.Dispatch(NearFriendData.MSG_RESEARCH, JsonMapper.ToObject("{\"list\":[{\"charID\":7,\"name\":\"Ann\",\"level\":12}]}"));
        Assert.Equal(1, (int)found);
        Assert.Equal("Ann", data.GetNearFriendInfoFromIdx(0).name);
        Assert.Equal(12, data.GetNearFriendInfoFromCharId(7).Level);
        Assert.Equal(-1, data.GetNearFriendInfoFromCharId(8).Id);
        Assert.Equal(-1, data.GetNearFriendInfoFromIdx(1).Id);
    }
}
