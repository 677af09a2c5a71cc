/*
 * Chooses and loads the UI prefab that displays an award item. A caller passes a display size and
 * an item id to GetAwardPrefabByItemID, which looks the prop up in BattlePropManager and maps its
 * class and the size to an AwardDefine.AwardType through GetAwardType. GetAwardPrefabByType then
 * returns the prefab for that type, loading it from the path GetAwardPath reads out of
 * UIPrefabManager.UIDefine. Loaded prefabs are cached in one dictionary shared by all callers of
 * the static Instance until Dispose clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

/// 物料枚举
public class AwardDefine
{
    /// 物料类型
    public enum AwardType
    {
        /// <summary>
        /// GetAwardType returns None for any class and size it doesn't map, and GetAwardPath gives
        /// string.Empty for it.
        /// </summary>
        None = 0,
        /// <summary>
        /// In GetAwardType, Little types come from AwardItemSize.Normal and most Mid types from the
        /// larger sizes. Big and 3D types come from Big_2 or Big_3, except LuckyStone_3D, which is
        /// chosen at any size.
        /// </summary>
        Gold_Little,
        Diamond_Little,
        TalentStone_Little,
        Gem_Little,
        Hero_Mid,
        Gem_Mid,
        TalentStone_Mid,
        UserFrame_Mid,
        UserFrame_Little,
        UserFrame_3D,
        Gold_Mid,
        Diamond_Mid,
        Weapon_Mid,
        Skin_Mid,
        Card_Mid,
        Hero_Big,
        Skin_Big,
        Weapon_3D,
        Chip_Mid,
        Chip_Little,
        Crystal_Little,
        Crystal_Mid,
        RecruitCoin_Mid,
        LuckyStone_3D,
        LeagueTicket_Mid,
        GemStone_Mid,
        GemStone_Little,
        LuckyPackage_Mid,
        Package_Mid,
    }
}

// 物料管理
public class AwardManager : IDisposable
{
    /// <summary>
    /// Created when the type is first used, so every access through Instance shares this one object
    /// and its single prefab cache.
    /// </summary>
    static AwardManager instance = new AwardManager();
    public static AwardManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AwardManager();
            }
            return instance;
        }
    }

    // 物料预设
    private Dictionary<System.Enum, GameObject> mAwardPrefabDic = new Dictionary<Enum, GameObject>();

    // 获取物料类型
    public AwardDefine.AwardType GetAwardType(AwardItemSize size, PropClassType itemType)
    {
        // Stays None when the class type has no case below or the matching case has no branch for
        // the size. A hero or skin at AwardItemSize.Normal is one such combination.
        AwardDefine.AwardType type = AwardDefine.AwardType.None;
        switch (itemType)
        {
            // Heroes have no Normal-size type, so a hero at Normal yields None and
            // GetAwardPrefabByType is then asked for None.
            case PropClassType.PCT_HERO:
                {
                    if (size == AwardItemSize.Normal)
                    {
                    }
                    else if (size == AwardItemSize.Big)
                    {
                        type = AwardDefine.AwardType.Hero_Mid;
                    }
                    else if (size == AwardItemSize.Big_2)
                    {
                        type = AwardDefine.AwardType.Hero_Big;
                    }
                    else if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.Hero_Big;
                    }
                }
                break;

            // Talent stones, jewelry, gold, diamonds and crystals share one pattern. Each maps
            // Normal to its Little type and Big, Big_2 and Big_3 to its Mid type.
            case PropClassType.PCT_TALENTSTONE_ITEM:
                {
                    if (size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.TalentStone_Little;
                    }
                    else if (size == AwardItemSize.Big)
                    {
                        type = AwardDefine.AwardType.TalentStone_Mid;
                    }
                    else if (size == AwardItemSize.Big_2)
                    {
                        type = AwardDefine.AwardType.TalentStone_Mid;
                    }
                    else if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.TalentStone_Mid;
                    }
                }
                break;

            case PropClassType.PCT_JEWELRY:
                {
                    if (size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.Gem_Little;
                    }
                    else if (size == AwardItemSize.Big)
                    {
                        type = AwardDefine.AwardType.Gem_Mid;
                    }
                    else if (size == AwardItemSize.Big_2)
                    {
                        type = AwardDefine.AwardType.Gem_Mid;
                    }
                    else if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.Gem_Mid;
                    }
                }
                break;
            // Frames test Big_3 and Normal first, and every other size, Big and Big_2 included,
            // falls to UserFrame_Mid.
            case PropClassType.PCT_USERFACE:
                {
                    if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.UserFrame_3D;
                    }
                    else if (size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.UserFrame_Little;
                    }
                    else
                    {
                        type = AwardDefine.AwardType.UserFrame_Mid;
                    }
                }
                break;

            case PropClassType.PCT_GOLD:
                {
                    if (size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.Gold_Little;
                    }
                    else if (size == AwardItemSize.Big)
                    {
                        type = AwardDefine.AwardType.Gold_Mid;

                    }
                    else if (size == AwardItemSize.Big_2)
                    {
                        type = AwardDefine.AwardType.Gold_Mid;
                    }
                    else if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.Gold_Mid;
                    }
                }
                break;

            case PropClassType.PCT_DIAMOND:
                {
                    if (size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.Diamond_Little;
                    }
                    else if (size == AwardItemSize.Big)
                    {

                        type = AwardDefine.AwardType.Diamond_Mid;

                    }
                    else if (size == AwardItemSize.Big_2)
                    {
                        type = AwardDefine.AwardType.Diamond_Mid;
                    }
                    else if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.Diamond_Mid;
                    }
                }
                break;

            // Weapons have no Little type, so every size except Big_3, Normal included, maps to
            // Weapon_Mid.
            case PropClassType.PCT_ARM:
                {
                    if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.Weapon_3D;
                    }
                    else
                    {
                        type = AwardDefine.AwardType.Weapon_Mid;
                    }
                }
                break;
            // Like heroes, skins leave Normal as None. Big gives Skin_Mid, while Big_2 and Big_3
            // give Skin_Big.
            case PropClassType.PCT_HERO_RENDERITEM:
                {
                    if (size == AwardItemSize.Normal)
                    {

                    }
                    else if (size == AwardItemSize.Big)
                    {
                        type = AwardDefine.AwardType.Skin_Mid;

                    }
                    else if (size == AwardItemSize.Big_2)
                    {

                        type = AwardDefine.AwardType.Skin_Big;
                    }
                    else if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.Skin_Big;
                    }
                }
                break;

            // The four chip classes share one mapping: Chip_Little at Normal and Chip_Mid at any
            // other size.
            case PropClassType.PCT_ARM_CHIP:
            case PropClassType.PCT_HERO_CHIP:
            case PropClassType.PCT_EQUIPMENT_CHIP:
            case PropClassType.PCT_TALENTSTONECORE_CHIP:
                {
                    if (size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.Chip_Little;

                    }
                    else
                    {
                        type = AwardDefine.AwardType.Chip_Mid;
                    }
                }
                break;
            // Tower cards and their chips ignore size and always map to Card_Mid.
            case PropClassType.PCT_TOWERCARD_CHIP:
            case PropClassType.PCT_TOWERCARD:
                {
                    type = AwardDefine.AwardType.Card_Mid;
                }
                break;
            case PropClassType.PCT_CRYSTAL:
                {
                    if (size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.Crystal_Little;
                    }
                    else if (size == AwardItemSize.Big)
                    {
                        type = AwardDefine.AwardType.Crystal_Mid;
                    }
                    else if (size == AwardItemSize.Big_2)
                    {
                        type = AwardDefine.AwardType.Crystal_Mid;
                    }
                    else if (size == AwardItemSize.Big_3)
                    {
                        type = AwardDefine.AwardType.Crystal_Mid;
                    }
                }
                break;
            // From here on each class maps to a single type whatever the size, except
            // PCT_TOKEN_ITEM below.
            case PropClassType.PCT_RecruitCoin:
                {
                    type = AwardDefine.AwardType.RecruitCoin_Mid;

                    break;
                }
            // A lucky stone gets LuckyStone_3D even at Normal size, and GetAwardPath loads it
            // under the "MidAwardLuckyStone" key.
            case PropClassType.PCT_LUCKYSTONE:
                {
                    type = AwardDefine.AwardType.LuckyStone_3D;

                    break;
                }
            case PropClassType.PCT_Entrance:
                {
                    type = AwardDefine.AwardType.LeagueTicket_Mid;

                    break;
                }
            // Token items split like chips, with GemStone_Little at Normal and GemStone_Mid at
            // every other size.
            case PropClassType.PCT_TOKEN_ITEM:
                {
                    if(size == AwardItemSize.Normal)
                    {
                        type = AwardDefine.AwardType.GemStone_Little;
                    }
                    else if(size == AwardItemSize.Big)
                    {
                        type = AwardDefine.AwardType.GemStone_Mid;
                    }
                    else
                    {
                        type = AwardDefine.AwardType.GemStone_Mid;
                    }
                    break;
                }
            case PropClassType.PCT_LUCKYPACKAGE_ITEM:
                {
                    type = AwardDefine.AwardType.LuckyPackage_Mid;
                    break;
                }
            case PropClassType.PCT_PACKAGE_ITEM:
                {
                    type = AwardDefine.AwardType.Package_Mid;

                    break;
                }
        }
        return type;
    }

    // 根据物料类型获取预设
    public GameObject GetAwardPrefabByItemID(AwardItemSize size, int itemId)
    {
        // Returns null when itemId is zero or negative or BattlePropManager has no prop for it.
        // Otherwise the result is whatever GetAwardPrefabByType gives, which may also be null.
        GameObject pre = null;
        if (itemId > 0)
        {
            BattleProp battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            
            if (battleProp != null)
            {
                // For example, a Big_2 request for an id whose prop has ClassType PCT_HERO maps to
                // Hero_Big. GetAwardPath then resolves that through the "BigAwardHero" UIDefine
                // entry.
                pre = this.GetAwardPrefabByType(this.GetAwardType(size, battleProp.ClassType));
            }
        }
        return pre;
    }

    /// <summary>
    /// Returns the prefab for a type, loading it on the first request and serving it from
    /// mAwardPrefabDic afterwards.
    /// </summary>
    public GameObject GetAwardPrefabByType(AwardDefine.AwardType type)
    {
        // A cache hit returns the prefab loaded earlier without calling the loader. The key is
        // boxed as System.Enum, so lookup matches on the AwardType value.
        if (mAwardPrefabDic.ContainsKey(type))
        {
            return mAwardPrefabDic[type];
        }

        // On a miss, the prefab is loaded from the path GetAwardPath gives for the type and cast
        // to GameObject.
        GameObject pre = ((GameObject)cybeZo.FS.LoadUI(this.GetAwardPath(type), typeof(GameObject)));
        // Only a non-null result is cached, so a failed load is tried again on the next call for
        // the same type rather than remembered.
        if (pre != null)
        {
            mAwardPrefabDic.Add(type, pre);
        }
        return pre;
    }

    // 根据类型获取相应的预设路径
    public string GetAwardPath(AwardDefine.AwardType type)
    {
        // Every AwardType except None has a case below, so only None, or a value outside the enum,
        // returns string.Empty.
        string path = string.Empty;
        switch (type)
        {
            case AwardDefine.AwardType.Gold_Little:
                // Each case reads a fixed key from UIPrefabManager.UIDefine with no presence
                // check. A new AwardType therefore needs both a case here and a matching key in
                // that table.
                path = UIPrefabManager.UIDefine["LittleAwardGold"];
                break;
            case AwardDefine.AwardType.Diamond_Little:
                path = UIPrefabManager.UIDefine["LittleAwardDiamond"];
                break;
            case AwardDefine.AwardType.TalentStone_Little:
                path = UIPrefabManager.UIDefine["LittleAwardTalentStone"];
                break;
            case AwardDefine.AwardType.Gem_Little:
                path = UIPrefabManager.UIDefine["LittleAwardGem"];
                break;
            case AwardDefine.AwardType.Hero_Mid:
                path = UIPrefabManager.UIDefine["heroAwardMid"];
                break;
            case AwardDefine.AwardType.Gem_Mid:
                path = UIPrefabManager.UIDefine["gemAwardMid"];
                break;
            case AwardDefine.AwardType.TalentStone_Mid:
                path = UIPrefabManager.UIDefine["talentStoneAwardMid"];
                break;
            case AwardDefine.AwardType.UserFrame_Mid:
                path = UIPrefabManager.UIDefine["userFrameMid"];
                break;
            case AwardDefine.AwardType.Gold_Mid:
                path = UIPrefabManager.UIDefine["goldMid"];
                break;
            case AwardDefine.AwardType.Diamond_Mid:
                path = UIPrefabManager.UIDefine["diamondMid"];
                break;
            case AwardDefine.AwardType.Weapon_Mid:
                path = UIPrefabManager.UIDefine["weaponMid"];
                break;
            case AwardDefine.AwardType.Skin_Mid:
                path = UIPrefabManager.UIDefine["skinMid"];
                break;
            case AwardDefine.AwardType.Card_Mid:
                path = UIPrefabManager.UIDefine["cardMid"];
                break;
            case AwardDefine.AwardType.UserFrame_3D:
                path = UIPrefabManager.UIDefine["3DAwardUserFrame"];
                break;
            case AwardDefine.AwardType.Weapon_3D:
                path = UIPrefabManager.UIDefine["3DAwardWeapon"];
                break;
            case AwardDefine.AwardType.Hero_Big:
                path = UIPrefabManager.UIDefine["BigAwardHero"];
                break;
            case AwardDefine.AwardType.Skin_Big:
                path = UIPrefabManager.UIDefine["BigAwardSkin"];
                break;
            case AwardDefine.AwardType.Chip_Mid:
                path = UIPrefabManager.UIDefine["ChipMid"];
                break;
            case AwardDefine.AwardType.Chip_Little:
                path = UIPrefabManager.UIDefine["LittleAwardChip"];
                break;
            case AwardDefine.AwardType.Crystal_Mid:
                path = UIPrefabManager.UIDefine["CrystalMid"];
                break;
            case AwardDefine.AwardType.Crystal_Little:
                path = UIPrefabManager.UIDefine["CrystalLittle"];
                break;
            // Recruit coins and lucky stones both read keys from the MidAward family, even though
            // the lucky stone's type carries the 3D suffix.
            case AwardDefine.AwardType.RecruitCoin_Mid:
                {
                    path = UIPrefabManager.UIDefine["MidAwardRecruit"];
                    break;
                }
            case AwardDefine.AwardType.LuckyStone_3D:
                {
                    path = UIPrefabManager.UIDefine["MidAwardLuckyStone"];
                    break;
                }
            case AwardDefine.AwardType.UserFrame_Little:
                {
                    path = UIPrefabManager.UIDefine["LittleAwardUserFrame"];
                }
                break;
            case AwardDefine.AwardType.LeagueTicket_Mid:
                {
                    path = UIPrefabManager.UIDefine["MidAwardLeagueTicket"];
                }
                break;
            case AwardDefine.AwardType.GemStone_Little:
                {
                    path = UIPrefabManager.UIDefine["LittleAwardGemStone"];
                }
                break;
            case AwardDefine.AwardType.GemStone_Mid:
                {
                    path = UIPrefabManager.UIDefine["MidAwardGemStone"];
                }
                break;
            case AwardDefine.AwardType.LuckyPackage_Mid:
                {
                    path = UIPrefabManager.UIDefine["MidAwardLuckyPackage"];
                    break;
                }
            case AwardDefine.AwardType.Package_Mid:
                {
                    path = UIPrefabManager.UIDefine["MidAwardPackage"];
                    break;
                }
        }
        return path;
    }

    public void Dispose()
    {
        // Only clears the cached references. Later requests go back through GetAwardPrefabByType
        // and reload each prefab from its path.
        mAwardPrefabDic.Clear();
    }
}
