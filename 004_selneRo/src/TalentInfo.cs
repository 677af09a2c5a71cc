/*
 * Shows a row of talent slots, the selected talent's name and description, and up to five
 * star-level frames tinted by talent state. Awake pulls slot objects, labels, frames and alpha
 * values from an optional XDataTalentInfo, adding a TalentItem to any slot that lacks one, then
 * hooks each slot's click. ShowTalentInfo places talents by their one-based Position.
 * SetTalentItemsState reapplies states to the ids the slots already hold, and
 * DefaultSelectedTalentItem reads those stored states to choose the highlighted slot, so each call
 * depends on what the previous one left in the slots.
 */
using System.Collections.Generic;
using cybeZo;
using UnityEngine;
using selneRo.DataManager.Talent;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.UIDataManager;

public class TalentInfo : MonoBehaviour
{
    /// <summary>
    /// Frames are indexed by star level minus one, so SetFrameState covers levels 1 to 5.
    /// </summary>
    private const int MAX_STARS_COUNT = 5;                  //这里的星级最大星数为5

    TalentItem[]    talentItems;

    UILabel         TalentName;
    UILabel         TalentDesc;

    UIWidget[]      TalentFrames;

    public delegate void OnTalentItemHandler(TalentItem item);
    /// <summary>
    /// Raised after the name and description labels have been updated for the clicked slot.
    /// </summary>
    public event OnTalentItemHandler OnClickTalentItem;//点击天赋槽位事件

    /// <summary>
    /// Defaults used when no XDataTalentInfo is present; otherwise Awake overwrites all four.
    /// </summary>
    float           ActivedAlpha = 0.15f;
    float           CanActivedApha = 0.8f;
    float           FutureActivedAlpha = 0.4f;
    float           LockAlpha = 0.4f;

    void Awake()
    {
        XDataTalentInfo data = GetComponent<XDataTalentInfo>();
        if (data != null)
        {
            this.enabled = data.enabled;
            //天赋格子
            talentItems = new TalentItem[data.talentItems.Length];
            // A slot without a TalentItem gets one added, so every entry in talentItems is
            // non-null.
            for (int i=0, count = data.talentItems.Length; i<count; i++)
            {
                talentItems[i] = data.talentItems[i].GetComponent<TalentItem>();
                if (talentItems[i]==null)
                {
                    talentItems[i] = data.talentItems[i].gameObject.AddComponent<TalentItem>();
                }
            }

            //天赋名称，描述
            TalentName = data.TalentName;
            TalentDesc = data.TalentDesc;

            //天赋底框
            TalentFrames = data.TalentFrames;

            //天赋透明度值
            ActivedAlpha = data.ActivedAlpha;
            CanActivedApha = data.CanActivedApha;
            FutureActivedAlpha = data.FutureActivedAlpha;
            LockAlpha = data.LockAlpha;
        }

        Init();
    }

    void Init()
    {
        _InitListener();
    }

    void _InitListener()
    {
        //天赋子项添加点击事件
        if(talentItems!=null)
        {
            for (int i = 0, count = talentItems.Length; i < count; i++)
            {
                UIEventListener.Get(talentItems[i].gameObject).onClick = _OnClickTalentItem;
            }
        }
    }

    #region Logic

    /// <summary>
    /// 根据天赋ID显示天赋基本信息
    /// </summary>
    /// <param name="list"></param>
    public void ShowTalentInfo(List<TalentData> list)
    {
        if(list == null)
        {
            Debug.LogError("The list of TalentData is Null");
            return;
        }

        //天赋子项显示天赋图标信息
        if(talentItems!=null)
        {
            // Position is one-based: position 1 fills slot 0. Positions of 0 or less, or above the
            // slot count, are skipped, and slots not named in the list keep their previous talent.
            for (int i = 0, count = list.Count; i < count; i++)
            {
                int pos = list[i].Position;
                if (pos > talentItems.Length || pos <= 0)
                {
                    continue;
                }

                talentItems[pos - 1].UpdateTalentItemInfo(list[i].TalentID);
            }
        }
    }

    public void SetTalentItemsState(HeroTalentInfo heroTalentInfo)
    {
        if (heroTalentInfo == null)
        {
            Debug.LogError("The HeroTalentInfo is Null");
            return;
        }

        if(talentItems!=null)
        {
            for (int i = 0, count = talentItems.Length; i < count; i++)
            {
                // Reads the id the slot already holds, so talents must have been placed first; a
                // slot still at id 0 is ignored by UpdateTalentItemInfo.
                int talentId = talentItems[i].talentID;

                HeroTalentState state = heroTalentInfo.GetTalentState(talentId);
                talentItems[i].UpdateTalentItemInfo(talentId, state);
            }
        }
    }

