using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using galvaTra.Audio;
using selneRo.DataManager.Talent;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

/// <summary>
/// Base of the talent screens: shows one hero's talent slots, the selected talent's name, text
/// and cost, the hero's stars and talent stones, and the state of each talent row (star level)
/// for the row frames. The screen that derives from it says which hero info to show.
/// </summary>
public class HeroTalentDisplay : NGUIBasePanel
{
    public const int MAX_STARS_COUNT = 5;
    public const string LUA_PARAM_TALENT_ACTIVE_AUDIO = "TALENT_ACTIVE_AUDIO_";
    public const string LUA_PARAM_TALENT_ACTIVE_FAIL_AUDIO = "TALENT_ACTIVE_FAIL_AUDIO";

    /// <summary>The hero shown.</summary>
    public int heroID { get; private set; }

    protected GameObject[] mTalentItemObjs;
    protected TalentItem[] mTalentItems = new TalentItem[0];
    protected GameObject[] mHeroStars;
    protected UILabel mHeroName;
    protected UILabel mTalentName;
    protected UILabel mTalentDesc;
    protected UILabel mTalentStoneCount;
    protected UILabel mActiveDepleteNum;

    /// <summary>
    /// Each talent row (star level) of the shown hero and its state: Actived (a talent of the
    /// row is on), CanActived (open and affordable), NoCondition (open, too few stones) or
    /// BeLocking.
    /// </summary>
    protected Dictionary<int, HeroTalentState> mHeroTalentRankState = new Dictionary<int, HeroTalentState>();

    private HeroTalentInfo mShownInfo;

    protected override void Initialize()
    {
        base.Initialize();
        Init();
    }

    /// <summary>
    /// Reads the widgets from the placeholder; runs once, from Awake.
    /// </summary>
    protected new virtual void Init()
    {
        XDataHeroTalentDisplay data = GetComponent<XDataHeroTalentDisplay>();
        if (data == null)
        {
            return;
        }
        mTalentItemObjs = data.talentItems;
        mHeroStars = data.heroStars;
        mHeroName = data.heroName;
        mTalentName = data.talentName;
        mTalentDesc = data.talentDesc;
        mTalentStoneCount = data.talentStoneCount;
        mActiveDepleteNum = data.activeDepleteNum;
    }

    /// <summary>
    /// Takes the talent slots' components; they are bound to the slots after the panel wakes, so
    /// this runs a frame later.
    /// </summary>
    protected void DelayInitComponent()
    {
        if (mTalentItemObjs == null)
        {
            return;
        }
        mTalentItems = new TalentItem[mTalentItemObjs.Length];
        for (int i = 0; i < mTalentItemObjs.Length; i++)
        {
            mTalentItems[i] = mTalentItemObjs[i] != null ? mTalentItemObjs[i].GetComponent<TalentItem>() : null;
        }
    }

    /// <summary>
    /// Shows a hero: its name, and its talents in their slots (slot = the talent's Position).
    /// </summary>
    protected void OnDisplay(int heroId)
    {
        heroID = heroId;
        mShownInfo = null;

        var heroData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroId);
        if (mHeroName != null && heroData != null)
        {
            mHeroName.text = heroData.Name;
        }

