// Tests of the battle classes of xGame: the tables the
// minimap, the battle end, the battle shop and the skill tips read, and the rules on them.
using System.Collections.Generic;
using System.Xml;
using cybeZo;
using UnityEngine;
using Xunit;
using selneRo.DataManager.Item;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using ShopItemClass = selneRo.Project.Assets.Scripts.DataManager.Item.ShopItemData.ShopItemClass;

public class BattleTablesAndViewsTests
{
    // The small map's strip is as long as the current map is high; a map missing from the
    // table is reported so the strip keeps no size.
    [Fact]
    public void MapInfo_HeightOfTheMapComesFromTheTable()
    {
        MapInfo info;
        Assert.True(MapInfoManager.GetInstance().GetMapInfo(1, out info));
        Assert.Equal(120, info.iMapHeight);
        Assert.False(MapInfoManager.GetInstance().GetMapInfo(999, out info));
    }

    // The battle end poses the hero: the winner's pose differs from the show pose, and a
    // role without one gets the empty name, which the panel does not play.
    [Fact]
    public void BattleEnd_AnimationNameByRoleAndKind()
    {
        CharactorAnimationDataMgr mgr = CharactorAnimationDataMgr.GetInstance();
        Assert.Equal("show", mgr.GetAnimationName(1001, CharactorAnimType.CAT_SHOW));
        Assert.Equal("show_1", mgr.GetAnimationName(1001, CharactorAnimType.CAT_SHOW_1));
        Assert.Equal(string.Empty, mgr.GetAnimationName(4242, CharactorAnimType.CAT_SHOW));
    }

    // The shop of a map is laid out by tab, row and column; before the battle a hero without
    // a tab of his own sees the common one; a recipe line is drawn only to items this map sells.
    [Fact]
    public void BattleShop_MapLayoutTabsAndItemsSoldInTheMap()
    {
        TSingleton<BattleShopShowListMgr>.Destory();
        BattleShowList map = TSingleton<BattleShopShowListMgr>.GetInstance().GetMapBattleShowList(1);
        Assert.Null(TSingleton<BattleShopShowListMgr>.GetInstance().GetMapBattleShowList(77));

        BattleShowListData weapons = map.GetShowListData(ShopItemClass.Weapon, 0);
        Assert.Equal(new List<int> { 1001, 1030 }, weapons[0]);
        Assert.Null(weapons[1]);
        Assert.Same(weapons, map.GetPrepareBattleShowListData(ShopItemClass.Weapon, 1203));
        Assert.Null(map.GetShowListData(ShopItemClass.Weapon, 1203));

        Assert.Equal(ShopItemClass.Armor, map.GetShowListDataByID(1002, 0).belongItemType);
        Assert.True(TSingleton<BattleShopShowListMgr>.GetInstance().HasItemInMapShop(1030, 1));
        Assert.False(TSingleton<BattleShopShowListMgr>.GetInstance().HasItemInMapShop(1040, 1));
        Assert.False(TSingleton<BattleShopShowListMgr>.GetInstance().HasItemInMapShop(1030, 2));
    }

    // A skill tip has one line per attribute of its description row, a value per level 1-4
    // and its two added columns; a level outside them reads empty.
    [Fact]
    public void SkillTip_DescriptionRowReadsEachAttribute()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<RECORD ID=\"5001\" Add1StringID=\"31\" Add2StringID=\"32\" " +
            "Attr1StringID=\"11\" Attr1Lv1=\"10\" Attr1Lv2=\"20\" Attr1Lv3=\"30\" Attr1Lv4=\"40\" Attr1Add1=\"+5\" Attr1Add2=\"+1\" " +
            "Attr2StringID=\"12\" Attr2Lv1=\"1s\" Attr2Lv4=\"4s\"/>");
        SkillDescData data = XmlDataCreator.CreateXmlData(XmlFileName.SkillDescription) as SkillDescData;
        Assert.NotNull(data);
        Assert.True(data.LoadFromXMLNode(doc.DocumentElement));

        Assert.Equal(5001, data.MainKey);
        Assert.Equal(31, data.Add1StringID);
        Assert.Equal(2, data.AttrDataList.Count);
        Assert.Equal("30", data.AttrDataList[0].GetLevelValue(3));
        Assert.Equal("+5", data.AttrDataList[0].Add1);
        Assert.Equal(12, data.AttrDataList[1].AttrStringID);
        Assert.Equal("4s", data.AttrDataList[1].GetLevelValue(4));
        Assert.Equal(string.Empty, data.AttrDataList[1].GetLevelValue(2));
        Assert.Equal(string.Empty, data.AttrDataList[0].GetLevelValue(5));
    }

    // The tutorial book opens on its first page and shows one page at a time; the page
    // buttons and next/last move it, last is hidden on the first page and next on the last.
    [Fact]
    public void TeachBook_ShowsOnePageAtATime()
    {
        Engine.Reset();
        TestScene.CodeUpdateManager();
        GameObject root = TestScene.View("UIPrefab/TeachBookPanel");
        XDataTeachBookPanel data = root.GetComponent<XDataTeachBookPanel>();
        TeachBookPanel book = root.GetComponent<TeachBookPanel>();

        book.Show();
        Assert.True(data.objBookPages[0].activeSelf);
        Assert.False(data.objBookPages[1].activeSelf);
        Assert.False(data.objLastButton.activeSelf);

        UIEventListener.Get(data.objNextButton).onClick(data.objNextButton);
        Assert.True(data.objBookPages[1].activeSelf);
        Assert.False(data.objBookPages[0].activeSelf);
        Assert.True(data.objLastButton.activeSelf);

        UIEventListener.Get(data.objBookPageButttons[2]).onClick(data.objBookPageButttons[2]);
        Assert.True(data.objBookPages[2].activeSelf);
        Assert.False(data.objNextButton.activeSelf);

        UIEventListener.Get(data.objBackButton).onClick(data.objBackButton);
        Assert.False(book.IsShow);
    }

    // The lock line runs from its own place to the target: the head sits on the target and
    // the tail is stretched over the distance, and both follow the target each frame.
    [Fact]
    public void TargetLine_HeadOnTargetTailOverTheDistance()
    {
        Engine.Reset();
        TestScene.CodeUpdateManager();
        // the line of a target marker of the select-target panel, shown for a living unit and given its target
        var panel = TestScene.View("UIPrefab/BattleView0613/SelectTargetPanel").GetComponent<Assets.GameScripts.UIScript.BattleStage.SelectTargetPanel>();
        Engine.Frame();
        XDataTargetLine data = panel.transform.Find("Targetlineobj/Line").GetComponent<XDataTargetLine>();
        GameObject target = new GameObject("target");
        target.transform.position = new Vector3(3f, 4f, 0f);

        panel.CellLine[0].SetTargeter(MinimapGoldAndScoreBoardTests.Unit(51, 2));
        panel.CellLine[0].ShowLine(true, true);
        panel.CellLine[0].SetTranform(target.transform);
        Assert.Equal(new Vector3(3f, 4f, 0f), data.LineArrowHead.transform.position);
        Assert.Equal(5f, data.LineArrowTail.transform.localScale.x, 3);

        target.transform.position = new Vector3(0f, -2f, 0f);
        Engine.Frame();
        Assert.Equal(new Vector3(0f, -2f, 0f), data.LineArrowHead.transform.position);
        Assert.Equal(2f, data.LineArrowTail.transform.localScale.x, 3);
        TestScene.EndBattle();
    }
}
