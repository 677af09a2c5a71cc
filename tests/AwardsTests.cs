// Tests of the award widgets and the honor/rank displays of xGame (part 004): the reward templates
// AwardManager picks, and the honor title, medal stars and rank badges the profile and lists show,
// driven through the game's own classes the way the panels drive them.
using cybeZo;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;
using MailItemType = selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType;

public class AwardsTests : System.IDisposable
{
    public AwardsTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TSingleton<PlayerHonorDataManager>.Destory();
        TSingleton<UserData>.Destory();
        AwardManager.Instance.Dispose();
    }

    // Awards: a reward is drawn with the template of its size and class, whatever name the caller
    // gives the size: a little gold coin, no hero at the little size, the big hero, the 3D weapon
    // of the store cloud (E_BIG), every other chip size on the middle chip.
    [Fact]
    public void AwardManager_TemplateBySizeAndClass()
    {
        AwardManager mgr = AwardManager.Instance;
        Assert.Equal(AwardDefine.AwardType.Gold_Little, mgr.GetAwardType(AwardItemSize.SMALL, PropClassType.PCT_GOLD));
        Assert.Equal(AwardDefine.AwardType.None, mgr.GetAwardType(AwardItemSize.Normal, PropClassType.PCT_HERO));
        Assert.Equal(AwardDefine.AwardType.Hero_Mid, mgr.GetAwardType(AwardItemSize.MID, PropClassType.PCT_HERO));
        Assert.Equal(AwardDefine.AwardType.Hero_Big, mgr.GetAwardType(AwardItemSize.BIG, PropClassType.PCT_HERO));
        Assert.Equal(AwardDefine.AwardType.Weapon_3D, mgr.GetAwardType(AwardItemSize.E_BIG, PropClassType.PCT_ARM));
        Assert.Equal(AwardDefine.AwardType.Weapon_Mid, mgr.GetAwardType(AwardItemSize.Normal, PropClassType.PCT_ARM));
        Assert.Equal(AwardDefine.AwardType.Chip_Mid, mgr.GetAwardType(AwardItemSize.XL, PropClassType.PCT_HERO_CHIP));
        Assert.Equal(AwardDefine.AwardType.UserFrame_Little, mgr.GetAwardType(AwardItemSize.Size_36, PropClassType.PCT_USERFACE));

        Assert.Equal("UIPrefab/LittleAwardGold", mgr.GetAwardPath(AwardDefine.AwardType.Gold_Little));
        Assert.Equal("UIPrefab/BigAwardHero", mgr.GetAwardPath(AwardDefine.AwardType.Hero_Big));
        Assert.Equal(string.Empty, mgr.GetAwardPath(AwardDefine.AwardType.None));
        Assert.Null(mgr.GetAwardPrefabByItemID(AwardItemSize.Big, 0));
    }

    // A mail's attachment is drawn with the small template of its prop class and shows its
    // count; a voucher shows only its name and no award under the root.
    [Fact]
    public void MailAttachment_ShowsTheAwardTemplateWithItsCount()
    {
        TestScene.CodeUpdateManager();
        GameObject item = TestScene.View("UIPrefab/MailAwardItem");
        XDataMailAwardItem data = item.GetComponent<XDataMailAwardItem>();
        MailAwardItem mail = item.GetComponent<MailAwardItem>();

        mail.ShowAwardInfo(new MailItem { type = MailItemType.MIT_Gold, id = 1, count = 500 });
        Assert.Equal(1, data.root.transform.childCount);
        Assert.Equal("500", data.root.transform.GetChild(0).GetComponent<XDataAwardGold>().num.text);
        Assert.False(data.common.gameObject.activeSelf);

        mail.ShowAwardInfo(new MailItem { type = MailItemType.MAIL_ITEM_VOUCHER, id = 1, count = 3 });
        Assert.Equal(0, data.root.transform.childCount);
        Assert.True(data.common.gameObject.activeSelf);
        Assert.Equal("Gold", data.common.text);
    }

    // A sign-in or daily reward shows the root of its kind only: gold gets the coin icon and
    // a signed count, and the month summary names it; an unknown id leaves the display as it was.
    [Fact]
    public void AwardContent_GoldShowsItsRootIconAndCount()
    {
        TestScene.CodeUpdateManager();
        ShowAwardContent content = TestScene.View("UIPrefab/AccumulateAwardItem").transform.Find("showAwardContent").GetComponent<ShowAwardContent>();

        content.Show(new AwardContentParam { ItemID = 1, ItemCount = 500 }, false, true, true);
        Assert.True(content.objItemRoot.activeSelf);
        Assert.False(content.objHeroRoot.activeSelf);
        Assert.Equal("Icon_coin_2", content.sprItemIcon.spriteName);
        Assert.Equal("+500", content.lbItemCount.text);
        Assert.Equal("Gold x500", content.month_labName.text);

        content.Show(new AwardContentParam { ItemID = 4242, ItemCount = 1 }, false, false, false);
        Assert.Equal("+500", content.lbItemCount.text);
    }

    // A talent stone names itself with its count at the little size, shows the count alone at the
    // middle size; the size comes from the template's data.
    [Fact]
    public void AwardTalentStone_TextBySize()
    {
        TestScene.CodeUpdateManager();
        Assert.Equal("Talent Stone x5", TalentStoneText("UIPrefab/LittleAwardTalentStone"));
        Assert.Equal("x5", TalentStoneText("UIPrefab/talentStoneAwardMid"));
    }

    static string TalentStoneText(string path)
    {
        GameObject go = TestScene.View(path);
        go.GetComponent<AwardTalentStone>().ShowItemInfo(2, 5);
        return go.GetComponent<XDataAwardTalentStone>().desc.text;
    }

    // The month sign-in page lists the rewards of the server's month from the language
    // table, day by day.
    [Fact]
    public void MonthSignAward_RowsOfTheMonth()
    {
        var rows = TSingleton<selneRo.DataManager.Others.XmlDataManager>.GetInstance().GetDataListByFunc<selneRo.DataManager.Others.MonthAwardData>(
            selneRo.DataManager.Others.XmlFileName.MonthSignAward, d => d.Month == 5);
        Assert.Equal(2, rows.Count);
        var first = rows.Find(d => d.Day == 1);
        Assert.Equal(1, first.ItemID);
        Assert.Equal(100, first.Num);
        TSingleton<selneRo.DataManager.Others.XmlDataManager>.Destory();
    }

    // A player's honor shows the title of the level his honor value falls in and one to three
    // stars cycling with the level; the widgets change only when the level does.
    [Fact]
    public void HonorInfo_TitleAndStarsFollowTheHonorLevel()
    {
        TestScene.CodeUpdateManager();
        Transform root = TestScene.View("UIPrefab/MainInterface/Friends/MyFriendItem").transform.Find("goHonor");
        XDataHonorInfoManager data = root.GetComponent<XDataHonorInfoManager>();
        Transform stars = data.StarsRoot;
        HonorInfoManager info = root.GetComponent<HonorInfoManager>();

        PlayerHonorDataManager honor = TSingleton<PlayerHonorDataManager>.GetInstance();
        info.UpdateHonorInfo(honor.GetLevelDataByHonorValue(150));
        Assert.Equal("Silver", data.HonorTitle.text);
        Assert.True(stars.GetChild(1).gameObject.activeSelf);
        Assert.False(stars.GetChild(2).gameObject.activeSelf);

        info.UpdateHonorInfo(honor.GetLevelDataByHonorValue(20));
        Assert.Equal("Bronze", data.HonorTitle.text);
        Assert.True(stars.GetChild(0).gameObject.activeSelf);
        Assert.False(stars.GetChild(1).gameObject.activeSelf);
    }

    // The profile's three badges: the 3v3 badge reads the 3v3 ladder value against the 3v3
    // table, the 5v5 badge the 5v5 value against the ladder table; the top level has no stars.
    [Fact]
    public void CharInfoBadges_3v3And5v5LaddersReadTheirOwnValueAndTable()
    {
        UserData user = TSingleton<UserData>.GetInstance();
        user.charLadderValue = 500;
        user.charLadder5v5Value = 1500;

        TestScene.CodeUpdateManager();
        Transform mode = TestScene.View("UIPrefab/MainInterface/CharInfo/CharInfoDataPanel").transform.Find("Right/Content/Top/Mode");
        XDataCharInfoHonorButton data3 = mode.Find("3v3_rank").GetComponent<XDataCharInfoHonorButton>();
        GameObject[] stars3 = data3.m_Star;
        UISprite bar3 = data3.m_LvProgress;
        CharInfoHonorButton badge3 = data3.GetComponent<CharInfoHonorButton>();
        badge3.InitUI(PlayerRankTypeDefine.PlayerRankType_3v3);
        Assert.True(stars3[0].activeSelf);
        Assert.False(stars3[1].activeSelf);
        Assert.Equal(500f / 999f, bar3.fillAmount, 4);

        XDataCharInfoHonorButton data5 = mode.Find("5v5_rank").GetComponent<XDataCharInfoHonorButton>();
        GameObject[] stars5 = data5.m_Star;
        UISprite bar5 = data5.m_LvProgress;
        CharInfoHonorButton badge5 = data5.GetComponent<CharInfoHonorButton>();
        badge5.InitUI(PlayerRankTypeDefine.PlayerRankType_5v5);
        Assert.False(stars5[0].activeSelf);
        Assert.Equal(1500f / 999999f, bar5.fillAmount, 6);
    }

    // The legend medal goes only to a 3v3 ladder player at the top 3v3 level within the rank
    // limit; honor and the 5v5 ladder never get it.
    [Fact]
    public void HonorHelper_LegendMedalOnlyForTop3v3Ladder()
    {
        int top = TSingleton<PlayerHonorDataManager>.GetInstance().max33LadderLevel;
        Assert.True(HonorHelper.IsTopRank(top, 100, 100, PlayerRankTypeDefine.PRTD_33ladder));
        Assert.False(HonorHelper.IsTopRank(top, 101, 100, PlayerRankTypeDefine.PRTD_33ladder));
        Assert.False(HonorHelper.IsTopRank(top - 1, 1, 100, PlayerRankTypeDefine.TYPE_LADDER));
        Assert.False(HonorHelper.IsTopRank(top, 1, 100, PlayerRankTypeDefine.PRTD_Ladder));
        Assert.False(HonorHelper.IsTopRank(top, 1, 100, PlayerRankTypeDefine.PRTD_Honor));
    }
}
