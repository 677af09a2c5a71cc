// Tests of the hall classes written bottom-up for group xgame-hall: the rules the jobs rest on,
// through the tables that ship and the managers the program joins them with.
using System;
using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.DataManager.Stroe.HeroLevelAttributeData;
using selneRo.Project.Assets.Scripts.DataManager;
using UnityEngine;
using Xunit;

public class Hall2Tests : IDisposable
{
    public Hall2Tests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        TSingleton<StoreHeroLevelDataManager>.Destory();
    }

    // B9: the level-up screen shows the next level's values from the shipped hero level table;
    // a level the table lacks, or an attribute a level does not set, shows nothing.
    [Fact]
    public void HeroLevelTableGivesEachLevelsAttributes()
    {
        StoreHeroLevelDataManager table = TSingleton<StoreHeroLevelDataManager>.GetInstance();
        StoreHeroLevel level2 = table.GetAttributeListByLevel(101, 2);

        Assert.Equal(650, level2.GetAttributeByType(CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT).AttributeValue);
        Assert.Equal(60, table.GetAttributeListByLevel(101, 1).GetAttributeByType(CharactorDataDefine.EACTORDATA.HERO_CURR_AD).AttributeValue);
        Assert.Null(level2.GetAttributeByType(CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR));
        Assert.Null(table.GetAttributeListByLevel(101, 9));
    }

    // B9: the hero screen shows each hero's skills in slot order from the shipped table; a slot
    // past the hero's skills, or a hero the table lacks, shows none.
    [Fact]
    public void HeroShowTableGivesSkillsBySlot()
    {
        HeroShowDataManager show = HeroShowDataManager.Instance;

        Assert.Equal(10100, show.GetHeroPassiveSkillID(101));
        Assert.Equal(0, show.GetHeroPassiveSkillID(999));
        bool called = false;
        show.GetHeroSkillIcon(101, 3, tex => called = true);
        Assert.False(called);
        Assert.Null(show.GetHeroSkillInfo(999, 0));
    }
}
