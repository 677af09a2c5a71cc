/*
 * Shows one lucky package store entry: a title, a price, a row of award icons and a countdown to
 * the package's end time. Awake copies the scene references from the XDataStoreLuckyPackageItem
 * component on the same object and starts DelayInit. DelayInit waits until the end of the frame,
 * fetches the price component and marks setup as done. ShowItemInfo is the entry point for data:
 * it rebuilds the award icons under each root, sets the title, shows the price or restarts
 * DelayInit, and starts a countdown coroutine that refreshes once per second. The award icons are
 * rebuilt on every call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.Project;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic;
using cybeZo;
using selneRo.GameLogic.Store;
using selneRo.Project.Helper;


/// <summary>
/// 幸运礼包
/// </summary>
public class StoreLuckyPackageItem: MonoBehaviour {
    /// <summary>
    /// 道具Root
    /// </summary>
    private GameObject[] mAwardRoots;
    /// <summary>
    /// 价格物体
    /// </summary>
    private GameObject mPriceObj;
    /// <summary>
    /// 时间
    /// </summary>
    private UILabel mTimeLb;
    /// <summary>
    /// 礼包标题
    /// </summary>
    private UILabel mTitleLb;
    /// <summary>
    /// 商品价格
    /// </summary>
    StoreItemPriceInfo mPrice;

    /// <summary>
    /// 初始化完成
    /// </summary>
    bool mIsInitFinished = false;

    /// <summary>
    /// 商品信息
    /// </summary>
    public StoreItem storeItem { get; private set; }

    void Awake() {
        XDataStoreLuckyPackageItem data = GetComponent<XDataStoreLuckyPackageItem>();
        if (data != null) {
            // This component's enabled state follows the data component's enabled state.
            enabled = data.enabled;
            mAwardRoots = data.awardRoots;
            mPriceObj = data.price;
            mTimeLb = data.time;
            mTitleLb = data.title;
        }
        Init();
    }

    void Init() {
        // Coroutines cannot run on an inactive object, so an inactive item skips this step;
        // DelayInit then starts only when ShowItemInfo is called.
        if (gameObject.activeSelf) {
            StartCoroutine("DelayInit");
        }
    }

    IEnumerator DelayInit() {
        // Waiting for the end of the frame gives the price object time to set itself up before its
        // StoreItemPriceInfo is read.
        yield return new WaitForEndOfFrame();
        if (mPriceObj != null) {
            mPrice = mPriceObj.GetComponent<StoreItemPriceInfo>();
        }
        mIsInitFinished = true;
        // If ShowItemInfo ran before this point, the price was not shown then, so it is shown
        // here.
        ShowPrice();
    }

    /// <summary>
    /// 显示商品信息
    /// </summary>
    public void ShowItemInfo(StoreItem storeItem) {
        if (storeItem != null) {
            this.storeItem = storeItem;
            SetAwardsInfo(storeItem.suitList);
            if (mTitleLb) {
                mTitleLb.text = UIStringHelper.GetLanguageString(storeItem.name);
            }

            // This stops an older countdown and any pending DelayInit, so only one countdown runs
            // at a time. Because DelayInit may have been stopped, it is started again below when
            // setup is not yet done; without that, mPrice would never be fetched.
            StopAllCoroutines();
            if (mIsInitFinished == true) {
                ShowPrice();
            }
            else {
                StartCoroutine("DelayInit");
            }
            // The end time is passed to the coroutine by name as its single argument.
            StartCoroutine("ShowTimeInfo", storeItem.EndTime);
        }
    }

    /// <summary>
    /// 隐藏道具名称
    /// </summary>
    public void HideName() {
        if (mAwardRoots != null) {
            for (int rootIndex = 0, max = mAwardRoots.Length; rootIndex < max; rootIndex++) {
                if (mAwardRoots[rootIndex] != null) {
                    for (int i = 0, count = mAwardRoots[rootIndex].transform.childCount; i < count; i++) {
                        var item = mAwardRoots[rootIndex].transform.GetChild(i).GetComponent<BaseAward>();
                        if (item != null) {
                            item.SetShow(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 显示价格信息
    /// </summary>
    private void ShowPrice() {
        if (mPrice != null && storeItem != null) {
            mPrice.ShowPriceInfo(StoreItem.BelongingType.LuckyPackage, storeItem.ItemID);
        }
    }

    /// <summary>
    /// 显示剩下时间
    /// </summary>
    IEnumerator ShowTimeInfo(System.DateTime endTime) {
        while (true) {
            // The remaining time is measured against the server clock, not the device clock.
            System.TimeSpan remainTime = endTime - ServerTime.CurServerTime;
            if (mTimeLb) {
                if (remainTime.Ticks > 0) {
                    // For example, 1 day, 2 hours, 3 minutes and 4 seconds left gives "1", string
                    // 282, "2", string 283, "3", string 284, "4", string 285, joined in that
                    // order.
                    mTimeLb.text = remainTime.Days + UIStringHelper.GetUIStringInfo(282) + remainTime.Hours + UIStringHelper.GetUIStringInfo(283) +
                                remainTime.Minutes + UIStringHelper.GetUIStringInfo(284) + remainTime.Seconds + UIStringHelper.GetUIStringInfo(285);
                }
                else {
                    // Once the end time has passed, the label is cleared if the store data manager
                    // still accepts the item's time; otherwise it shows string 596. The loop then
                    // ends.
                    if (IsValidTime()) {
                        mTimeLb.text = string.Empty;
                    }
                    else {
                        mTimeLb.text = UIStringHelper.GetUIStringInfo(596);
                    }
                    yield break;
                }
            }
            // The label is refreshed once per second. When there is no time label, the loop keeps
            // waiting without ever ending on its own.
            yield return new WaitForSeconds(1f);
        }
    }


    /// <summary>
    /// Returns false when no item has been shown yet.
    /// </summary>
    bool IsValidTime() {
        if (storeItem == null) {
            return false;
        }

        return TSingleton<GameStoreDataManager>.GetInstance().IsValidTime(storeItem);
    }
    /// <summary>
    /// 设置奖励显示信息
    /// </summary>
    /// <param name="list"></param>
    private void SetAwardsInfo(List<ItemSuitParam> list) {
        if (mAwardRoots == null || list == null) {
            return;
        }
        // The old icons are removed first so that repeated calls do not stack copies under each
        // root.
        ClearAwardItem();

        int rootIndex = 0;
        int max = mAwardRoots.Length;
        int count = list.Count;
        // Root i gets the i-th suit entry. For example, with 3 roots and 2 entries, roots 0 and 1
        // are filled and root 2 is hidden by the loop below.
        for (; rootIndex < max; rootIndex++) {
            if (mAwardRoots[rootIndex] != null && rootIndex < count) {
                mAwardRoots[rootIndex].SetActive(true);
                var aniItem = mAwardRoots[rootIndex].GetComponent<Animation>();
                if (aniItem) {
                    // Each root starts its looping animation at a random speed between 0.5 and 1,
                    // so the icons do not move in step.
                    UIAnimationHelper.Instance.PlayAnimation(aniItem, "BoomLoopAnimation", true, UnityEngine.Random.Range(0.5f, 1f));
                }
                AddAwardItem(
                    mAwardRoots[rootIndex],
                    list[rootIndex].itemID,
                    list[rootIndex].itemCount,
                    list[rootIndex].limitedTime);
            }
        }
        for (int i = list.Count; i < mAwardRoots.Length; i++) {
            mAwardRoots[i].SetActive(false);
        }
    }
    /// <summary>
    /// 添加奖励物品
    /// </summary>
    /// <param name="root">充当挂点的物体</param>
    /// <param name="itemId">物品ID</param>
    /// <param name="itemCount">物品数量</param>
    /// <param name="limitTime">物品限时</param>
    private void AddAwardItem(GameObject root, int itemId, int itemCount, int limitTime) {
        // The prefab is chosen from the item ID at the 80 size.
        GameObject itemPrefab = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.SIZE_80, itemId);
        if (itemPrefab != null && root != null) {
            GameObject itemGo = NGUITools.AddChild(root.gameObject, itemPrefab);
            if (itemGo != null) {
                itemGo.SetActive(true);
                var item = itemGo.GetComponent<BaseAward>();
                if (item != null) {
                    var battleProp = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
                    // A time limit is shown only when it is positive, the prop data exists and the
                    // prop is not a pet. In every other case the item is shown as permanent.
                    if (limitTime > 0 && battleProp != null && battleProp.ClassType != PropClassType.PET) {
                        string time = GiftHelper.ConvertTimeLimitToString(limitTime);
                        item.ShowItemInfo(itemId, itemCount, time);
                    }
                    else {
                        item.ShowItemInfo(itemId, itemCount);    // 默认显示为可永久时效
                    }
                    bool isP = IsPermanent(itemId);
                    // SetBelong is called only for permanent items, so an icon is never set to
                    // false here.
                    if (isP) {
                        item.SetBelong(isP);
                    }
                    item.SetShow(true);
                }
            }
        }
    }

    /// <summary>
    /// 清空奖励物品
    /// </summary>
    private void ClearAwardItem() {
        if (mAwardRoots != null) {
            for (int rootIndex = 0, max = mAwardRoots.Length; rootIndex < max; rootIndex++) {
                if (mAwardRoots[rootIndex] != null) {
                    for (int i = 0, count = mAwardRoots[rootIndex].transform.childCount; i < count; i++) {
                        Destroy(mAwardRoots[rootIndex].transform.GetChild(i).gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps the prop's class type to a store belonging type (fashion to Gift, mount to Mount, theme
    /// to Theme, faction to Faction) and asks the time-limit manager about it. Unknown IDs and all
    /// other class types return false.
    /// </summary>
    bool IsPermanent(int itemId) {
        var item = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        if (item == null) {
            return false;
        }
        if (item.ClassType == PropClassType.FASHION) {
            return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(StoreItem.BelongingType.Gift, itemId);
        }
        else if (item.ClassType == PropClassType.ACTIVATE_MOUNT) {
            return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(StoreItem.BelongingType.Mount, itemId);
        }
        else if (item.ClassType == PropClassType.THEME) {
            return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(StoreItem.BelongingType.Theme, itemId);
        }
        else if (item.ClassType == PropClassType.ACTIVATE_FACTION) {
            return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(StoreItem.BelongingType.Faction, itemId);
        }
        return false;
    }
}
