/*
 * Shows one store package entry: its award icons, title, discounted price and a countdown to its
 * end time. Awake copies the scene references from the sibling XDataStorePackageItem, and once the
 * object is active a coroutine waits to the end of the frame before it fetches the price display
 * and marks the item ready. ShowItemInfo can be called before or after that point. It fills the
 * awards and title at once, shows the price now or leaves it to the pending init, and restarts a
 * once-per-second countdown. When the item has expired, the countdown asks the parent
 * StorePackagePanel to recheck its state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

public class StorePackageItem : MonoBehaviour
{
    /// <summary>
    /// The item last passed to ShowItemInfo. ShowPrice does nothing and IsValidTime returns false
    /// while it is null.
    /// </summary>
    public StoreItem storeItem { get; private set; }
    private GameObject[] mAwardRoots;
    private GameObject mPriceObj;
    private UILabel mTimeLb;
    private UILabel mTitleLb;

    /// <summary>
    /// Set by DelayInit once mPrice has been looked up. ShowItemInfo uses it to choose between
    /// showing the price at once and restarting the delayed init.
    /// </summary>
    private bool mIsInitFinished;
    private StorePackagePanel mPanel;
    private StorePriceDisplay mPrice;

    private void Awake()
    {
        // The XData component holds the serialized references. When it is absent they all stay
        // null, and each later step that uses them skips its work.
        XDataStorePackageItem xdata = GetComponent<XDataStorePackageItem>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            mAwardRoots = xdata.awardRoots;
            mPriceObj = xdata.price;
            mTimeLb = xdata.time;
            mTitleLb = xdata.title;
        }

        Init();
    }

    private void Init()
    {
        // A coroutine cannot be started on an inactive GameObject, so an item created inactive
        // gets its init later from ShowItemInfo.
        if (gameObject.activeSelf)
        {
            StartCoroutine("DelayInit");
        }
    }

    private IEnumerator DelayInit()
    {
        // Waiting to the end of the frame lets the price object finish its own setup before
        // GetComponent is called on it.
        yield return new WaitForEndOfFrame();

        if (mPriceObj != null)
        {
            mPrice = mPriceObj.GetComponent<StorePriceDisplay>();
        }

        mIsInitFinished = true;
        ShowPrice();
    }

    public void ShowItemInfo(StoreItem storeItem)
    {
        if (mPanel == null)
        {
            // Looked up lazily and kept, so the parent search runs only until a panel is found.
            mPanel = NGUITools.FindInParents<StorePackagePanel>(transform);
        }

        if (storeItem != null)
        {
            this.storeItem = storeItem;
            SetAwardsInfo(storeItem.suitList);

            if (mTitleLb)
            {
                mTitleLb.text = UIStringHelper.GetLanguageString(storeItem.name);
            }

            // Stops the previous item's countdown so two timers never write to the same label.
            // This also cancels a pending DelayInit, which is why it is restarted below when init
            // has not finished.
            StopAllCoroutines();

            if (mIsInitFinished)
            {
                ShowPrice();
            }
            else
            {
                StartCoroutine("DelayInit");
            }

            StartCoroutine("ShowTimeInfo", storeItem.EndTime);
        }
    }

    private void ShowPrice()
    {
        if (mPrice != null && storeItem != null)
        {
            mPrice.ShowPrice(storeItem.GetDiscountPrice_1(),
                storeItem.GetDiscountPrice_2());
        }
    }

    private IEnumerator ShowTimeInfo(DateTime endTime)
    {
        while (true)
        {
            // Recomputed on every pass against the server clock, so a change in server time shows
            // up within a second.
            TimeSpan remainTime = endTime - ServerTime.CurServerTime;

            if (mTimeLb)
            {
                if (remainTime.Ticks > 0)
                {
                    // Uses the component values, not totals. With 1 day 2 h 3 min 4 s remaining,
                    // this gives 1, 2, 3 and 4, each followed by a UI string looked up by id.
                    mTimeLb.text = string.Concat(remainTime.Days,
                        UIStringHelper.GetUIStringInfo(282),
                        remainTime.Hours,
                        UIStringHelper.GetUIStringInfo(283),
                        remainTime.Minutes,
                        UIStringHelper.GetUIStringInfo(284),
                        remainTime.Seconds,
                        UIStringHelper.GetUIStringInfo(285)
                        );
                }
                else
                {
                    // Time has run out, but the data manager may still count the item as valid. In
                    // that case the label is just cleared and the panel is not asked to recheck.
                    if (IsValidTime())
                    {
                        mTimeLb.text = string.Empty;
                    }
                    else
                    {
                        //过期了
                        mTimeLb.text = UIStringHelper.GetUIStringInfo(596);
                        if (mPanel)
                        {
                            mPanel.CheckCurrentPackageState();
                        }
                    }
                    // The countdown stops here. Until then, the loop only yields one second
                    // between updates.
                    yield break;
                }
            }
            yield return new WaitForSeconds(1F);
        }
    }

    private bool IsValidTime()
    {
        if (storeItem == null)
            return false;
        return TSingleton<GameStoreDataManager>.GetInstance().IsValidTime(storeItem);
    }

    /// <summary>
    /// Clears every root, then fills root i with entry i. With 4 roots and 2 entries, roots 0 and 1
    /// get an award and roots 2 and 3 stay empty. Entries beyond the number of roots are not shown.
    /// </summary>
    void SetAwardsInfo(List<ItemSuitParam> list)
    {
        if (mAwardRoots == null || list == null)
        {
            return;
        }
        ClearAwardItem();
        int i;
        int length = mAwardRoots.Length;
        int count = list.Count;
        for (i = 0; i < length; i++)
        {
            if (mAwardRoots[i] != null && i < count)
            {
                AddAwardItem(mAwardRoots[i], list[i].itemID, list[i].itemCount);
            }
        }
    }

    void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        // A null prefab or root adds nothing and leaves that slot empty.
        GameObject itemObj = AwardManager.Instance.GetAwardPrefabByItemID(
            AwardItemSize.SIZE60, itemId);

        if (itemObj != null && root != null)
        {
            GameObject award = NGUITools.AddChild(root.gameObject, itemObj);
            if (award != null)
            {
                award.SetActive(true);
                BaseAward baseAward = award.GetComponent<BaseAward>();
                if (baseAward != null)
                {
                    baseAward.ShowItemInfo(itemId, itemCount);
                    baseAward.SetShow(false);
                }
            }
        }
    }

    void ClearAwardItem()
    {
        if (mAwardRoots != null)
        {
            int i, l;
            int childCount;
            int j;
            for (i = 0, l = mAwardRoots.Length; i < l; i++)
            {
                if (mAwardRoots[i] != null)
                {
                    childCount = mAwardRoots[i].transform.childCount;
                    // Walks the children from last to first because DestroyImmediate removes each
                    // child at once and shifts the indices after it. The immediate destroy also
                    // keeps old awards out of childCount before SetAwardsInfo adds new ones in the
                    // same frame.
                    for (j = childCount - 1; j >= 0; j--)
                    {
                        DestroyImmediate(mAwardRoots[i].transform.GetChild(j).gameObject);
                    }
                }
            }
        }
    }
}