        List<TalentData> dataList = TSingleton<TalentDataManager>.GetInstance().GetDataListByHeroID(heroId);
        for (int i = 0; i < dataList.Count; i++)
        {
            int pos = dataList[i].Position;
            if (pos <= 0 || pos > mTalentItems.Length || mTalentItems[pos - 1] == null)
            {
                continue;
            }
            mTalentItems[pos - 1].UpdateTalentItemInfo(dataList[i].TalentID, HeroTalentState.Lock);
        }
        _ShowStoneCount(0);
    }

    /// <summary>
    /// Shows the hero's talent states and stones; without info the slots keep what they show.
    /// </summary>
    protected void UpdateHeroTalentInfo(HeroTalentInfo info)
    {
        mShownInfo = info;
        if (info == null)
        {
            _ShowStoneCount(0);
            return;
        }
        _ShowStoneCount(info.TalentStoneTotalCount);
        for (int i = 0; i < mTalentItems.Length; i++)
        {
            TalentItem item = mTalentItems[i];
            if (item != null)
            {
                item.UpdateTalentItemInfo(item.talentID, info.GetTalentState(item.talentID));
            }
        }
    }

    /// <summary>
    /// The talent to select first: the first that can be activated; else the last one on; else
    /// the first slot's; 0 without slots.
    /// </summary>
    protected int DefaultSelectTalentID(HeroTalentInfo info)
    {
        int talentId = 0;
        for (int i = 0; i < mTalentItems.Length; i++)
        {
            TalentItem item = mTalentItems[i];
            if (item == null || item.talentID <= 0)
            {
                continue;
            }
            HeroTalentState state = info != null ? info.GetTalentState(item.talentID) : HeroTalentState.Lock;
            if (state == HeroTalentState.CanActived)
            {
                return item.talentID;
            }
            if (state == HeroTalentState.Actived || talentId == 0)
            {
                talentId = item.talentID;
            }
        }
        return talentId;
    }

    /// <summary>
    /// Marks the talent as selected (a talent that is on keeps its look).
    /// </summary>
    protected void OnSelectTalentItem(int talentId, HeroTalentState state)
    {
        TalentItem item = GetTalentItemByTalentID(talentId);
        if (item != null)
        {
            item.UpdateTalentItemInfo(talentId, state == HeroTalentState.Actived ? state : HeroTalentState.Selected);
        }
    }

    /// <summary>
    /// Every slot shows its state; the current talent shows as selected unless it is on.
    /// </summary>
    protected void UpdateAllTalentItemState(int curTalentId, HeroTalentInfo info)
    {
        for (int i = 0; i < mTalentItems.Length; i++)
        {
            TalentItem item = mTalentItems[i];
            if (item == null)
            {
                continue;
            }
            HeroTalentState state = info != null ? info.GetTalentState(item.talentID) : HeroTalentState.Lock;
            if (item.talentID == curTalentId && state != HeroTalentState.Actived)
            {
                state = HeroTalentState.Selected;
            }
            item.UpdateTalentItemInfo(item.talentID, state);
        }
    }

    /// <summary>
    /// The talent's name, text and cost (hidden as "????" while the talent is not open).
    /// </summary>
    protected void ShowTalentInfo(int talentId)
    {
        TalentData data = TSingleton<TalentDataManager>.GetInstance().GetDataByTalentID(talentId);
        if (data == null)
        {
            return;
        }
        if (mTalentName != null)
        {
            mTalentName.text = data.Name;
        }
        if (mTalentDesc != null)
        {
            mTalentDesc.text = data.Description;
        }
        if (mActiveDepleteNum != null)
        {
            mActiveDepleteNum.text = data.IsOpen ? data.DepleteCount.ToString() : "????";
        }
    }

    /// <summary>
    /// Whether the hero has the talent stones the talent costs.
    /// </summary>
    protected bool CheckIsFillActiveCondition(HeroTalentInfo info, int talentId)
    {
        if (info == null)
        {
            return false;
        }
        return info.TalentStoneTotalCount >= TSingleton<TalentDataManager>.GetInstance().GetDepleteCountByTalentID(talentId);
    }

    protected TalentItem GetTalentItemByTalentID(int talentId)
    {
        for (int i = 0; i < mTalentItems.Length; i++)
        {
            if (mTalentItems[i] != null && mTalentItems[i].talentID == talentId)
            {
                return mTalentItems[i];
            }
        }
        return null;
    }

    protected void SetActiveTalentEffect(TalentItem item)
    {
        if (item != null)
        {
            item.SetActiveEffect(true);
        }
    }

    /// <summary>
    /// The sound of activating a talent of that star level, or the failure sound; the sounds are
    /// the global parameters TALENT_ACTIVE_AUDIO_n and TALENT_ACTIVE_FAIL_AUDIO.
    /// </summary>
    protected void PlayActiveAudio(int talentId, bool bActive)
    {
        string key = LUA_PARAM_TALENT_ACTIVE_FAIL_AUDIO;
        if (bActive)
        {
            TalentData data = TSingleton<TalentDataManager>.GetInstance().GetDataByTalentID(talentId);
            if (data == null)
            {
                return;
            }
            key = LUA_PARAM_TALENT_ACTIVE_AUDIO + data.Cluster;
        }
        int audioId = 0;
        if (TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(key, ref audioId) && audioId > 0)
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(audioId);
        }
    }

    /// <summary>
    /// The hero's stars: one a talent that is on, at most five.
    /// </summary>
    protected int GetHeroStars(HeroTalentInfo info)
    {
        if (info == null)
        {
            return 0;
        }
        return Mathf.Min(info.ActivedTalentList.Count, MAX_STARS_COUNT);
    }

    /// <summary>
    /// Shows that many stars; with bEffect the last one plays its effect.
    /// </summary>
    protected void SetHeroStarsCount(int count, bool bEffect)
    {
        if (mHeroStars == null)
        {
            return;
        }
        for (int i = 0; i < mHeroStars.Length; i++)
        {
            if (mHeroStars[i] == null)
            {
                continue;
            }
            mHeroStars[i].SetActive(i < count);
            Transform effect = mHeroStars[i].transform.Find("Effect");
            if (effect != null)
            {
                effect.gameObject.SetActive(bEffect && i == count - 1);
            }
        }
    }

    /// <summary>
    /// Works out the state of each of the hero's talent rows from the info last shown.
    /// </summary>
    protected void UpdateHeroTalentRankState(int heroId)
    {
        mHeroTalentRankState.Clear();
        HeroTalentInfo info = mShownInfo;
        if (info == null || info.heroID != heroId)
        {
            info = new HeroTalentInfo();
            info.heroID = heroId;
        }
        List<TalentData> dataList = TSingleton<TalentDataManager>.GetInstance().GetDataListByHeroID(heroId);
        for (int i = 0; i < dataList.Count; i++)
        {
            TalentData data = dataList[i];
            HeroTalentState state = info.GetTalentState(data.TalentID);
            HeroTalentState rowState;
            // NoCondition is also the state of a talent whose row already has another one on.
            if (state == HeroTalentState.Actived || state == HeroTalentState.NoCondition)
            {
                rowState = HeroTalentState.Actived;
            }
            else if (state == HeroTalentState.CanActived)
            {
                rowState = info.TalentStoneTotalCount >= data.DepleteCount ? HeroTalentState.CanActived : HeroTalentState.NoCondition;
            }
            else
            {
                rowState = HeroTalentState.BeLocking;
            }

            HeroTalentState known;
            if (!mHeroTalentRankState.TryGetValue(data.Cluster, out known) || _RowRank(rowState) > _RowRank(known))
            {
                mHeroTalentRankState[data.Cluster] = rowState;
            }
        }
    }

    /// <summary>Which row state wins when the row's talents differ (an affordable one over a dear one).</summary>
    private static int _RowRank(HeroTalentState state)
    {
        if (state == HeroTalentState.Actived)
            return 3;
        if (state == HeroTalentState.CanActived)
            return 2;
        if (state == HeroTalentState.NoCondition)
            return 1;
        return 0;
    }

    private void _ShowStoneCount(int count)
    {
        if (mTalentStoneCount != null)
        {
            mTalentStoneCount.text = count.ToString();
        }
    }
}
