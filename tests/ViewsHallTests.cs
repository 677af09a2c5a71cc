// Hall screens whose code reads its view's Animation clips (a view holds a blank clip of each name the code uses): B20
// the menu's Play opens the mode screen, its ranked page opens and closes, and its return goes back to the hall once
// its exit clip has played.
using System;
using System.Collections.Generic;
using cybeZo;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class ViewsHallTests : IDisposable
{
    public ViewsHallTests()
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
        Engine.Reset();
    }

    [Fact]
    public void ModeScreenOpensFromPlayAndItsReturnGoesBackToTheHallAfterItsClip()
    {
        MenuPanel menu = UIManager.Instance.GetPanel<MenuPanel>(UIPrefabManager.UIDefine["MenuPrefab"], true);
        List<GameObject> buttons = menu.GetComponent<XDataMenuPanel>().objLeftButtons;
        Engine.Run(30);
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
}
