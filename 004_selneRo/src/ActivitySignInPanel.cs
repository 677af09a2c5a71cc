/*
 * Switches the sign-in panel between its cumulative and monthly sub-pages so that only the page
 * for the manager's current sign-in type is active. The listener is added in Initialize and
 * removed in OnDestroy, so later type changes from the shared manager reach the panel while it
 * exists.
 */
using UnityEngine;
using selneRo.GameLogic.Others.PackageSystem;

public class ActivitySignInPanel : NGUIBasePanel
{
    #region Data

    /// <summary> 累计签到 </summary>
    private GameObject mCumulateSignInObj;
    private GameObject mMonthSignInObj;

    #endregion Data

    #region Init

    /// <summary>
    /// Copies the two sub-page references before the base Awake runs, so they are already set when
    /// the base setup reaches Initialize.
    /// </summary>
    protected override void Awake()
    {
        XDataActivitySignInPanel xdata = GetComponent<XDataActivitySignInPanel>();
        if (null != xdata)
        {
            enabled = xdata.enabled;
            mCumulateSignInObj = xdata.cumulateSignIn;
            mMonthSignInObj = xdata.monthSignIn;
        }
        base.Awake();
    }

    public override void Show()
    {
        base.Show();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    protected override void Initialize()
    {
        base.Initialize();
        AddListener();
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    private void AddListener()
    {
        SignActivityMgr signMgr = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr;
        signMgr.signInTypeNotifier.AddListener(OnSignInTypeChanged);
    }

    private void RemoveListener()
    {
        SignActivityMgr signMgr = cybeZo.TSingleton<PackageSystem>.GetInstance().signMgr;
        signMgr.signInTypeNotifier.RemoveListener(OnSignInTypeChanged);
    }
    #endregion Init

    #region Callback

    private void OnSignInTypeChanged(SignActivityMgr.SignInType cur, SignActivityMgr.SignInType last)
    {
        ShowSignInType(cur);
    }
    #endregion Callback

    #region Method

    /// <summary>
    /// Each object is active only when its type matches, so any other type value hides both
    /// sub-pages.
    /// </summary>
    public void ShowSignInType(SignActivityMgr.SignInType type)
    {
        NGUITools.SetActive(mCumulateSignInObj, type == SignActivityMgr.SignInType.CumulateSignIn);
        NGUITools.SetActive(mMonthSignInObj, type == SignActivityMgr.SignInType.MonthSignIn);
    }
    #endregion Method
}
