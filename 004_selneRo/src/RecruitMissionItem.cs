/*
 * Shows one recruit task as a row with its title, reward icons, progress and buttons. Awake copies
 * the widget references from an XDataRecruitMissionItem component on the same object, then finds
 * the progress label and the day and week tags by child path and attaches the click handlers. The
 * list calls ShowItemInfo with a task's info, which rebuilds the reward icons, picks the button
 * state and stores the ID and jump type for later clicks. The claim button sends a reward request
 * for the stored ID. The go button jumps to another screen, plays a sound chosen by jump type and
 * can open a purchase panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others.RecruitTaskSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;

public class RecruitMissionItem : MonoBehaviour
{
    public int ID
    {
        get;
        private set;
    }
    public RecruitTaskData activityData
    {
        get;
        private set;
    }
    /// <summary>
    /// Sound ids for the go button. OnClickJump picks one of these by the stored jump type.
    /// </summary>
    private int mDefaultAudio;
    private int mJumpModeAudio;
    private int mJumpFusionAudio;
    private int mJumpStoreAudio;
    private UILabel mTitleLabel;
    private UILabel awardDes;
    private Transform[] mAwardPosTrans;
    private GameObject mGotObj;
    private GameObject mCanGetObj;
    private GameObject mGoObj;  
    private UISlider sdProgressBar;
    private GameObject objEverydayTag;
    private GameObject objweekdayTag;
    private UILabel mGoButtonLabel;
    private UILabel mStateLabel;
    private ButtonJumpType mJumpType;
    private UITable mTable;

    private RecruitTaskItemInfo mInfo;

    void Awake()
    {
        // Every widget reference comes from this component. Without it the fields stay unset, and
        // InitComponent can still fill the labels and tags found by path.
        XDataRecruitMissionItem data = GetComponent<XDataRecruitMissionItem>();
        if (data != null)
        {
            enabled = data.enabled;
            mTitleLabel = data.title;
            mAwardPosTrans = data.awardsPos;
            mGotObj = data.got;
            mCanGetObj = data.canGet;
            mGoObj = data.go;
            mJumpModeAudio = data.jumpModeAudio;
            mJumpFusionAudio = data.jumpFusionAudio;
            mJumpStoreAudio = data.jumpStoreAudio;
            mDefaultAudio = data.defaultAudio;
            awardDes = data.awardDes;
            sdProgressBar = data.sdProgressBar;
        }

        // Runs whether or not the data component exists.
        Init();
    }

    void Init()
    {
        InitComponent();
        InitButtonEvent();
    }

    void InitComponent()
    {
        // Paths are relative to this item's root. A child that is missing leaves its field null.
        Transform trans = transform;
        //progress
        Transform tran = trans.Find("Process/Label");
        if (tran)
        {
            mStateLabel = tran.GetComponent<UILabel>();
        }

        //go          
        if (mGoObj != null)
        {
            tran = mGoObj.transform.Find("Label");
            if (tran)
            {
                mGoButtonLabel = tran.GetComponent<UILabel>();
            }
        }

        tran = trans.FindChild("Mark_Day");
        if (tran)
        {
            objEverydayTag = tran.gameObject;
        }
        tran = trans.FindChild("Mark_Week");
        if (tran)
        {
            objweekdayTag = tran.gameObject;
        }
    }

    void InitButtonEvent()
    {
        if (mCanGetObj)
        {
            // Assigning onClick replaces any earlier handler instead of adding another, so running
            // Init again does not make one click fire twice.
            UIEventListener.Get(mCanGetObj).onClick = OnClickGetAward;
        }
        if (mGoObj)
        {
            UIEventListener.Get(mGoObj).onClick = OnClickJump;
        }
    }

    /// <summary>
    /// Can be called again with new info. Each call clears and rebuilds the rewards and resets
    /// every button, so nothing from an earlier task stays visible. A null info is logged and
    /// leaves the item as it was.
    /// </summary>
    public void ShowItemInfo(RecruitTaskItemInfo info)
    {
        if (null == info)
        {
            Debug.LogError("The limited charge info is null!");
            return;
        }
        mInfo = info;
        ID = info.ID;
        activityData = info.data;
        if (info.data != null)
        {
            if (mTitleLabel)
            {
                // Literal backslash-n pairs in the configured text become real line breaks before
                // the language lookup.
                mTitleLabel.text = UIStringHelper.GetLanguageString(info.data.description.Replace("\\n", "\n"));
            }
            
            if (mGoButtonLabel)
            {
                mGoButtonLabel.text = EnumHelper.OperatorActivityItemButtonDesc(info.data.buttonJumpType);
            }

            SetItemAwards(info.data.awardList);

            SetButtonState(info.isGotAward, info.finishNum, info.data.conditionCount);

            SetItemTag((RecruitTaskType)info.data.taskType);

            mJumpType = info.data.buttonJumpType; 
        }
        // Unity cannot start a coroutine on an inactive GameObject, so an item that is hidden
        // skips the layout refresh.
        if (gameObject.activeSelf)
        {
            StartCoroutine(FreshItemUI());
        }
    }

    /// <summary>
    /// Refreshes the layout at the end of this frame, after the new reward children exist, and once
    /// more one second later.
    /// </summary>
    IEnumerator FreshItemUI()
    {
        yield return new WaitForEndOfFrame();
        UIHelper.FreshUI(transform);
        yield return new WaitForSeconds(1.0f);
        UIHelper.FreshUI(transform);
    }

    /// <summary>
    /// Hides all four widgets first, then turns on exactly one state. A claimed task shows "got".
    /// If finishNum is at least conditionNum it shows "can get". Otherwise it shows "go" with
    /// progress, for example 3 of 5 gives the label "3/5" and a bar value of 0.6.
    /// </summary>
    void SetButtonState(bool bGotAward, int finishNum, int conditionNum)
    {
        if (mGoObj)
        {
            mGoObj.SetActive(false);
        }
        if (mGotObj)
        {
            mGotObj.SetActive(false);
        }
        if (mCanGetObj)
        {
            mCanGetObj.SetActive(false);
        }
        if (mStateLabel)
        {
            mStateLabel.cachedGameObject.SetActive(false);
        }

        if (bGotAward)
        {
            if (mGotObj)
            {
                mGotObj.SetActive(true);
            }
        }
        else
        {
            if (finishNum >= conditionNum)
            {
                if (mCanGetObj)
                {
                    mCanGetObj.SetActive(true);
                }
            }
            else
            {
                if (mGoObj)
                {
                    mGoObj.SetActive(true);
                }             
                if (mStateLabel)
                {
                    mStateLabel.text = string.Format("{0}/{1}", finishNum, conditionNum);
                    sdProgressBar.value = finishNum / (float)conditionNum;
                    mStateLabel.cachedGameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Variant that takes a ready-made claimable flag. It never shows the go button or the progress
    /// label.
    /// </summary>
    void SetButtonState(bool bGotAward, bool bCanGet)
    {
        if (mGoObj)
        {
            mGoObj.SetActive(false);
        }
        if (mGotObj)
        {
            mGotObj.SetActive(false);
        }
        if (mCanGetObj)
        {
            mCanGetObj.SetActive(false);
        }
        if (mStateLabel)
        {
            mStateLabel.cachedGameObject.SetActive(false);
        }

        if (bGotAward)
        {
            if (mGotObj)
            {
                mGotObj.SetActive(true);
            }
        }
        else
        {
            if (mCanGetObj)
            {
                mCanGetObj.SetActive(true);
            }    
        }
    }

    /// <summary>
    /// Rewards fill the slots in list order, and posIdx always equals i. With 4 rewards and 3
    /// slots, the fourth reward is not shown.
    /// </summary>
    void SetItemAwards(IList<OperatorActivityAward> list)
    {
        ClearAwardItem();
        int posIdx = -1;
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            posIdx++;
            if (posIdx < mAwardPosTrans.Length)
            {
                AddAwardItem(mAwardPosTrans[posIdx], list[i]);
            }
        }
        Reposition();
    }

    /// <summary>
    /// The icon is added only when both the prefab and the slot exist. The shared description label
    /// is updated even when the icon is not.
    /// </summary>
    void AddAwardItem(Transform root, OperatorActivityAward data)
    {
	    int id = data.itemID;
        int count = data.itemCount;
        // endTime is in seconds and is rounded up to whole days. For example, 90000 / 86400 =
        // 1.04, which becomes 2. An endTime of 0 or less gives no suffix.
        string timeLimitedStr = data.endTime <= 0 ? string.Empty : "[fff183](" + Mathf.CeilToInt(data.endTime * 1f / 86400) + " " + UIStringHelper.GetUIStringInfo(740) + ")";
        GameObject awardPrefb = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.SMALL, id);
        if (null != awardPrefb && null != root)
        {
            GameObject itemObj = NGUITools.AddChild(root.gameObject, awardPrefb);
            if (null != itemObj)
            {
                itemObj.SetActive(true);
                BaseAward baseAwardObj = itemObj.GetComponent<BaseAward>();
                if (null != baseAwardObj)
                {
                    BattleProp prop = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(id);
                    // The day suffix appears only for a positive endTime on a known prop whose
                    // class is not TimeLimitedPacket.
                    if (data.endTime > 0 && null != prop && prop.ClassType != selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.TimeLimitedPacket)
                    {
                        baseAwardObj.ShowItemInfo(id, count, timeLimitedStr);
                    }
                    else
                    {
                        baseAwardObj.ShowItemInfo(id, count);
                    }
                    baseAwardObj.SetShow(false);
                }
            }
        }

        // awardDes is one label shared by every reward, so each call overwrites it and the last
        // reward placed decides the text. A count of 5 gives "+5". A count of 0 or less shows the
        // prop's description.
        if (awardDes != null)
        {
            if (count > 0)
            {
                awardDes.text = "+" + count;
            }
            else
            {
                var prop = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(id);
                awardDes.text = prop.Description;
            }
        }
    }

    void OnClickGetAward(GameObject go)
    {
        // Only sends the request. The buttons change only when ShowItemInfo is called again with
        // new info.
        cybeZo.TSingleton<RecruitTaskSystem>.GetInstance().recruitTaskMgr.RequestGetAward(ID);
    }

    void OnClickJump(GameObject go)
    {
        // The jump happens before the sound plays and before ShowTips runs.
        OperatorActivityPanel.QuickJumpPanel(mJumpType, null);

        int audioId = 0;
        // Store and JumpToBuyItem share the store sound. Any other type uses the default sound.
        switch (mJumpType)
        {
            case ButtonJumpType.Mode:
                audioId = mJumpModeAudio;
                break;
            case ButtonJumpType.Fusion:
                audioId = mJumpFusionAudio;
                break;
            case ButtonJumpType.Store:
            case ButtonJumpType.JumpToBuyItem:
                audioId = mJumpStoreAudio;
                break;
            default:
                audioId = mDefaultAudio;
                break;
        }
        cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(audioId);

        ShowTips();
    }

    private void ShowTips()
    {
        // Runs only for JumpToBuyItem. It looks up the task's condition item in the recruit store
        // and does nothing when that item is not found.
        if(null != activityData && activityData.buttonJumpType == ButtonJumpType.JumpToBuyItem)
        {
            var data = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.RecruitTaleStore, activityData.conditionItemID);
            if(null != data)
            {
                StoreMenuPanel.CallBuyItemPanel(data.Beloning, data.ItemID, data.ID);
            }
        }
    }

    void SetItemTag(RecruitTaskType type)
    {
        // Each tag is on only for its matching type. Any other task type hides both tags.
        objEverydayTag.SetActive(type == RecruitTaskType.EveryDay);
        objweekdayTag.SetActive(type == RecruitTaskType.EveryWeek);
    }

    void ClearAwardItem()
    {
        for (int i = 0, imax = mAwardPosTrans.Length; i < imax; i++)
        {
            DestroyOldAward(mAwardPosTrans[i]);
        }
    }

    /// <summary>
    /// DestroyImmediate removes a child at once and shifts the indices after it. Going from the
    /// last child to the first keeps the remaining indices valid.
    /// </summary>
    void DestroyOldAward(Transform root)
    {
        if (null != root)
        {
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(root.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Asks the table to lay out again on its next update. Does nothing while mTable is null.
    /// </summary>
    void Reposition()
    {
        if (null != mTable)
        {
            mTable.repositionNow = true;
        }
    }
}
