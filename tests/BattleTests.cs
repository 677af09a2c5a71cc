// Tests of the battle classes of xGame (part 004): the rules the in-battle
// jobs rest on, driven the way the program drives them - the combat server's notices go through
// CombatStrategy.Handle, requests go out through RemoteManager (no server here, so they report
// false), and the level events are what the HUD listens to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using cybeZo;
using evvaRa.Charactor;
using evvaRa.Skill;
using LitJson;
using selneRo;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using UnityEngine;
using Xunit;

public class BattleTests : IDisposable
{
    public BattleTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        DynamicCharactorMgr.GetInstance().Dispose();
        TSingleton<LevelInfoManager>.Destory();
        TSingleton<LevelEventManager>.Destory();
        TSingleton<CombatDataRemoteManager>.Destory();
        TSingleton<CapitulateSystem>.Destory();
        TSingleton<OBRecordSystem>.Destory();
        TSingleton<BattleShopCanNotBuyItemMgr>.Destory();
        TSingleton<CombatStrategy>.Destory();
    }

    static DynamicCharactor Hero(int instanceID, int teamID)
    {
        DynamicCharactor.DynamicCharactorData data = new DynamicCharactor.DynamicCharactorData(101);
        data.RoleType = CharactorDataDefine.EACTORROLETYPE.EROLE_HERO;
        DynamicCharactor hero = new DynamicCharactor(data, new GameObject("hero" + instanceID), instanceID, teamID, 0);
        DynamicCharactorMgr.GetInstance().AddCharactor(hero);
        return hero;
    }

    // Teams are looked up by id; the player's team gives the player's camp and the
    // enemy team, and a team's statistics carry its camp.
    [Fact]
    public void TeamCampLookupFollowsThePlayersTeam()
    {
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        level.PlayerTeamID = 2;

        Assert.Equal(CampType.Sentinel, level.GetTeamCamp(1));
        Assert.Equal(CampType.Scourge, level.PlayerTeamCamp);
        Assert.Equal(1, level.EnmyTeamID);
        TeamStatics statics;
        Assert.True(level.GetTeamStatics(level.EnmyTeamID, out statics));
        Assert.Equal(CampType.Sentinel, statics.TeamCamp);
        Assert.False(level.GetTeamStatics(0, out statics));
        Assert.True(LevelInfoManager.IsFriend(2, level.CurrentTeamID));
    }

    // A released skill can't be used again until its cooldown has run down.
    [Fact]
    public void SkillCooldownBlocksTheSkillUntilItRunsDown()
    {
        DynamicCharactor hero = Hero(7, 1);
        HeroSkillModel skill = new HeroSkillModel(0, 1001, 1);
        skill.Model = new SkillModel(1001);
        hero.SetSkillModels(new List<HeroSkillModel> { skill });
        List<float> left = new List<float>();
        skill.CurrCDTime.AddListener((cur, total) => left.Add(cur));

        skill.StartCD(3f);
        skill.Update(1f);
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.NOT_CD, UseHeroSkillHelper.CheckCanUseSkill(1001, hero, false, false));
        skill.Update(2.5f);

        Assert.Equal(new List<float> { 3f, 2f, 0f }, left);
        Assert.True(skill.IsCanUse.Value);
        Assert.Equal(UseHeroSkillHelper.UseSkillCheck.SUCCESS, UseHeroSkillHelper.CheckCanUseSkill(1001, hero, false, false));
    }

    // An item the server bars during the battle can't be bought until it frees it again.
    [Fact]
    public void BattleShopRefusesItemsTheServerBars()
    {
        BattleShopCanNotBuyItemMgr barred = TSingleton<BattleShopCanNotBuyItemMgr>.GetInstance();
        barred.OnServerNotifyCanNotBuy(3001, true);
        Assert.True(barred.IsServerNotifyCanNotBuyItem(3001));
        Assert.False(barred.IsServerNotifyCanNotBuyItem(3002));

        barred.OnServerNotifyCanNotBuy(3001, false);
        Assert.False(barred.IsServerNotifyCanNotBuyItem(3001));
    }

    // A prop row lists the attribute modifiers it grants, and its class and sell price.
    [Fact]
    public void PropRowGivesItsAttributeModifiers()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<RECORD ID=\"3001\" Class=\"" + (int)PropClassType.Equipment + "\" Name=\"Sword\" SellMoney=\"150\" Modifiers=\"1001|1002|\"/>");
        BattleProp prop = new BattleProp();

        Assert.True(prop.LoadFromXML(doc.DocumentElement));
        Assert.Equal(new List<int> { 1001, 1002 }, prop.Modifiers());
        Assert.Equal(PropClassType.PROP_CLASS_EQUIPMENT, prop.ClassType);
        Assert.Equal(150, prop.SellMoney);
        Assert.False(new BattleProp().LoadFromXML(new XmlDocument { InnerXml = "<RECORD Name=\"x\"/>" }.DocumentElement));
    }

    // The surrender vote passes when every teammate agreed; in 5v5 it fails at the second
    // refusal, and the vote panel hears each vote.
    [Fact]
    public void SurrenderVoteCountsTheTeam()
    {
        CombatDataRemoteManager combat = TSingleton<CombatDataRemoteManager>.GetInstance();
        CapitulateSystem vote = TSingleton<CapitulateSystem>.GetInstance();
        List<CapitulateVoteParam> heard = new List<CapitulateVoteParam>();
        Action<object> listener = p => heard.Add((CapitulateVoteParam)p);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_Capitulate_Vote, listener);

        combat.PlayerNumberMode = CombatPlayerNumberMode.THREE_VS_THREE;
        vote.OnProposeNotify(10, 120);
        Assert.True(vote.isCD);
        vote.OnVoteNotify(10, true);
        vote.OnVoteNotify(11, true);
        Assert.True(vote.isVoting);
        vote.OnVoteNotify(12, true);
        Assert.True(vote.IsVotePassed);
        Assert.False(vote.isVoting);

        combat.PlayerNumberMode = CombatPlayerNumberMode.FIVE_VS_FIVE;
        vote.OnProposeNotify(10, 120);
        vote.OnVoteNotify(11, false);
        Assert.False(vote.IsVoteFailed);
        vote.OnVoteNotify(12, false);
        Assert.True(vote.IsVoteFailed);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_Capitulate_Vote, listener);

        Assert.Equal(5, heard.Count);
        Assert.False(heard[4].isAgree);
    }

    // A recorded battle plays back in recorded order at the play speed, holds while paused,
    // and a record of another client version isn't played.
    [Fact]
    public void RecordPlaysBackInOrder()
    {
        OBRecordSystem record = TSingleton<OBRecordSystem>.GetInstance();
        record.Init();
        record.SetClientVersion("1.0");
        Assert.True(record.StartRecord("battletest.rec"));
        record.RecordMessage(0.5f, 1, "a");
        record.RecordMessage(1.0f, 2, "b");
        record.RecordMessage(2.0f, 3, "c");
        record.End();
        string file = Path.Combine(OBRecordSystem.RecordDir, "battletest.rec");
        try
        {
            List<string> played = new List<string>();
            Assert.Equal(OBRecordSystem.ePlayerResult.PlayOK, record.PlayFile(file));
            record.m_onPlayFrame = (id, body) => played.Add(id + body);
            Assert.True(record.CheckMode(OBRecordSystem.eRecordMode.Replay));
            Assert.Equal(2000, record.TotalBattleTimeLength());

            record.Update(1.0f);
            Assert.Equal(new List<string> { "1a", "2b" }, played);
            record.Pause();
            record.Update(5f);
            Assert.Equal(2, played.Count);
            record.Continue();
            record.SpeedUp(1);
            record.Update(0.5f);
            Assert.Equal(new List<string> { "1a", "2b", "3c" }, played);
            record.End();

            record.SetClientVersion("2.0");
            Assert.Equal(OBRecordSystem.ePlayerResult.VersionError, record.PlayFile(file));
            Assert.Equal(OBRecordSystem.eRecordError.VersionIncorrect, record.RecordError);
        }
        finally
        {
            File.Delete(file);
        }
    }

    // A death the combat server reports kills the unit, counts for the killer's team and
    // raises the level's death event, whatever name its listener used.
    [Fact]
    public void CombatDeathNoticeRaisesTheDeathEvent()
    {
        DynamicCharactor hero = Hero(21, 2);
        DeadEventArgs heard = null;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.UNIT_DEAD, (s, e) => heard = e as DeadEventArgs);

        TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorDead,
            JsonMapper.ToObject("{\"actor\":21,\"attacker\":5,\"team\":1,\"assist\":[6],\"relive\":8}"));

        Assert.NotNull(heard);
        Assert.Equal(21, heard.iDeadActorID);
        Assert.Equal(new List<int> { 6 }, heard.mAssistList);
        Assert.False(hero.Alive.Value);
        Assert.Equal(8, hero.ReliveCD.Value);
        TeamStatics statics;
        TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(1, out statics);
        Assert.Equal(1, statics.m_KillRoles[CharactorDataDefine.EACTORROLETYPE.EROLE_HERO].Value);
    }
}