    /// <summary>
    /// 设置底框状态
    /// 底框状态应该分两种状态，一是天赋带来的底框状态，也就是激活状态，可激活状态，未解锁状态，二是当前英雄的底框状态，只有两种状态，解锁和未解锁状态
    /// </summary>
    /// <param name="starLv"></param>
    /// <param name="state"></param>
    public void SetFrameState(int starLv, HeroTalentState state)
    {
        // Star level 3 tints TalentFrames[2]. NotMaxCondition and any other state not listed give
        // alpha 0.
        if (starLv <= MAX_STARS_COUNT)
        {
            float fAlpha = 0;
            if (state == HeroTalentState.Actived)
            {
                fAlpha = ActivedAlpha;
            }
            else if (state == HeroTalentState.CanActived)
            {
                fAlpha = CanActivedApha;
            }
            else if (state == HeroTalentState.NoCondition)
            {
                fAlpha = FutureActivedAlpha;
            }
            else if (state == HeroTalentState.BeLocking)
            {
                fAlpha = LockAlpha;
            }
            else if (state == HeroTalentState.NormalState)
            {
                fAlpha = LockAlpha;
            }
            TalentFrames[starLv - 1].alpha = fAlpha;
        }
    }
    #endregion


    #region Invoke

    /// <summary>
    /// The labels are updated before OnClickTalentItem fires, so subscribers see the new text
    /// already shown.
    /// </summary>
    void _OnClickTalentItem(GameObject go)
    {
        TalentItem item = go.GetComponent<TalentItem>();
        if(item!=null)
        {
            int talenId = item.talentID;

            //显示天赋信息
            SetTalentInfo(talenId);

            if(OnClickTalentItem!=null)
            {
                OnClickTalentItem(item);
            }
        }
    }

    /// <summary>
    /// 设置天赋信息
    /// </summary>
    /// <param name="talentId"></param>
    public void SetTalentInfo(int talentId)
    {
        // An unknown id leaves both labels unchanged.
        TalentData data = TSingleton<TalentDataManager>.GetInstance().GetDataByTalentID(talentId);
        if(data!=null)
        {
            if(TalentName)
            {
                TalentName.text = string.Format("{0}", data.Name);
            }

            if(TalentDesc)
            {
                TalentDesc.text = string.Format("{0}",data.Description);
            }
        }
    }

    /// <summary>
    /// 修改当前槽位状态
    /// </summary>
    /// <param name="talentId"></param>
    /// <param name="state"></param>
    public void SetTalentItemState(int talentId, HeroTalentState state)
    {
        // Only the first slot holding the id is updated.
        for (int i = 0, count = talentItems.Length; i < count; i++)
        {
            if (talentItems[i].talentID==talentId)
            {
                talentItems[i].UpdateTalentItemInfo(talentId, state);
                break;
            }
        }
    }

    /// <summary>
    /// 默认选中一个天赋，第一个槽位的天赋
    /// </summary>
    public void DefaultSelectedTalentItem()
    {
        if(talentItems!=null)
        {
            if(talentItems.Length>0)
            {
                int talentId = 0;
                // Walks the slots in order. Actived slots are redrawn and remembered, but the walk
                // goes on; the first NormalState or CanActived slot is highlighted and stops it.
                // With Actived, Actived, CanActived the third is selected; if all are Actived the
                // last one's text is shown without a highlight; if none match, talentId stays 0.
                for (int i=0, count = talentItems.Length; i<count; i++)
                {
                    //槽位内容显示,带选中框
                    TalentItem item = talentItems[i];
                    int id = item.talentID;
                    HeroTalentState state = item.CurrentTalentState;
                    if (state == HeroTalentState.NormalState)
                    {
                        item.UpdateTalentItemInfo(id, HeroTalentState.BeSelectedState);
                        talentId = id;
                        break;
                    }
                    else if (state == HeroTalentState.Actived)
                    {
                        item.UpdateTalentItemInfo(id, state);
                        talentId = id;
                        continue;
                    }
                    else if (state == HeroTalentState.CanActived)
                    {
                        item.UpdateTalentItemInfo(id, HeroTalentState.BeSelectedState);
                        talentId = id;
                        break;
                    }
                }

                //槽位天赋信息
                SetTalentInfo(talentId);
            }
        }
    }
    #endregion
}
