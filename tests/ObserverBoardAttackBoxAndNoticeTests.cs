// Tests of the battle views, driven the way the program drives
// them: the combat server's notices go through CombatStrategy.Handle and the views sit on
// objects beside their XData placeholders, as the prefabs place them.
using System;
using cybeZo;
using evvaRa.Charactor;
using LitJson;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class ObserverBoardAttackBoxAndNoticeTests : IDisposable
{
    public ObserverBoardAttackBoxAndNoticeTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TestScene.EndBattle();
        DefaultSettingDefine.SkillOpType = 0;
        FreeMoveCameraController.Instance = null;
    }

    // The observer's score board names each side by its first player's corps, as the combat
    // server's battle start lists them, and counts the dragons each side kills.
    [Fact]
    public void ObserverBoardNamesTheSidesByCorpsAndCountsDragons()
    {
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.BattleInit, JsonMapper.ToObject(
            "{\"team\":1,\"map\":1,\"mode\":0,\"teams\":[{\"team\":1,\"chars\":[{\"char\":11,\"name\":\"a\",\"corpsName\":\"North\"}]},"
            + "{\"team\":2,\"chars\":[{\"char\":12,\"name\":\"b\",\"corpsName\":\"South\"}]}]}"));

        TestScene.CodeUpdateManager();
        XDataPcObViewTeamScoreBoard data = TestScene.View("UIPrefab/BattleView/Observer/PcObViewTeamScoreBoard").GetComponent<XDataPcObViewTeamScoreBoard>();
        Engine.Frame();

        Assert.Equal("North", data.LabOurTeamName.text);
        Assert.Equal("South", data.LabEnemyTeamName.text);

        DynamicCharactor.DynamicCharactorData dragonData = new DynamicCharactor.DynamicCharactorData(47013);
        dragonData.RoleType = CharactorDataDefine.EACTORROLETYPE.EROLE_BOSS;
        DynamicCharactorMgr.GetInstance().AddCharactor(new DynamicCharactor(dragonData, new GameObject("dragon"), 40, 3, 0));
        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorDead,
            JsonMapper.ToObject("{\"actor\":40,\"attacker\":22,\"team\":2}"));

        Assert.Equal("0", data.LabOurSmallDragonCount.text);
        Assert.Equal("1", data.LabEnemySmallDragonCount.text);
    }

    // The hero's attack box shows its physical and spell attack and both defences as the
    // combat server's attribute notices give them; other attributes leave it alone.
    [Fact]
    public void AttackBoxShowsTheAttributesTheServerSends()
    {
        DynamicCharactor hero = new DynamicCharactor(new DynamicCharactor.DynamicCharactorData(101), new GameObject("hero"), 21, 1, 0);
        DynamicCharactorMgr.GetInstance().AddCharactor(hero);
        CharactorDataDefine.EACTORDATA[] keys = { CharactorDataDefine.EACTORDATA.HERO_CURR_AD, CharactorDataDefine.EACTORDATA.HERO_CURR_AP,
            CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR, CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK, CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_PRO };
        for (int i = 0; i < keys.Length; ++i)
        {
            TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorAttribute,
                JsonMapper.ToObject("{\"actor\":21,\"key\":" + (int)keys[i] + ",\"value\":" + (100 + i) + "}"));
        }

        TestScene.CodeUpdateManager();
        GameObject go = TestScene.View("UIPrefab/BattleView0613/BattleAttackInfo");
        XDataBattleAttackInfo data = go.GetComponent<XDataBattleAttackInfo>();
        go.GetComponent<BattleAttackInfo>().InitInfo(hero);

        Assert.Equal("100", data.attack_NumLabel.text);
        Assert.Equal("101", data.spell_NumLabel.text);
        Assert.Equal("102", data.def_NumLabel.text);
        Assert.Equal("103", data.magicDef_NumLabel.text);
    }

    // The battle's notice panel, as BattleViewManager loads it, shows each notice the battle raises: its
    // text, and the attacker's head only when there is an attacker.
    [Fact]
    public void NoticePanelShowsTheNoticesTheBattleRaises()
    {
        DynamicCharactorMgr.GetInstance().AddCharactor(new DynamicCharactor(new DynamicCharactor.DynamicCharactorData(101), new GameObject("hero"), 21, 1, 0));
        TestScene.CodeUpdateManager();
        GameObject panel = TestScene.View("UIPrefab/BattleView0613/BattleNoticePanel");
        Assert.NotNull(panel.GetComponent<BattleNoticePanel>());
        XDataBattleNoticeNormal notice = panel.transform.Find("Notice").GetComponent<XDataBattleNoticeNormal>();
        Assert.False(notice.root.activeSelf);

        TSingleton<BattleNoticeMgr>.GetInstance().AddNotice(new BattleNoticeContent { attackID = 21, attackTeamID = 1, content = "the tower falls" });
        Engine.Frame();
        Assert.True(notice.root.activeSelf);
        Assert.Equal("the tower falls", notice.content.text);
        Assert.True(notice.attackObj.activeSelf);

        TSingleton<BattleNoticeMgr>.GetInstance().AddNotice(new BattleNoticeContent { content = "the dragon wakes" });
        Engine.Run(2);
        Assert.Equal("the tower falls", notice.content.text);
        Assert.True(Engine.RunUntil(() => notice.content.text == "the dragon wakes", 90));
        Assert.False(notice.attackObj.activeSelf);
        // The battle's end (its panel destroyed) drops a notice still waiting: the next battle shows none of this one's.
        TSingleton<BattleNoticeMgr>.GetInstance().AddNotice(new BattleNoticeContent { content = "the base falls" });
        UnityEngine.Object.DestroyImmediate(panel);
        Assert.Null(TSingleton<BattleNoticeMgr>.GetInstance().GetNotice());
        TSingleton<BattleNoticeMgr>.Destory();
    }
}
