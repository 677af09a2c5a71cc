using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.Project.UIScript;

/// <summary>
/// Menu entry badge; the entry's name must start with a four-digit activity type such as "0005".
/// </summary>
public class PackageMenuItem : MonoBehaviour {

    public int activityType { get; private set; }
    private GameObject mRedPoint;
    private GameObject mPreheatMark;
    private GameObject mNewMark;

    private TSimpleNotifier<bool> notifier;
    private TSimpleNotifier<bool> newNotifier;
    private TSimpleNotifier<bool> preheatNotifier;

    bool bCanGet = false;
    bool bNew = false;
    bool bPreheat = false;

    void Awake() {
        XDataPackageMenuItem xData = GetComponent<XDataPackageMenuItem>();
        if(xData != null)
        {
            enabled = xData.enabled;
            mRedPoint = xData.redPoint;
            mPreheatMark = xData.PreheatMark;
            mNewMark = xData.NewMark;
        }
        // Setup is delayed by 0.1 seconds in a coroutine so the notifiers are read a short time
        // after Awake rather than at once.
        StartCoroutine(Init());
    }

    void OnDestroy() {
        if (notifier != null) 
            notifier.RemoveListener(OnNotifyAwardCouldGet);

        if(newNotifier != null)
            newNotifier.RemoveListener(OnNewActivity);

        if (preheatNotifier != null)
            preheatNotifier.RemoveListener(OnPreheatActivity);
    }

    private IEnumerator Init() {
        yield return new WaitForSeconds(0.1f);
        InitData();
    }

    private void InitData() {
        int result = 0;
        // If the name prefix does not parse, activityType stays at 0; the lookup in the else
        // branch below then uses the parsed result, which is also 0.
        if(int.TryParse(transform.name.Substring(0,4), out result)) {
            activityType = result;
        }

        if (activityType == (int)PackageType.Sign) {
            // Which sign notifier is used is fixed when the item starts; a later change of sign-in
            // type is not picked up here.
            if (TSingleton<PackageSystem>.GetInstance().signMgr.signInTypeNotifier.Value == SignActivityMgr.SignInType.MonthSign) {
                notifier = TSingleton<PackageSystem>.GetInstance().signMgr.monthSignAwardCanGet;
            }
            else {
                notifier = TSingleton<PackageSystem>.GetInstance().signMgr.AccumulateAwardCanGet;
            }
        }
        else if (activityType == (int)PackageType.OnlineGift) {
            notifier = TSingleton<PackageSystem>.GetInstance().chargeMgr.ChargeAwardCanGet;
        }
        else {
            // Only activities other than sign and online gift have new and preheat badges.
            notifier = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.GetActivityGetAwardNotifier(result);

            newNotifier = TSingleton<ServerConfigFileManager>.GetInstance().activityConfigMgr.activityState.GetNewPageNotifier(result);

            preheatNotifier = TSingleton<ServerConfigFileManager>.GetInstance().activityConfigMgr.activityState.GetPreheatPageNotifier(result);
        }

        if (notifier != null) {
            notifier.AddListener(OnNotifyAwardCouldGet);
        }
        if(newNotifier != null)
        {
            newNotifier.AddListener(OnNewActivity);
        }
        if (preheatNotifier != null)
        {
            preheatNotifier.AddListener(OnPreheatActivity);
        }
    }

    private void OnNotifyAwardCouldGet(bool bCur, bool bLast) {
        bCanGet = bCur;
        CheckItemMark();
        // Each award-state change also tries to mark the page as read.
        OnClick();
    }

    private void OnNewActivity(bool cur,bool last)
    {
        bNew = cur;
        CheckItemMark();
    }

    private void OnPreheatActivity(bool cur ,bool last)
    {
        bPreheat = cur;
        CheckItemMark();
    }

    private void CheckItemMark()
    {
        SetAllMarksDisable();
        // Only one badge is shown at a time: claimable first, then upcoming, then new.
        if(bCanGet)
        {
            UITools.SetActive(mRedPoint, true);
        }
        else
        {
            if(bPreheat)
            {
                UITools.SetActive(mPreheatMark, true);
            }
            else if(bNew)
            {
                UITools.SetActive(mNewMark, true);
            }
        }
    }

    private void SetAllMarksDisable()
    {
        UITools.SetActive(mPreheatMark, false);
        UITools.SetActive(mRedPoint, false);
        UITools.SetActive(mNewMark, false);
    }

    private void OnClick()
    {
        // A new page is marked read only when it is not still upcoming.
        if(bNew && !bPreheat)
        {
            TSingleton<ServerConfigFileManager>.GetInstance().activityConfigMgr.activityState.ReadPage(activityType);
        }
    }

    public void RefreshState()
    {
        // Types 1 and 3 are skipped, so their badges are not resynced here.
        if(activityType != 1 && activityType != 3)
        {
            TSingleton<ServerConfigFileManager>.GetInstance().activityConfigMgr.activityState.SyncPreheatActivity(activityType);
            CheckItemMark();
        }
    }
}
