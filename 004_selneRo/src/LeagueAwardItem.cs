/*
 * One row in the league award list, showing an activity item's localized description, its reward
 * icons, and either a claimed tag, a claim button or a progress counter. The owning panel calls
 * ShowInfo for each bound item; it rebuilds the award children, sets the button state and, while
 * the row is active, refreshes the layout at the end of the frame and again one second later.
 * Clicking the claim button sends a claim request for the ID stored by the last ShowInfo.
 */
using UnityEngine;
using System.Collections;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using cybeZo;
using System.Collections.Generic;
using selneRo.GameLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager.Others;

public class LeagueAwardItem : MonoBehaviour
{
    /// <summary>
    /// Set by each ShowInfo; the panel uses it to find this row after a change notification, and
    /// the claim request sends it.
    /// </summary>
    public int ID
    {
        get;
        private set;
    }

    UILabel mTitleLb;
    GameObject mAwardRoot;
    GameObject mCanGetBtn;
    GameObject mGotTag;  
    UILabel mFinishNumLb;

    void Awake()
    {
        var xData = GetComponent<XDataLeagueAwardItem>();

        if (null != xData)
        {
            enabled = xData.enabled;

            mTitleLb = xData.title;
            mAwardRoot = xData.awardRoot;
            mCanGetBtn = xData.canGetBtn;
            mGotTag = xData.gotTag;
            mFinishNumLb = xData.finishNum;
        }
        // Init runs after the XData fields are copied, because it needs mCanGetBtn.
        Init();
    }

    void Init()
    {
        if (mCanGetBtn)
            UIEventListener.Get(mCanGetBtn).onClick = OnClickGetAward;
    }

    public void ShowInfo(OperatorActivityItemInfo info)
    {
        if (info == null)
            return;
        ID = info.ID;

        if (mTitleLb)
        {
            mTitleLb.text = UIStringHelper.GetLanguageString(info.data.description);
        }

        SetItemAwards(info.data.awardList);

        SetButtonState(info.isGotAward, info.finishNum, info.data.conditionCount);

        if (this.gameObject.activeSelf == true)
        {
            StartCoroutine(FreshItemUI());
        }
    }

    void SetItemAwards(IList<OperatorActivityAward> list)
    {
        // Old award children are destroyed first, so a repeated ShowInfo on a reused row does not
        // pile up icons.
        ClearAwardItem();

        for (int i = 0, max = list.Count; i < max; i++)
        {
            AddAwardItem(mAwardRoot, list[i], i);
        }
    }

    void ClearAwardItem()
    {
        if (mAwardRoot)
        {
            UITools.DestroyImmediateChildren(mAwardRoot.transform);
        }
    }

    void AddAwardItem(GameObject root, OperatorActivityAward data, int index)
    {
        int itemID = data.itemID;
        int itemNum = data.itemCount;
        // endTime is divided by 86400, the number of seconds in a day, and rounded up: 90000 gives
        // 1.04, which becomes 2 days. Zero or less gives no suffix.
        string exStr = data.endTime <= 0 ? string.Empty : "[fff183](" + Mathf.CeilToInt(data.endTime * 1f / 86400) + " " + UIStringHelper.GetUIStringInfo(740) + ")";
        // 物品预制件

        GameObject itemPrefab = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.BIG_SIZE,itemID);

        if (itemPrefab != null && root != null)
        {
            GameObject itemGo = NGUITools.AddChild(root, itemPrefab);
            if (itemGo != null)
            {
                itemGo.SetActive(true);
                // Children are named by their position, for example "0002", matching the award
                // list order.
                itemGo.name = index.ToString("D4");
                
                BaseAward cell = itemGo.GetComponent<BaseAward>();
                if (cell != null)
                {

                    // 设置有效期
                    if (data.endTime > 0)
                    {
                        cell.ShowItemInfo(itemID, itemNum, exStr);
                    }
                    else
                    {
                        cell.ShowItemInfo(itemID, itemNum);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// All three indicators are hidden first and then exactly one is shown: claimed tag, claim
    /// button, or progress text such as "3/5" when finishNum is 3 and conditionNum is 5.
    /// </summary>
    void SetButtonState(bool bGotAward, int finishNum, int conditionNum)
    {
        UITools.SetActive(mCanGetBtn, false);
        UITools.SetActive(mGotTag, false);
        UITools.SetActive(mFinishNumLb.cachedGameObject, false);
        if (bGotAward)
        {
            UITools.SetActive(mGotTag, true);
            return;
        }
        // Reaching the count exactly is enough to claim; finishNum above conditionNum also shows
        // the button.
        if (finishNum >= conditionNum)
        {
            UITools.SetActive(mCanGetBtn, true);
        }
        else
        {
            UITools.SetActive(mFinishNumLb.cachedGameObject, true);
            if (mFinishNumLb)
                mFinishNumLb.text = string.Format("{0}/{1}", finishNum, conditionNum);
        }
    }

    void OnClickGetAward(GameObject go)
    {
        TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.RequestGetAward(ID);
    }

    /// <summary>
    /// The layout is refreshed once after the newly added children have rendered, and once more a
    /// second later.
    /// </summary>
    IEnumerator FreshItemUI()
    {
        yield return new WaitForEndOfFrame();

        UIHelper.FreshUI(this.transform);

        yield return new WaitForSeconds(1);

        UIHelper.FreshUI(this.transform);
    }
}
