// Hall jobs from the game's own entry points. The menu's buttons move between hall screens (0.3 s
// debounce, talent needs the corps honor). The offline AI room's 1v1 sets up a two-team PVE battle and goes to the
// offline hall (the offline menu is opened by the test: no line of the game opens the offline hall). A GM command
// typed in the console goes to the game server and its answer is kept for its row. (The ready panel and the LAN rooms
// are reached by clicks in JobsMatchTests.)
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.GM;
using selneRo.GameLogic.Others;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class JobsHallTests : IDisposable
{
    public JobsHallTests()
    {
        Engine.Reset();
        TestScene.Hall();
        // No corps rules yet (a login of another class leaves the ones the server sent): the honor floor is the default.
        TSingleton<selneRo.GameLogic.Others.CorpsSystem.CorpsSystem>.Destory();
        // The menu's click debounce is static: a click time another class left (its clock ran further) refuses clicks.
        TestScene.ClearMenuClick();
    }

    public void Dispose()
    {
        TSingleton<GameStateManager>.Destory();
        TSingleton<GMManager>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.Destory();
        TSingleton<selneRo.GameLogic.Others.CorpsSystem.CorpsSystem>.Destory();
        TSingleton<selneRo.GameLogic.Others.LeagueSystem.LeagueSystem>.Destory();
        HallRequest.Sender = null;
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
        Engine.Reset();
    }

    [Fact]
    public void MenuButtonsMoveBetweenHallScreens()
    {
        // The hall view opens the menu.
        MenuPanel menu = UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true);
        List<GameObject> buttons = menu.GetComponent<XDataMenuPanel>().objLeftButtons;
        Engine.Run(30);
        // The debounce is static: a click time another class's clock left would refuse the first click.
        TestScene.ClearMenuClick();
        GameStateManager states = TSingleton<GameStateManager>.GetInstance();
        TSingleton<UserData>.GetInstance().charHonorValue = 299;

        buttons[2].SendMessage("OnClick");
        Assert.NotEqual(GameState.UI_TALENT, states.CurrentState);
        Assert.True(UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPrefab"], false).gameObject.activeInHierarchy);

        TSingleton<UserData>.GetInstance().charHonorValue = 300;
        buttons[2].SendMessage("OnClick");
        Assert.NotEqual(GameState.UI_TALENT, states.CurrentState);
        Engine.Run(10);
        buttons[2].SendMessage("OnClick");
        Assert.Equal(GameState.UI_TALENT, states.CurrentState);
    }

    [Fact]
    public void GmCommandGoesToTheServerAndItsAnswerIsListed()
    {
        TSingleton<GMManager>.Destory();
        List<string> sent = new List<string>();
        HallRequest.Sender = (id, body) => sent.Add(id + ":" + body.ToJson());
        // The console page as the GM panel holds it: its XData names the input, send button and list. The log tab leaves
        // it for the log page; the command tab brings it back.
        GameObject gm = TestScene.View("UIPrefab/GM/GMMainPanel");
        XDataGM_CMDPanel xData = gm.transform.Find("cmdPanel").GetComponent<XDataGM_CMDPanel>();
        gm.transform.Find("menus/2").gameObject.SendMessage("OnClick");
        Assert.False(xData.gameObject.activeSelf);
        gm.transform.Find("menus/1").gameObject.SendMessage("OnClick");
        Assert.True(xData.gameObject.activeSelf);

        xData.input.value = " additem 1 5 ";
        xData.sendBtn.SendMessage("OnClick");
        Assert.Equal(new List<string> { "9001:{\"cmd\":\"additem 1 5\"}" }, sent);
        Assert.Equal(string.Empty, xData.input.value);
        Assert.Equal(1, xData.table.transform.childCount);

        HallRequest.Dispatch(GMManager.MSG_GM_RESULT, JsonMapper.ToObject("{\"cmd\":\"additem 1 5\",\"result\":2,\"msg\":\"no item\"}"));
        Assert.Equal("(2) no item", TSingleton<GMManager>.GetInstance().CMDMgr.cmdList[0].result);
    }

    [Fact]
    public void OfflineRoomsOneVersusOneSetsUpAnAiBattle()
    {
        // The offline menu's bot-match button opens the room.
        OffLineMenuPanel menu = UIManager.Instance.GetPanel<OffLineMenuPanel>(UIPrefabManager.UIDefine["OffLineMenuPanel"], true);
        Engine.Run(1);
        menu.transform.Find("Buttons/Robot").gameObject.SendMessage("OnClick");
        OffLinePVERoomPanel room = UIManager.Instance.GetPanel<OffLinePVERoomPanel>(UIPrefabManager.UIDefine["OffLinePVERoomPanel"], false);
        Assert.True(room.gameObject.activeInHierarchy);
        TSingleton<UserData>.GetInstance().charId = 77;

        room.transform.Find("Animation/Center/Button_1V1").gameObject.SendMessage("OnClick");
        var combat = TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance();
        Assert.Equal(selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.CMM_PVE, combat.MapMode);
        Assert.Equal(selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.CPN_1V1, combat.PlayerNumberMode);
        Assert.Equal(GameState.OfflinePVEMenu, TSingleton<GameStateManager>.GetInstance().CurrentState);
    }

    [Fact]
    public void OfflineRoomTakesAnAwardListUpdateForNoLinkDrop()
    {
        // The room hears the game link's drop (to hide its launch's loading); an award list update, raised without
        // data, is not one.
        UIManager.Instance.GetPanel<OffLinePVERoomPanel>(UIPrefabManager.UIDefine["OffLinePVERoomPanel"], true).Show();
        Assert.Null(Record.Exception(() => TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance()
            .RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.Logic_Update_HoroscopeAwardList)));
    }
}
