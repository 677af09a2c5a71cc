/*
 * Drives one row of an operator activity list. Awake copies references and audio IDs from an
 * XDataOperatorActivityItem on the same object, then caches child widgets and wires the claim and
 * jump buttons. ShowItemInfo is called on each refresh: it stores the info, fills the title and
 * button text, rebuilds award icons in fixed slots and picks a button state (jump with progress,
 * claim, or claimed). UpdateButtonState and CheckPreheatState read the stored mInfo, so
 * ShowItemInfo must run before them. A click either queues the awards and requests the claim by
 * ID, or jumps elsewhere with a sound and an optional tip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using selneRo.GameLogic;
using selneRo.GameLogic.Others;
using selneRo.DataManager;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.GameStrategy;
using selneRo.Project.Helper;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.UIScript;

public class OperatorActivityItem : MonoBehaviour
{
    /// <summary>
    /// Alpha used to dim the whole row once its award is claimed, and to dim the claim button when
    /// it cannot be used yet.
    /// </summary>
    const float mGotAlpha = 0.4f;

    /// <summary>
    /// Audio IDs played by OnClickJump; they stay 0 unless the XData component supplies them.
    /// </summary>
    int mDefaultAudio = 0;
    int mJumpModeAudio = 0;
    int mJumpFusionAudio = 0;
    int mJumpStoreAudio = 0;

    #region UI_Variables
    UILabel mTitleLabel;
    Transform[] mAwardPosTrans;
    GameObject mGotObj;
    GameObject mCanGetObj;
    GameObject mGoObj;
    GameObject mRoot;

    UILabel mGoButtonLabel;
    UILabel mStateLabel;
    UIWidget mWgt;
    /// <summary>
    /// Copied from the data in ShowItemInfo and read by OnClickJump to choose the target screen and
    /// the sound.
    /// </summary>
    ButtonJumpType mJumpType = ButtonJumpType.Default;
    UITable mTable;
    UIWidget mGetBtnWgt;
    Collider mGetBtnCollider = null;
    UILabel mGotLb = null;
    #endregion

    OperatorActivityItemInfo mInfo;
    bool mIsValid = true;

    #region Properies
    public int ID{ get; private set; }
    public OperatorActivityData activityData { get; private set; }
    #endregion

    #region Mono_Functions
    void Awake()
    {
        // Serialized references come from this data component; if it is missing, the UI fields
        // stay null and every later step skips them through its null checks.
        XDataOperatorActivityItem data = GetComponent<XDataOperatorActivityItem>();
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
            mRoot = data.root;
        }
        // Must follow the copy above, because InitComponent and InitButtonEvent look up children
        // of mGoObj, mRoot, mCanGetObj and mGotObj.
        Init();
    }

    #endregion
    
    #region UI_Functions
    void Init()
    {
        InitComponent();
        InitButtonEvent();
    }

    void InitComponent()
    {
        Transform trans = transform;
        // The progress label, shown as "finished/required", lives on a child named "Number".
        Transform t = trans.Find("Number");
        if (t)
        {
            mStateLabel = t.GetComponent<UILabel>();
        }

        if (mGoObj != null)
        {
            t = mGoObj.transform.Find("Label");
            if (t)
            {
                mGoButtonLabel = t.GetComponent<UILabel>();
            }
        }
        if (trans)
        {
            mWgt = trans.GetComponent<UIWidget>();
        }
        if (mRoot)
        {
            mTable = mRoot.GetComponent<UITable>();
        }
        if (mCanGetObj)
        {
            mGetBtnWgt = mCanGetObj.GetComponent<UIWidget>();
            // The collider is cached so the time-window variant of SetButtonState can disable
            // clicks while leaving the button visible.
            mGetBtnCollider = mCanGetObj.collider;
        }
        if (mGotObj)
        {
            mGotLb = UITools.GetUIComponent<UILabel>(mGotObj.transform, "Label");
        }
    }

    /// <summary>
    /// Iniitialize button's event.
    /// </summary>
    void InitButtonEvent()
    {
        if (mCanGetObj)
        {
            UIEventListener.Get(mCanGetObj).onClick = OnClickGetAward;
        }
        if (mGoObj)
        {
            UIEventListener.Get(mGoObj).onClick = OnClickJump;
        }
    }

    #region ShowInfo
    /// <summary>
    /// Show item's information in panel.
    /// </summary>
    /// <param name="info">item info.</param>
    public void ShowItemInfo(OperatorActivityItemInfo info)
    {
        // On null info the method returns early, so the row keeps whatever it showed before.
        if (info == null)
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
                // A literal backslash-n in the configured description becomes a real line break
                // before the localized lookup.
                mTitleLabel.text = UIStringHelper.GetLanguageString(info.data.description.Replace("\\n", "\n"));
            }
            if (mGoButtonLabel)
            {
                if (info.data.buttonJumpType == ButtonJumpType.PayNow)//立即购买
                {
                    mGoButtonLabel.text = UIStringHelper.GetUIStringInfo(3322);
                }
                else
                {
                    mGoButtonLabel.text = EnumHelper.OperatorActivityItemButtonDesc(info.data.buttonJumpType);
                }
            }
            SetItemAwards(info.data.awardList);
            // Type 33 is decided by time, not progress: the claim button is usable only while the
            // server time is between beginTime and endTime.
            if (activityData.activityType == 33)
            {
                bool state = TimeHelper.IsInTime(ServerTime.CurServerTime, activityData.beginTime, activityData.endTime);
                SetButtonState(info.isGotAward, state);
            }
            else
            {
                // Other types compare progress with the goal, e.g. finishNum 2 and conditionCount
                // 5 leave the jump button and "2/5" visible.
                SetButtonState(info.isGotAward, info.finishNum, info.data.conditionCount);
            }
            mJumpType = info.data.buttonJumpType;
        }
        //延迟刷新ui
        if (gameObject.activeSelf)
            StartCoroutine(FreshItemUI());
    }

    /// <summary>
    /// When bOver is true the row is forced into a closed look: all buttons hidden, the got object
    /// shown with its own text, and the row dimmed. Otherwise only the preheat check runs.
    /// </summary>
    public void UpdateButtonState(bool bOver)
    {
        if (bOver)
        {
            if (mGoObj)
            {
                mGoObj.SetActive(false);
            }
            if (mCanGetObj)
            {
                mCanGetObj.SetActive(false);
            }
            if (mStateLabel)
            {
                mStateLabel.cachedGameObject.SetActive(false);
            }
            if (mGotLb)
            {
                mGotLb.text = UIStringHelper.GetUIStringInfo(596);
            }
            if (mGotObj)
            {
                mGotObj.SetActive(true);
            }
            if (mWgt)
            {
                mWgt.alpha = mGotAlpha;
            }
        }
        else
        {
            CheckPreheatState();
        }
    }

    /// <summary>
    /// 检查是否还在预热期
    /// </summary>
    void CheckPreheatState()
    {
        // Reads mInfo.data, so ShowItemInfo must have been called first. In preheat the buttons
        // are hidden and the got object shows a preheat text, but unlike the claimed state the row
        // keeps full alpha.
        bool value = cybeZo.TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.IsActivityInPreheat(mInfo.data.activityPage);
        if (value)
        {
            if (mGoObj)
            {
                mGoObj.SetActive(false);
            }
            if (mCanGetObj)
            {
                mCanGetObj.SetActive(false);
            }
            if (mStateLabel)
            {
                mStateLabel.cachedGameObject.SetActive(false);
            }

            if (mGotLb)
            {
                mGotLb.text = UIStringHelper.GetUIStringInfo(3004);
            }
            if (mGotObj)
            {
                mGotObj.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Refreshes the row layout twice: once at the end of the current frame and again one second
    /// later.
    /// </summary>
    IEnumerator FreshItemUI()
    {
        yield return new WaitForEndOfFrame();
        UIHelper.FreshUI(transform);

        yield return new WaitForSeconds(1f);
        UIHelper.FreshUI(transform);
    }
    /// <summary>
    /// Set the action button's state.
    /// </summary>
    /// <param name="bGotAward">bool type,indicate whether gaining award.</param>
    /// <param name="finishNum">int type,indicate finish num.</param>
    /// <param name="conditionNum">int type,indicate condition's num.</param>
    void SetButtonState(bool bGotAward, int finishNum, int conditionNum)
    {
        // Every call first resets all buttons to hidden, full alpha and a clickable claim button,
        // so the branches below only need to turn on their own state.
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

        if (mWgt)
        {
            mWgt.alpha = 1f;
        }

        if (mGetBtnWgt)
        {
            mGetBtnWgt.alpha = 1f;
        }

        if (mGetBtnCollider)
        {
            mGetBtnCollider.enabled = true;
        }


        if (bGotAward)
        {
            if(mGotLb)
            {
                mGotLb.text = UIStringHelper.GetUIStringInfo(70);
            }

            if (mGotObj)
            {
                mGotObj.SetActive(true);
            }
            if (mWgt)
            {
                mWgt.alpha = mGotAlpha;
            }
        }
        else if (finishNum >= conditionNum)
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
                mStateLabel.cachedGameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Time-based variant: there is no jump button or progress. An unclaimed award always shows the
    /// claim button, dimmed to mGotAlpha and with its collider off when bCanGet is false.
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

        if (mWgt)
        {
            mWgt.alpha = 1f;
        }

        if (mGetBtnWgt)
        {
            mGetBtnWgt.alpha = 1f;
        }

        if (mGetBtnCollider)
        {
            mGetBtnCollider.enabled = true;
        }


        if (bGotAward)
        {
            if (mGotLb)
            {
                mGotLb.text = UIStringHelper.GetUIStringInfo(70);
            }

            if (mGotObj)
            {
                mGotObj.SetActive(true);
            }
            if (mWgt)
            {
                mWgt.alpha = mGotAlpha;
            }
        }
        else
        {
            if (mCanGetObj)
            {
                mCanGetObj.SetActive(true);
            }
            if (!bCanGet)
            {
                if (mGetBtnWgt)
                {
                    mGetBtnWgt.alpha = mGotAlpha;
                }
                if (mGetBtnCollider)
                {
                    mGetBtnCollider.enabled = false;
                }
            }
        }
    }

    #region Item_Functions
    void SetItemAwards(IList<OperatorActivityAward> list)
    {
        // All slots are emptied first, so an award list shorter than the previous one leaves no
        // stale icons.
        ClearAwardItem();
        int posIndex = -1;
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            posIndex++;
            // Awards beyond the number of slots are dropped: 5 awards with 3 slots show only the
            // first 3.
            if (posIndex < mAwardPosTrans.Length)
            {
                AddAwardItem(mAwardPosTrans[posIndex], list[i]);
            }
        }
        // Asks the UITable to lay its children out again after the icons change.
        Reposition();
    }

    void AddAwardItem(Transform root, OperatorActivityAward data)
    {
        int itemID = data.itemID;
        int itemCount = data.itemCount;
		string language = cybeZo.TSingleton<LanguageManager>.GetInstance().GetCurLanguageName();
		string strTime;
		if(language=="L_En")
		{
			// endTime is in seconds and is rounded up to whole days, e.g. 90000 / 86400 = 1.04
			// gives 2. The English branch only adds a leading space before the NGUI color tag.
			strTime = data.endTime <= 0?string.Empty:" [fff183]("+Mathf.CeilToInt(data.endTime * 1.0f / (24 * 3600)) + " "+UIStringHelper.GetUIStringInfo(740)+")";
		}
		else
		{
			strTime = data.endTime <= 0?string.Empty:"[fff183]("+Mathf.CeilToInt(data.endTime * 1.0f / (24 * 3600)) + " "+UIStringHelper.GetUIStringInfo(740)+")";
		}
        // The big award prefab for the item ID is instantiated as a child of the slot. If no
        // prefab is found, or the slot is null, the award is skipped.
        GameObject go = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.BIG, itemID);
        if (go != null && root != null)
        {
            GameObject obj = NGUITools.AddChild(root.gameObject, go);
            if (obj != null)
            {
                obj.SetActive(true);
                BaseAward baseAward = obj.GetComponent<BaseAward>();
                if (baseAward != null)
                {
                    selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp prop = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(itemID);
                    // The day suffix is shown only for timed awards whose item exists in
                    // BattlePropManager and is not a battle event card.
                    if (data.endTime > 0 && prop != null && prop.ClassType != PropClassType.BATTLEEVENTCARD)
                        baseAward.ShowItemInfo(itemID, itemCount, strTime);
                    else
                        baseAward.ShowItemInfo(itemID, itemCount);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Get the limited award.
    /// </summary>
    /// <param name="go">The button obejct.</param>
    void OnClickGetAward(GameObject go)
    {
        if (mInfo != null)
        {
            // Each award's ID, count and endTime are copied into AcquirePropPanel's cache before
            // the claim request is sent with this row's ID.
            List<AcquirePropPanel.PropParam> list = new List<AcquirePropPanel.PropParam>();
            for (int i = 0; i < mInfo.data.awardList.Count; i++)
            {
                AcquirePropPanel.PropParam param = new AcquirePropPanel.PropParam();
                OperatorActivityAward awardList = mInfo.data.awardList[i];
                param.itemID = awardList.itemID;
                OperatorActivityAward operatorActivityAward = mInfo.data.awardList[i];
                param.itemCount = operatorActivityAward.itemCount;
                param.endTime = mInfo.data.awardList[i].endTime;
                list.Add(param);
            }

            AcquirePropPanel.AddCache(list);
        }

        // The request is sent even when mInfo is null; in that case nothing is cached.
        cybeZo.TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RequestGetAward(ID);
    }

    /// <summary>
    /// Jump to special ui component.
    /// </summary>
    /// <param name="go">The button obejct.</param>
    void OnClickJump(GameObject go)
    {
        if (activityData != null)
        {
            // Type 43 passes the story URL held by PackageSystem to the jump and reports the open
            // to the activity manager. All other cases jump with no URL.
            if (activityData.activityType == 43)
            {
                string url = cybeZo.TSingleton<PackageSystem>.GetInstance().storyUrl;
                OperatorActivityPanel.QuickJumpPanel(mJumpType, url);
                cybeZo.TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RequestOpenStoryUrl();
            }
            else
            {
                OperatorActivityPanel.QuickJumpPanel(mJumpType, null);
            }
        }
        else
        {
            OperatorActivityPanel.QuickJumpPanel(mJumpType, null);
        }

        //音效 
        int audioID = 0;
        // The sound depends on the jump target. Dungeon jumps also show a one-time message based
        // on the activity type.
        switch (mJumpType)
        {
            case ButtonJumpType.Dungeon: //地下城
                audioID = mJumpModeAudio;
                ShowMessage();
                break;
            case ButtonJumpType.Fusion: //融合
                audioID = mJumpFusionAudio;
                break;
            case ButtonJumpType.Store_Hero: //商城 英雄
            case ButtonJumpType.Store_Gem: //商城 宝石
                audioID = mJumpStoreAudio;
                break;
            default:
                audioID = mDefaultAudio;
                break;
        }
        cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(audioID);

        ShowTips();
    }

    void ShowMessage()
    {
        // Reads activityData without a null check; it is reached only from the Dungeon branch of
        // OnClickJump.
        switch ((ActivityType)activityData.activityType)
        {
            case ActivityType.JUNGLE_SHOP_ACTIVITY:
                ShowBattleMessage();
                break;
            case ActivityType.ACT_SYS_SHARE:
                ShowShareMessage();
                break;
            default:
                break;
        }
    }

    void ShowBattleMessage()
    {
        // The message is shown only while the stored PlayerPrefs value is below 1. The same key
        // and the value 1 are passed to the message panel.
        float value = PlayerPrefs.GetFloat(SettingDefine.prefsBattleTips);
        if (value >= 1)
            return;

        string message = UIHelper.getString(616);
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, SettingDefine.prefsBattleTips, 1, MessageTipType.Long);
    }

    void ShowShareMessage()
    {
        // The share message stops once the stored value reaches 3. Otherwise the panel gets the
        // same key and the value 4.
        float value = PlayerPrefs.GetFloat(SettingDefine.prefsShareTime);
        if (value >= 3)
            return;

        string message = UIHelper.getString(615);
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(message, SettingDefine.prefsShareTime, 4, MessageTipType.Long);
    }

    void ShowTips()
    {
        // For gem-store jumps, the store item matching the activity's condition item is looked up
        // under the OTHER belonging, and its buy panel opens if found.
        if (activityData != null && activityData.buttonJumpType == ButtonJumpType.Store_Gem)
        {
            StoreItem item = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.OTHER, activityData.conditionItemID);
            if (item != null)
            {
                selneRo.Project.UIScript.StoreMenuPanel.CallBuyItemPanel(item.Beloning, item.ItemID, item.ID);
            }
        }
    }
    void ClearAwardItem()
    {
        for (int i = 0, imax = mAwardPosTrans.Length; i < imax; i++)
        {
            DestroyOldAward(mAwardPosTrans[i]);
        }
    }

    void DestroyOldAward(Transform root)
    {
        if (root != null)
        {
            // Iterates backward because DestroyImmediate removes the child at once and shifts the
            // indexes of the children after it.
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(root.GetChild(i).gameObject);
            }
        }
    }

    void Reposition()
    {
        if (mTable != null)
        {
            // NGUI lays out the table again on its next update when this flag is set.
            mTable.repositionNow = true;
        }
    }
    #endregion
    #endregion
}
