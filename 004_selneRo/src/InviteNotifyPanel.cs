/*
 * An NGUI panel that, on its first Show, binds a click handler to its notify button. The _bInit
 * flag keeps that binding to one time, however often the panel is shown.
 */
using UnityEngine;

/// <summary>
/// 收到组队消息弹出框
/// </summary>
public class InviteNotifyPanel : NGUIBasePanel
{
    #region var

    private GameObject NotifyButton;

    private Transform NotifyListRoot;

    private GameObject NotifyItemPrefab;

    private bool _bInit = false;

    #endregion

    #region unity function

    public InviteNotifyPanel()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    #endregion

    #region inherit function

    public override void Show()
    {
        base.Show();

        // The base Show runs first and only then the one-time setup. _Init sets _bInit itself, so
        // later Show calls skip it.
        if (!_bInit)
        {
            _Init();
        }
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion

    #region Init

    private void _Init()
    {
        // A null NotifyButton is skipped, yet _bInit still becomes true, so a later Show does not
        // retry the binding.
        if (null != NotifyButton)
        {
            UIEventListener.Get(NotifyButton).onClick = _OnClickNotifyButton;
        }

        _bInit = true;
    }

    private void _OnClickNotifyButton(GameObject go)
    {

    }

    private void _UpdateNotifyList()
    {
        if (null == NotifyListRoot
            || null == NotifyItemPrefab)
        {
            return;
        }
    }

    #endregion

}
