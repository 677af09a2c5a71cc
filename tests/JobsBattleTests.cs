// Tests of the battle jobs of xGame: each driven the way the program
// drives it - the combat server's notices go through CombatStrategy.Handle, level events through
// LevelEventManager, and the HUD components sit on objects as the prefabs place them.
using System;
using cybeZo;
using evvaRa.Charactor;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class JobsBattleTests : IDisposable
{
    public JobsBattleTests()
    {
        // From no level (a watch test elsewhere leaves the level in observer mode, whose camera does not lock).
        TestScene.EndBattle();
        Engine.Reset();
    }

    public void Dispose()
    {
        TestScene.EndBattle();
        TSingleton<BattlePlayerBagManager>.Destory();
        TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.Destory();
        // UIManager (made once, on first use by the camera) listens on these: later tests get fresh ones.
        TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Destory();
        TSingleton<selneRo.RemoteScript.DataMgr.RemoteDataMgr>.Destory();
    }

    // A hero's blood bar, once bound, shows the hero's life and level as the combat server
    // reports them, and follows each later report.
    [Fact]
    public void HeroBloodBarFollowsTheHerosLife()
    {
        DynamicCharactor hero = MinimapGoldAndScoreBoardTests.Unit(41, 2);
        MinimapGoldAndScoreBoardTests.ActorData(41, CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, 1000);
        MinimapGoldAndScoreBoardTests.ActorData(41, CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 800);
        MinimapGoldAndScoreBoardTests.ActorData(41, CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, 3);

        TestScene.CodeUpdateManager();
        GameObject go = TestScene.View("UIPrefab/HeroBloodBar");
        XDataHeroBloodBar data = go.GetComponent<XDataHeroBloodBar>();
        HeroBloodBar bar = go.GetComponent<HeroBloodBar>();

        bar.BeginBindingHero(hero);
        Assert.Equal(0.8f, data.bloodBar.fillAmount, 3);
        Assert.Equal("3", data.heroLevel.text);

        MinimapGoldAndScoreBoardTests.ActorData(41, CharactorDataDefine.EACTORDATA.HERO_CURR_HP, 250);
        Assert.Equal(0.25f, data.bloodBar.fillAmount, 3);
        Assert.Equal("HP:250/1000", data.bloodText.text);
    }

    // The camera button switches the camera mode only once the combat server has started
    // the battle; the server's battle end puts the mode back and re-locks the camera on the hero.
    [Fact]
    public void CameraButtonTogglesModeInBattleAndBattleEndRelocks()
    {
        // The 1v1 map's scene: its camera root and its free camera.
        TestScene.CodeUpdateManager();
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        Application.LoadLevel("Map1");
        FreeMoveCameraController camera = UnityEngine.Object.FindObjectOfType<FreeMoveCameraController>();
        GameObject panel = TestScene.View("UIPrefab/CameraControllerPanel");
        GameObject on = panel.transform.Find("Button_On").gameObject;
        GameObject off = panel.transform.Find("Button_Off").gameObject;
        Engine.Frame();
        DefaultSettingDefine.SkillOpType = 0;

        panel.SendMessage("OnClick");
        Assert.Equal(0, DefaultSettingDefine.SkillOpType);

        // The start heard once the battle's interface has loaded (a start heard before waits for it).
        Assert.True(Engine.RunUntil(() => TSingleton<CombatDataRemoteManager>.GetInstance().CombatUILoadComplete, 100));
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleStart, JsonMapper.ToObject("{}"));
        panel.SendMessage("OnClick");
        Assert.Equal(1, DefaultSettingDefine.SkillOpType);
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleEnd, JsonMapper.ToObject("{\"win\":1}"));
        Assert.Equal(0, DefaultSettingDefine.SkillOpType);
        Assert.Equal(FreeMoveCameraController.CameraState.LockToTarget, camera.cameraState);
        UnityEngine.Object.DestroyImmediate(GameObject.Find("Map1")); // the free camera's button listeners go with it
    }

    // The observer's equipment row of a player slot shows what the combat server puts into
    // the bag of that player's hero: the item's icon, and its count once more than one.
    [Fact]
    public void ObserverEquipmentRowShowsTheHerosBagAsTheServerFillsIt()
    {
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleInit, JsonMapper.ToObject(
            "{\"team\":1,\"map\":1,\"mode\":0,\"teams\":[{\"team\":1,\"chars\":[{\"char\":11,\"name\":\"a\"}]},{\"team\":2,\"chars\":[{\"char\":12,\"name\":\"b\"}]}]}"));
        MinimapGoldAndScoreBoardTests.Unit(51, 1);
        MinimapGoldAndScoreBoardTests.Unit(52, 2);
        TSingleton<LevelInfoManager>.GetInstance().BindPlayerHero(11, 51);
        TSingleton<LevelInfoManager>.GetInstance().BindPlayerHero(12, 52);

        TestScene.CodeUpdateManager();
        Transform go = TestScene.View("UIPrefab/BattleHero").transform.Find("eqiupItem");
        XDataObEquipmentDisplay data = go.GetComponent<XDataObEquipmentDisplay>();
        go.GetComponent<ObEquipmentDisplay>().UpdateInfo();

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BagSlot,
            JsonMapper.ToObject("{\"actor\":51,\"bag\":0,\"slot\":2,\"prop\":30001,\"count\":3}"));
        Assert.True(data.iconSprites[2].enabled);
        Assert.Equal("prop_exp", data.iconSprites[2].spriteName);
        Assert.Equal("3", data.numLabels[2].text);

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BagSlot,
            JsonMapper.ToObject("{\"actor\":52,\"bag\":0,\"slot\":3,\"prop\":30001,\"count\":1}"));
        Assert.NotEqual("prop_exp", data.iconSprites[3].spriteName);
    }

    // The battle's loading screen stays until the combat server starts the battle (every
    // player loaded); a second later it announces BattleLoadingEnd and takes its UI root away.
    [Fact]
    public void LoadingScreenEndsWhenTheServerStartsTheBattle()
    {
        new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleInit, JsonMapper.ToObject(
            "{\"team\":1,\"map\":1,\"mode\":0,\"teams\":[{\"team\":1,\"chars\":[{\"char\":11,\"name\":\"a\"}]},{\"team\":2,\"chars\":[{\"char\":12,\"name\":\"b\"}]}]}"));
        TestScene.CodeUpdateManager();
        var root = (GameObject)cybeZo.Helper.xGameObjectUtility.CreatResourceInstance(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleLoading"]);
        bool ended = false;
        Action<object> onEnd = param => ended = true;
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleLoadingEnd, onEnd);
        try
        {
            Assert.False(Engine.RunUntil(() => ended, 60));
            Assert.True(root != null);

            TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleStart, JsonMapper.ToObject("{}"));
            Assert.True(Engine.RunUntil(() => ended, 200));
            Engine.Frame();
            Assert.True(root == null);
        }
        finally
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleLoadingEnd, onEnd);
        }
    }
}
