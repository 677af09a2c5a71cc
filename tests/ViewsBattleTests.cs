// The battle's views as their prefabs hold them (issue 15): the engine components their code reads on a battle job's
// path. The offline 1v1 loads its HUD (the tower's bar among it) with no exception, and the HUD's shop button opens
// the battle shop (job C6), whose Show plays the panel's animation; its close button closes it.
using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class ViewsBattleTests : IDisposable
{
    public ViewsBattleTests()
    {
        TestScene.EndBattle();
        Engine.Reset();
        Engine.DeltaTime = 0.1f;
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        TSingleton<UserData>.GetInstance().charId = 1001;
    }

    public void Dispose()
    {
        BattleViewManager.BattleShopOpen = false;
        BvEventProcess.Instance.Dispose();
        if (GameStrategyPVE.GetInstance() != null)
            UnityEngine.Object.DestroyImmediate(GameStrategyPVE.GetInstance().gameObject);
        TestScene.EndBattle();
        TSingleton<GameStateManager>.Destory();
        TSingleton<UserData>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.Destory();
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        Engine.Reset();
    }

    /// <summary>The state machine's step each frame, as the hall scene takes it (OffLineHallScene.FixedUpdate).</summary>
    class HallFrame : MonoBehaviour
    {
        void FixedUpdate()
        {
            TSingleton<GameStateManager>.GetInstance().Update();
        }
    }

    [Fact]
    public void OneVsOneLoadsItsHudAndTheShopButtonOpensTheShop()
    {
        new GameObject("Hall").AddComponent<HallFrame>();
        List<string> exceptions = new List<string>();
        Application.LogCallback log = (message, stack, type) =>
        {
            if (type == LogType.Exception) exceptions.Add(message + "\n" + stack);
        };
        Application.logMessageReceived += log;
        try
        {
            GameObject room = TestScene.View("UIPrefab/OffLinePVERoomPanel");
            room.GetComponent<OffLinePVERoomPanel>().Show();
            Engine.Run(2);
            room.transform.Find("Animation/Center/Button_1V1").gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value, 100));

            GameObject.Find("BattleView").transform.Find("BattleShopButton_5V5").gameObject.SendMessage("OnClick");
            BattleShopPanel shop = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleShopPanel>();
            Assert.NotNull(shop);
            Assert.True(shop.gameObject.activeInHierarchy);
            Assert.True(BattleViewManager.BattleShopOpen);

            // Its close button hides it again.
            shop.transform.Find("Right/CloseButton").gameObject.SendMessage("OnClick");
            Assert.False(shop.gameObject.activeInHierarchy);
            Assert.False(BattleViewManager.BattleShopOpen);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
    }
}
