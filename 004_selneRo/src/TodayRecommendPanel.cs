/*
 * Picks one store item to feature as today's recommendation and hands it to a TodayRecommendItem
 * for display. Initialize registers listeners and asks CharInfoSystem for the character's battle
 * records. Each battle-data update goes through OnShow, which the first time waits a frame in
 * DelayInit to find the item view before calling ShowRecommend. ShowRecommend prefers the first
 * item the store tags as Recommend. Otherwise it reuses a pick saved in PlayerPrefs under a
 * per-character key, recomputing it on a new day or when nothing is saved. The computation reads
 * recent battles: with at least ten it favours unowned items tied to the hero types played most,
 * and with fewer it offers the first unowned hero priced in the RMB account type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using selneRo;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic;
using selneRo.GameLogic.GameHallLogic;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;

using cybeZo;
public class TodayRecommendPanel : NGUIBasePanel
{
    /// <summary>
    /// Battle records needed before the hero-type strategy is used; also the number of random draws
    /// tried per pooled hero in RecommendByBattleCountMore10.
    /// </summary>
    const int BATTLE_COUNT = 10;
    /// <summary>
    /// Thresholds for UpdateRecommendHeroTypeList: a type with at least 5 battles is chosen alone,
    /// while a top count of 2 to 4 lists every type sharing it, most recently played first.
    /// </summary>
    const int HERO_TYPE_BATTLE_COUNT = 5;
    const int HERO_TYPE_BATTLE_COUNT2 = 2;
    /// <summary>
    /// The same thresholds applied to single hero ids; HERO_USE_COUNT also caps the pool built by
    /// UpdateHeroPool at five heroes.
    /// </summary>
    const int HERO_USE_COUNT = 5;
    const int HERO_USE_COUNT2 = 2;

    /// <summary>
    /// Set when the saved pick is stale, on the first login of a day or a day-refresh event;
    /// cleared only once a new pick is found and saved, so a null result is retried on the next
    /// show.
    /// </summary>
    bool mIsNeedUpdate = false;
    GameObject mItemObj = null;
    TodayRecommendItem mItem = null;
    /// <summary>
    /// Becomes true after DelayInit has looked up mItem; until then OnShow defers to the coroutine.
    /// </summary>
    bool mIsInitFinished = false;
    List<RecommendStoreItem> mRecommedList = null;
    /// <summary>
    /// Combines the character id read when the panel is constructed with a fixed suffix, so each
    /// character keeps its own saved recommendation id in PlayerPrefs.
    /// </summary>
    string mRecommendStoreID_Key = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charId + "_RecommendStoreID";

    #region 英雄三倍英雄策略相关数据
    /// <summary>
    /// Battle count per hero RoleKeyType, filled from mBattleDataList.
    /// </summary>
    Dictionary<CharactorDataDefine.KeyType, int> mHeroTypeBattleDict = new Dictionary<CharactorDataDefine.KeyType, int>();
    /// <summary>
    /// Hero types in priority order; RecommendByBattleCountMore10 reads at most the first two.
    /// </summary>
    List<CharactorDataDefine.KeyType> mRecommendHeroTypeList = new List<CharactorDataDefine.KeyType>();
    /// <summary>
    /// Types tied at the highest battle count seen so far.
    /// </summary>
    List<CharactorDataDefine.KeyType> mSameBattleCountHeroList = new List<CharactorDataDefine.KeyType>();
    /// <summary>
    /// Up to five unowned, on-sell heroes of one type, in SequenceID order.
    /// </summary>
    List<StoreItem> mHeroPool = new List<StoreItem>();
    #endregion

    #region 英雄皮肤，武器策略相关数据
    /// <summary>
    /// Battle count per hero id.
    /// </summary>
    Dictionary<int, int> mHeroUseCountDict = new Dictionary<int, int>();
    /// <summary>
    /// Hero ids whose skins and weapons are tried, in priority order.
    /// </summary>
    List<int> mRecommendHeroOfSknOrWeaponList = new List<int>();
    /// <summary>
    /// Hero ids tied at the highest battle count seen so far.
    /// </summary>
    List<int> mSameHeroUseCountList = new List<int>();
    /// <summary>
    /// Scratch list of one hero's weapon ids and skin ids, rebuilt on each GetRecommendSkinOrWeapon
    /// call.
    /// </summary>
    List<int> mHeroSkinAndWeaponList = new List<int>();
    #endregion

    /// <summary>
    /// Copy of the character's battle records, sorted newest first so list order can break ties by
    /// recency.
    /// </summary>
    List<CharBattleData> mBattleDataList = new List<CharBattleData>();

    #region UILogic       
    /// <summary>
    /// Listeners are registered before the request whose reply raises
    /// EVENT_HALL_UPDATE_BATTLE_DATA, and InitData sets mIsNeedUpdate and mRecommedList before any
    /// ShowRecommend reads them.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        AddListener();
        InitData();
        cybeZo.TSingleton<CharInfoSystem>.GetInstance().RequestCharBattleData();
    }

    /// <summary>
    /// Listeners are removed before base teardown so the event manager and store strategy no longer
    /// call into this destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {       
        RemoveListener();
        base.OnDestroy();
    }
    #endregion
   
    void InitXData()
    {
        // The config component supplies the item view object and the panel's enabled flag.
        var xData = GetComponent<XDataTodayRecommendPanel>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mItemObj = xData.item;
        }
    }

    void InitData()
    {
        // True when the current and previous logins fall on different days, forcing a fresh pick
        // instead of the saved one.
        mIsNeedUpdate = !TimeHelper.IsSameDay(
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().currentLoginDateTime,
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().lastLoginDateTime);        
        // Store items carrying the Recommend tag; when any exist, the first one overrides both the
        // computed and the saved pick.
        mRecommedList = cybeZo.TSingleton<StoreSystem>.GetInstance().recommendStoreMgr.GetStoreItemListByFunc(store => store.IsValidTag(BaseStoreItem.Tag.Recommend));
    }

    IEnumerator DelayInit()
    {
        // The TodayRecommendItem on mItemObj is looked up only after the frame has finished.
        yield return new WaitForEndOfFrame();

        if (mItemObj && mItem == null)
        {
            mItem = mItemObj.GetComponent<TodayRecommendItem>();
        }

        mIsInitFinished = true;
        ShowRecommend();
    }

    /// <summary>
    /// Registers for battle-data updates, day refresh and store purchase results; RemoveListener
    /// undoes each of these three.
    /// </summary>
    void AddListener()
    {
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EVENT_HALL_UPDATE_BATTLE_DATA, OnUpdateBattleData);
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EVENT_HALL_DAYFRESH, OnDayFresh);
        selneRo.Project.Assets.Scripts.GameLogic.Store.GameStoreStrategy.AddBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);
    }

    void RemoveListener()
    {
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EVENT_HALL_UPDATE_BATTLE_DATA, OnUpdateBattleData);
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EVENT_HALL_DAYFRESH, OnDayFresh);
        selneRo.Project.Assets.Scripts.GameLogic.Store.GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(OnNotifyBuyItemResult);
    }
    /// <summary>
    /// Each battle-data update redraws the recommendation; the battles themselves are read only
    /// when a recomputation is due.
    /// </summary>
    void OnUpdateBattleData(object param)
    {
        OnShow();
    }

    /// <summary>
    /// A day-refresh event forces a new pick, just as a new login day does in InitData.
    /// </summary>
    void OnDayFresh(object param)
    {
        mIsNeedUpdate = true;
        OnShow();
    }

    void OnNotifyBuyItemResult(int buyId, selneRo.Project.Assets.Scripts.DataManager.Error.ErrorData error, int count)
    {
        // Purchase results that arrive while the panel is hidden are ignored.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // A null error means the purchase succeeded, so the shown item is redrawn.
        if (error == null)
        {
            ShowRecommend();
        }
    }

    void OnShow()
    {
        // The first show goes through DelayInit; later shows redraw directly.
        if (mIsInitFinished)
        {
            ShowRecommend();
        }
        else
        {
            StartCoroutine("DelayInit");
        }
    }

    /// <summary>
    /// Chooses the item in three tiers: a store-tagged recommendation, a freshly computed pick when
    /// the day changed, or the id saved in PlayerPrefs. Example: on a second login the same day
    /// with saved id 120 and no tagged items, item 120 is looked up and shown without
    /// recomputation.
    /// </summary>
    void ShowRecommend()
    {
        StoreItem item = null;
        if (mRecommedList != null && mRecommedList.Count > 0)
        {
            item = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetData(mRecommedList[0].itemID);
        }
        else if (mIsNeedUpdate)
        {
            item = GetRecommendStore();
            if (item != null)
            {
                // Saving the id keeps the same pick for the rest of the day; if nothing was found,
                // mIsNeedUpdate stays true and the next show tries again.
                PlayerPrefs.SetInt(mRecommendStoreID_Key, item.ID);
                mIsNeedUpdate = false;
            }
        }
        else
        {
            // 0 is the default when no id has been saved for this character, which leads to a
            // fresh computation below.
            int recommendId = PlayerPrefs.GetInt(mRecommendStoreID_Key, 0);
            if (recommendId > 0)
            {
                item = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetData(recommendId);
            }
            else
            {
                item = GetRecommendStore();
                if (item != null)
                {
                    PlayerPrefs.SetInt(mRecommendStoreID_Key, item.ID);
                }
            }
            
        }


        // mItem stays null until DelayInit has found the view; ShowInfo can receive a null item
        // when no tier produced one.
        if (mItem != null)
        {
            mItem.ShowInfo(item);
        }
    }

    /// <summary>
    /// Refreshes the battle copy from CharInfoSystem and picks a strategy by its size: ten or more
    /// battles use hero-type statistics, fewer use the plain hero list.
    /// </summary>
    StoreItem GetRecommendStore()
    {
        mBattleDataList.Clear();
        mBattleDataList.AddRange(cybeZo.TSingleton<CharInfoSystem>.GetInstance().GetCharBattleDatas);
        mBattleDataList.Sort((CharBattleData a, CharBattleData b) =>
        {
            // Negating the comparison sorts by CombatCreateTime descending, newest battle first.
            return a.CombatCreateTime.CompareTo(b.CombatCreateTime) * -1;
        });

        if (mBattleDataList.Count >= BATTLE_COUNT)
        {
            UpdateHeroTypeBattleDict();
            UpdateRecommendHeroTypeList();
            return RecommendByBattleCountMore10();
        }
        else
        {
            return RecommendByBattleCountLess10();
        }
    }

    /// <summary>
    /// Counts battles per RoleKeyType of the hero used; battles whose hero id has no
    /// DynamicCharactorData are skipped and not counted.
    /// </summary>
    void UpdateHeroTypeBattleDict()
    {        
        mHeroTypeBattleDict.Clear();
        for (int i = 0; i < mBattleDataList.Count; i++)
        {
            DynamicCharactorData heroData = cybeZo.TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(mBattleDataList[i].UseHeroId);
            if (heroData == null)
            {
                continue;
            }

            if (mHeroTypeBattleDict.ContainsKey(heroData.RoleKeyType))
            {
                mHeroTypeBattleDict[heroData.RoleKeyType] += 1;
            }
            else
            {
                mHeroTypeBattleDict.Add(heroData.RoleKeyType, 1);
            }           
        }
    }

    /// <summary>
    /// Example with ten battles A:4, B:4, C:2 where the newest battle used B: no type reaches 5,
    /// the maximum 4 is shared by A and B, and walking battles newest first gives [B, A]. With A:6,
    /// B:3, C:1 the first pass adds A and the method returns with [A].
    /// </summary>
    void UpdateRecommendHeroTypeList()
    {
        mRecommendHeroTypeList.Clear();
        if (mHeroTypeBattleDict.Keys.Count <= 0)
        {
            return;
        }

        // Adds only the first type, in dictionary enumeration order, whose count reaches
        // HERO_TYPE_BATTLE_COUNT.
        foreach (var key in mHeroTypeBattleDict.Keys)
        {
            if (mHeroTypeBattleDict[key] >= HERO_TYPE_BATTLE_COUNT)
            {
                mRecommendHeroTypeList.Add(key);
                break;
            }
        }

        int maxCount = 0;
        CharactorDataDefine.KeyType maxCountHeroKey = default(CharactorDataDefine.KeyType);
        // A strictly higher count restarts the tie list and an equal count joins it, so
        // maxCountHeroKey keeps the first type that reached the final maximum.
        foreach (var key in mHeroTypeBattleDict.Keys)
        {
            if (mHeroTypeBattleDict[key] == maxCount)
            {
                mSameBattleCountHeroList.Add(key);
            }
            else if (mHeroTypeBattleDict[key] > maxCount)
            {                
                maxCount = mHeroTypeBattleDict[key];
                maxCountHeroKey = key;
                mSameBattleCountHeroList.Clear();
                mSameBattleCountHeroList.Add(key);
            }        
        }

        // The first pass has already added a type with at least five battles, so the list holds
        // just that type.
        if (maxCount >= HERO_TYPE_BATTLE_COUNT)
        {
            return;
        }

        if (maxCount >= HERO_TYPE_BATTLE_COUNT2)
        {
            if (mSameBattleCountHeroList.Count > 1)
            {
                // Tied types are added in the order of their most recent battle, because
                // mBattleDataList is sorted newest first.
                for (int i = 0; i < mBattleDataList.Count; i++)
                {
                    DynamicCharactorData heroData = cybeZo.TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(mBattleDataList[i].UseHeroId);
                    if (heroData == null)
                    {
                        continue;
                    }

                    if (mSameBattleCountHeroList.Contains(heroData.RoleKeyType) && !mRecommendHeroTypeList.Contains(heroData.RoleKeyType))
                    {
                        mRecommendHeroTypeList.Add(heroData.RoleKeyType);
                    }
                }
            }
            else
            {
                if (!mRecommendHeroTypeList.Contains(maxCountHeroKey))
                {
                    mRecommendHeroTypeList.Add(maxCountHeroKey);
                }
            }

            return;
        }

        // When the top count is below HERO_TYPE_BATTLE_COUNT2, only the first type holding that
        // count is listed, without tie ordering.
        if (!mRecommendHeroTypeList.Contains(maxCountHeroKey))
        {
            mRecommendHeroTypeList.Add(maxCountHeroKey);
        }              
    }

    /// <summary>
    /// Takes the first listed hero type, picks a random hero from its pool, then draws a hero, skin
    /// or weapon for that hero up to BATTLE_COUNT times until an unowned item appears. The second
    /// listed type is tried only when the first has no unowned on-sell hero. If every draw fails,
    /// the last draw is returned, which may be null or already owned.
    /// </summary>
    StoreItem RecommendByBattleCountMore10()
    {
        // On-sell hero store items, sorted by SequenceID so the pool takes the lowest-sequence
        // heroes first.
        var dataList = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetDataListByFunc(item => item.Beloning == StoreItem.BelongingType.Hero &&
            item.OnSell == StoreItem.OnSellType.OnSell);
        if (dataList != null)
        {
            dataList.Sort((a, b) =>
            {
                return a.SequenceID.CompareTo(b.SequenceID);
            });

            // No hero type could be derived from the battles, so nothing is recommended.
            if (mRecommendHeroTypeList.Count <= 0)
            {
                return null;
            }

            StoreItem recommendStore = null;
            CharactorDataDefine.KeyType recommendHeroType = mRecommendHeroTypeList[0];
            UpdateHeroPool(dataList, recommendHeroType);
            int heroPoolIndex = RandomFromHeroPool();
            if (heroPoolIndex >= 0)
            {
                for (int i = 0; i < BATTLE_COUNT; i++)
                {
                    recommendStore = RandomStoreOfHero(mHeroPool[heroPoolIndex].ItemID);
                    if (recommendStore != null && !StoreHelper.CheckShowOwned(recommendStore.Beloning, recommendStore.ItemID))
                    {
                        break;
                    }
                }
            }
            else
            {
                if (mRecommendHeroTypeList.Count > 1)
                {
                    recommendHeroType = mRecommendHeroTypeList[1];
                    UpdateHeroPool(dataList, recommendHeroType);
                    heroPoolIndex = RandomFromHeroPool();
                    if (heroPoolIndex >= 0)
                    {
                        for (int j = 0; j < BATTLE_COUNT; j++)
                        {
                            recommendStore = RandomStoreOfHero(mHeroPool[heroPoolIndex].ItemID);
                            if (recommendStore != null && !StoreHelper.CheckShowOwned(recommendStore.Beloning, recommendStore.ItemID))
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return recommendStore;
        }

        return null;
    }

    /// <summary>
    /// Walks the sorted hero list, keeping unowned heroes whose RoleKeyType matches, and stops at
    /// HERO_USE_COUNT entries. A null list returns early and leaves the previous pool untouched.
    /// </summary>
    void UpdateHeroPool(List<StoreItem> list, CharactorDataDefine.KeyType heroType)
    {
        if (list == null)
        {
            return;
        }

        mHeroPool.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            if (StoreHelper.CheckShowOwned(list[i].Beloning, list[i].ItemID))
            {
                continue;
            }

            DynamicCharactorData heroData = cybeZo.TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(list[i].ItemID);
            if (heroData == null)
            {
                continue;
            }

            if (heroData.RoleKeyType == heroType)
            {
                mHeroPool.Add(list[i]);
            }

            if (mHeroPool.Count >= HERO_USE_COUNT)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Returns -1 for an empty pool, otherwise a uniform random index; the int overload of
    /// UnityEngine.Random.Range excludes its upper bound.
    /// </summary>
    int RandomFromHeroPool()
    {
        if (mHeroPool == null || mHeroPool.Count == 0)
        {
            return -1;
        }

        if (mHeroPool.Count == 1)
        {
            return 0;
        }

        return UnityEngine.Random.Range(0, mHeroPool.Count);
    }

    /// <summary>
    /// Draws 0 to 3: 0 or 1 returns the hero's own store item (half the draws), 3 an on-sell skin
    /// of that hero, 2 an on-sell weapon. Null comes back when the hero has no skin list or weapon
    /// array, or no store item matches.
    /// </summary>
    StoreItem RandomStoreOfHero(int heroId)
    {
        int ranNum = UnityEngine.Random.Range(0, 4);
        if (ranNum < 2)
        {
            return cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.Hero, heroId);
        }
        else if (ranNum == 3)
        {
            var skinList = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroSkinList(heroId);
            if (skinList != null)
            {
                return cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetDataByFunc(store => store.Beloning == StoreItem.BelongingType.Skin &&
                    store.OnSell == StoreItem.OnSellType.OnSell && skinList.Exists(skin => skin.ID == store.ItemID));
            }
        }
        else
        {
            int[] weapons = WeaponHelper.GetWeaponsByHeroID(heroId);
            if (weapons != null)
            {
                return cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetDataByFunc(store => store.Beloning == StoreItem.BelongingType.Weapon &&
                    store.OnSell == StoreItem.OnSellType.OnSell && Array.Exists(weapons, idx => idx == store.ItemID));
            }
        }

        return null;
    }

    /// <summary>
    /// Adds one to the count of each battle's UseHeroId; unlike the hero-type counts, heroes
    /// without DynamicCharactorData are still counted.
    /// </summary>
    void UpdateHeroUseCountDict()
    {
        for (int i = 0; i < mBattleDataList.Count; i++)
        {
            if (mHeroUseCountDict.ContainsKey(mBattleDataList[i].UseHeroId))
            {
                mHeroUseCountDict[mBattleDataList[i].UseHeroId] += 1;
            }
            else
            {
                mHeroUseCountDict.Add(mBattleDataList[i].UseHeroId, 1);
            }
        }  
    }

    /// <summary>
    /// Mirrors UpdateRecommendHeroTypeList for single hero ids: a hero with at least HERO_USE_COUNT
    /// battles is listed alone, tied top heroes with 2 to 4 battles are listed newest battle first,
    /// and otherwise the first hero holding the top count is listed.
    /// </summary>
    void UpdateRecommendHeroOfSkinOrWeaponList()
    {
        if (mHeroUseCountDict.Keys.Count <= 0)
        {
            return;
        }

        foreach (var key in mHeroUseCountDict.Keys)
        {
            if (mHeroUseCountDict[key] >= HERO_USE_COUNT)
            {
                mRecommendHeroOfSknOrWeaponList.Add(key);
                break;
            }
        }

        int maxCount = 0;
        int maxCountHeroId = 0; //出战次数最高的英雄
        foreach (var key in mHeroUseCountDict.Keys)
        {
            if (mHeroUseCountDict[key] == maxCount)
            {
                mSameHeroUseCountList.Add(key);
            }
            else if (mHeroUseCountDict[key] > maxCount)
            {
                maxCount = mHeroUseCountDict[key];
                maxCountHeroId = key;
                mSameHeroUseCountList.Clear();
                mSameHeroUseCountList.Add(key);
            }
        }

        if (maxCount >= HERO_USE_COUNT)
        {
            return;
        }

        if (maxCount >= HERO_USE_COUNT2)
        {
            if (mSameHeroUseCountList.Count > 1)
            {
                for (int i = 0; i < mBattleDataList.Count; i++)
                {
                    if (mSameHeroUseCountList.Contains(mBattleDataList[i].UseHeroId) &&
                        !mRecommendHeroOfSknOrWeaponList.Contains(mBattleDataList[i].UseHeroId))
                    {
                        mRecommendHeroOfSknOrWeaponList.Add(mBattleDataList[i].UseHeroId);
                    }
                }
            }
            else
            {
                if (!mRecommendHeroOfSknOrWeaponList.Contains(maxCountHeroId))
                {
                    mRecommendHeroOfSknOrWeaponList.Add(maxCountHeroId);
                }
            }
        }
        else
        {
            if (!mRecommendHeroOfSknOrWeaponList.Contains(maxCountHeroId))
            {
                mRecommendHeroOfSknOrWeaponList.Add(maxCountHeroId);
            }
        }
    }

    /// <summary>
    /// Tries the first listed hero's skins and weapons, and the second hero only when the first
    /// yields nothing. With no listed hero it falls back to every on-sell skin and weapon.
    /// </summary>
    StoreItem RecommendBySkinOrWeapon()
    {
        if (mRecommendHeroOfSknOrWeaponList.Count > 0)
        {
            var recommendStore = GetRecommendSkinOrWeapon(mRecommendHeroOfSknOrWeaponList[0]);
            if (recommendStore == null)
            {
                if (mRecommendHeroOfSknOrWeaponList.Count > 1)
                {
                    recommendStore = GetRecommendSkinOrWeapon(mRecommendHeroOfSknOrWeaponList[1]);
                }

                return recommendStore;
            }

            return recommendStore;
        }
        else
        {
            var skinList = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetDataListByFunc(item => (item.Beloning == StoreItem.BelongingType.Skin ||
            item.Beloning == StoreItem.BelongingType.Weapon) && item.OnSell == StoreItem.OnSellType.OnSell);
            if (skinList != null)
            {
                // Items priced in the RMB account type sort ahead of other price types; within one
                // price type, the higher discounted price comes first.
                skinList.Sort((a, b) =>
                {
                    if (a.ItemPriceType_1 == b.ItemPriceType_1)
                    {
                        return a.GetDiscountPrice_1().CompareTo(b.GetDiscountPrice_1()) * -1;
                    }

                    if (a.ItemPriceType_1 == selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.E_ACCOUNT_RMBYuan)
                    {
                        return -1;
                    }

                    return 1;
                });

                // Returns the first unowned item; if all are owned, the last item in sort order is
                // returned instead, and an empty list gives null.
                int i = 0;
                for (; i < skinList.Count; i++)
                {
                    if (StoreHelper.CheckShowOwned(skinList[i].Beloning, skinList[i].ItemID))
                    {
                        continue;
                    }

                    return skinList[i];
                }

                if (i >= skinList.Count)
                {
                    if (skinList.Count > 0)
                    {
                        return skinList[skinList.Count - 1];
                    }

                    return null;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Collects the hero's weapon ids and skin ids, then keeps on-sell store items whose ItemID is
    /// among them, ordered and chosen with the same price sort and owned fallback as
    /// RecommendBySkinOrWeapon. Example: weapons {31, 32} and skin 501 give the lookup list [31,
    /// 32, 501].
    /// </summary>
    StoreItem GetRecommendSkinOrWeapon(int heroId)
    {
        mHeroSkinAndWeaponList.Clear();
        int[] weaponIdxs = WeaponHelper.GetWeaponsByHeroID(heroId);
        mHeroSkinAndWeaponList.AddRange(weaponIdxs);
        
        var skinList = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroSkinList(heroId);
        if (skinList != null)
        {
            for(int i = 0; i < skinList.Count; i++)
            {
                mHeroSkinAndWeaponList.Add(skinList[i].ID);
            }
        }
        var storeList = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetDataListByFunc(item => mHeroSkinAndWeaponList.Contains(item.ItemID) &&
            item.OnSell == StoreItem.OnSellType.OnSell);
        if (storeList != null)
        {
            storeList.Sort((a, b) =>
            {
                if (a.ItemPriceType_1 == b.ItemPriceType_1)
                {
                    return a.GetDiscountPrice_1().CompareTo(b.GetDiscountPrice_1()) * -1;
                }

                if (a.ItemPriceType_1 == selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.E_ACCOUNT_RMBYuan)
                {
                    return -1;
                }

                return 1;
            });

            int i = 0;
            for (; i < storeList.Count; i++)
            {
                if (StoreHelper.CheckShowOwned(storeList[i].Beloning, storeList[i].ItemID))
                {
                    continue;
                }

                return storeList[i];
            }

            if (i >= storeList.Count)
            {
                if (storeList.Count > 0)
                {
                    return storeList[storeList.Count - 1];
                }

                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// 出战次数小于10的推荐策略
    /// </summary>
    /// <returns></returns>
    StoreItem RecommendByBattleCountLess10()
    {
        // Only on-sell heroes priced in the RMB account type are candidates; after sorting by
        // SequenceID the first unowned one wins, and if all are owned the highest-sequence hero is
        // returned.
        var list = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetDataListByFunc(item => item.Beloning == StoreItem.BelongingType.Hero && 
            item.ItemPriceType_1 == selneRo.Project.Assets.Scripts.DataManager.UserData.USERDATETYPE.E_ACCOUNT_RMBYuan && item.OnSell == StoreItem.OnSellType.OnSell);
        if (list != null)
        {
            list.Sort((a, b) =>
            {
                return a.SequenceID.CompareTo(b.SequenceID);
            });
            int i = 0;
            for (; i < list.Count; i++)
            {
                if (StoreHelper.CheckShowOwned(list[i].Beloning, list[i].ItemID))
                {
                    continue;
                }

                return list[i];
            }

            if (i >= list.Count)
            {
                if (list.Count > 0)
                {
                    return list[list.Count - 1];
                }

                return null;
            }
        }

        return null;
    }    
}
