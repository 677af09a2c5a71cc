/*
 * Runs the charge award page. On Start it loads the award list and the threshold for award ID 2,
 * fills the active child items under Item in list order, then sets the first-charge item (ID 1)
 * and the accumulated item (ID 2) to CanGet, CannotGet or Got. States are recomputed from the
 * charge manager flags and the total charge money each time, so a charge change simply reruns
 * InitAwardItemState. A claim result marks the matching item Got directly. Listeners are added in
 * _Init and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using selneRo.DataManager.RewardData;
using selneRo.GameLogic.Others.PackageSystem;
using System.Collections.Generic;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using cybeZo;

public class ChargeAwardPage : NGUIBasePanel
{
    // Init state
    private bool bInit = false;
    // Must charge num
    private int chargeAwardNum = 0;
    // Got first charge award
    private bool bGetFirstAward = false;
    // Got acc charge award
    private bool bGetAccuAward = false;

    private IList<ChargeAwardData> mChargeAwardList = null;

    private Transform ItemsRoot = null;

    public override void Show()
    {
        base.Show();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    void Start()
    {
        if (!bInit)
        {
            _Init();
        }

        // Update charge award
        UpdateAward();

        // Update charge award item state
        InitAwardItemState();
    }

    void OnDestroy()
    {
        _RemoveListener();
    }

    void _Init()
    {
        // Get consume to get award
        ChargeAwardData data = TSingleton<ChargeAwardDataManager>.GetInstance().GetData(2);
        if (data != null)
        {
            // The configured amount is scaled by 100 before the comparison, e.g. Amount 6 gives a
            // threshold of 600.
            chargeAwardNum = data.Amount * 100;
        }

        _InitComponent();

        _InitListener();

        mChargeAwardList = TSingleton<ChargeAwardDataManager>.GetInstance().AllChargeAward;

        bGetFirstAward = TSingleton<PackageSystem>.GetInstance().chargeMgr.IsFirstChargeGet;

        bGetAccuAward = TSingleton<PackageSystem>.GetInstance().chargeMgr.IsAccumulateChargeGet;

        bInit = true;
    }

    void _InitComponent()
    {
        Transform tfrmCur = this.transform;

        ItemsRoot = tfrmCur.Find("Item");
    }

    // Add listener
    void _InitListener()
    {
        // Listener charge money change
        TSingleton<ChargeSystem>.GetInstance().TotalChargeMoney.AddListener(_OnChargeChanged);
        // notify charge award result
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_NotifyGetChargeAward, _OnNotifyChargeAwardResult);
    }

    void _RemoveListener()
    {
        // Listener charge money change
        TSingleton<ChargeSystem>.GetInstance().TotalChargeMoney.RemoveListener(_OnChargeChanged);
        // notify charge award result
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_NotifyGetChargeAward, _OnNotifyChargeAwardResult);
    }

    // Update charge award
    public void UpdateAward()
    {
        if (ItemsRoot == null || mChargeAwardList == null)
        {
            return;
        }

        int dataCount = mChargeAwardList.Count;
        // Counts only active children, so index n of the list goes to the n-th active child; e.g.
        // children A (active), B (inactive) and C (active) with two awards give A entry 0 and C
        // entry 1, and extra active children get nothing.
        int iAllCurrItem = -1;

        for (int i = 0, count = ItemsRoot.childCount; i < count; ++i)
        {
            Transform child = ItemsRoot.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                ++iAllCurrItem;
                if (iAllCurrItem >= dataCount)
                {
                    break;
                }
                // DontRequireReceiver lets children without an UpdateItemInfo receiver be skipped
                // without error.
                child.SendMessage("UpdateItemInfo", mChargeAwardList[iAllCurrItem], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // when layout change , call it init item state
    public void InitAwardItemState()
    {
        //首充领取
        if (_GetFirstChargeAwardState() != ChargeAwardItemState.CannotGet)
        {
            GameCenter.Report_firstreward();
        }

        // Update first award item
        UpdateAwardItemState(1, _GetFirstChargeAwardState());

        // update acc charge award item
        UpdateAwardItemState(2, _GetAccuChargeAwardState());
    }

    // Update award item state
    private void UpdateAwardItemState(int chargeAwardID, ChargeAwardItemState state)
    {
        if (ItemsRoot == null)
        {
            return;
        }

        // Find item
        for (int i = 0, count = ItemsRoot.childCount; i < count; ++i)
        {
            Transform child = ItemsRoot.GetChild(i);
            if (child != null)
            {
                ChargeAwardItem chargeAwardItem = child.GetComponent<ChargeAwardItem>();
                if (chargeAwardItem != null && chargeAwardItem.ChargeAwardID == chargeAwardID)
                {
                    chargeAwardItem.UpdateItemState(state);
                }
            }
        }
    }

    private ChargeAwardItemState _GetFirstChargeAwardState()
    {
        // Refreshes the cached flag on each call so the state reflects the charge manager at that
        // moment; any positive total counts as a first charge.
        bGetFirstAward = TSingleton<PackageSystem>.GetInstance().chargeMgr.IsFirstChargeGet;
        if (!bGetFirstAward)
        {
            if (TSingleton<ChargeSystem>.GetInstance().TotalChargeMoney.Value > 0)
            {
                return ChargeAwardItemState.CanGet;
            }

            return ChargeAwardItemState.CannotGet;
        }
        else
        {
            return ChargeAwardItemState.Got;
        }
    }

    private ChargeAwardItemState _GetAccuChargeAwardState()
    {
        bGetAccuAward = TSingleton<PackageSystem>.GetInstance().chargeMgr.IsAccumulateChargeGet;
        if (!bGetAccuAward)
        {
            if (TSingleton<ChargeSystem>.GetInstance().TotalChargeMoney.Value >= chargeAwardNum)
            {
                return ChargeAwardItemState.CanGet;
            }
            return ChargeAwardItemState.CannotGet;
        }
        else
        {
            return ChargeAwardItemState.Got;
        }
    }

    private void _OnNotifyChargeAwardResult(object param)
    {
        // The event parameter must be a boxed int; the item is set to Got without rereading the
        // charge manager flags.
        int chargeAwardID = (int)param;
        // Find item
        for (int i = 0, count = ItemsRoot.childCount; i < count; ++i)
        {
            Transform child = ItemsRoot.GetChild(i);
            if (child != null)
            {
                ChargeAwardItem chargeAwardItem = child.GetComponent<ChargeAwardItem>();
                if (chargeAwardItem != null && chargeAwardItem.ChargeAwardID == chargeAwardID)
                {
                    chargeAwardItem.UpdateItemState(ChargeAwardItemState.Got);
                }
            }
        }
    }

    /// <summary>
    /// Both values are ignored; the states are derived again from the current total.
    /// </summary>
    private void _OnChargeChanged(int iCur, int iLast)
    {
        // 改变领取奖励的状态
        InitAwardItemState();
    }
}
