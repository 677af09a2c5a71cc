/*
 * Runs a login screen that takes an account name and password and hands them to the LoginRegMgr_LY
 * panel. When that panel reports a finished login, it builds the login parameters and raises a
 * public-login UI event. The panel hides once that login's result event arrives. Initialize must
 * run before Show, because it finds the input fields and the warning object. Show and Hide
 * subscribe and unsubscribe the LY-finished handler. The public-login result listener lives from
 * Initialize until OnDestroy.
 */
using System.Collections;
using selneRo.Project.Assets.Scripts.DataManager;

using UnityEngine;
using selneRo.GameLogic.UILogic;
using cybeZo;

namespace selneRo.Project.UIScript
{
public class LoginPanel : NGUIBasePanel {
    private UIInput _inputAccount;
    private UIInput _inputPwd;
    private GameObject _warnObj;
    /// <summary>
    /// Time.time recorded at Show, so that a successful login keeps the panel up for at least one
    /// second after it appeared.
    /// </summary>
    private float _inPanelTime;

    protected override void Awake()
    {
        base.Awake();
    }

    #region 生命周期
    public override void Show()
    {
        PlayerUIManager.UIManager.Instance
            .GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true)
            .AddEventListener(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, _OnLyLoginFinished);

        _inPanelTime = Time.time;
        // Scaling x and y to zero hides the warning box without deactivating it, so its animation
        // can still play later.
        _warnObj.transform.localScale = new Vector3(0.0f, 0.0f, 1f);
        base.Show();
    }

    public override bool Hide()
    {
        PlayerUIManager.UIManager.Instance
            .GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true)
            .RemoveEventListener(LoginRegMgr_LY.LRMgrEvent.LRMgrEvent_LoginFinished, _OnLyLoginFinished);

        base.Hide();
        return true;
    }

    protected override void OnDestroy()
    {
        _RemoveListener();
        base.OnDestroy();
    }
    protected override void Initialize()
    {
        _Init();
        _InitListener();
    }

    #endregion 生命周期

    private void _Init()
    {
        Transform transf = base.transform;
        _inputAccount = transf.Find("input/InputAccount").GetComponent<UIInput>();
        _inputPwd = transf.Find("input/InputPwd").GetComponent<UIInput>();
        _warnObj = transf.Find("Warn").gameObject;

        GameObject btnObj_Reg = transf.Find(@"Btn/Btn_Register").gameObject;
        GameObject btnObj_Login = transf.Find(@"Btn/Btn_Login").gameObject;
        UIEventListener.Get(btnObj_Reg).onClick = _OnClickReg;
        UIEventListener.Get(btnObj_Login).onClick = _OnClickLogin;

        // Pre-fills the account name saved by the last successful LY login; the password field
        // always starts blank.
        SetInput(PlayerPrefs.GetString("UserName", string.Empty), string.Empty);
    }

    private void _InitListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener((UILogicEventDefine.EUILogicEvent)eUIEvent.EUIEvent_PUBLICLOGIN_RS, _OnNotifyPublicLoginSuc);
    }

    private void _RemoveListener()
    {   
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener((UILogicEventDefine.EUILogicEvent)eUIEvent.EUIEvent_PUBLICLOGIN_RS, _OnNotifyPublicLoginSuc);
    }

    #region logic
    // 赋值
    public void SetInput(string name, string pwd)
    {
        _inputAccount.value = name;
        _inputPwd.value = pwd;
    }

    #region LY
    private void _OnLyLoginFinished(object param)
    {
        // A nonzero result counts as an error: the loading panel opened by the login click is
        // closed and no public login is raised.
        if ((int)param != 0)
        {
            //错误
            PlayerUIManager.UIManager.Instance
                .GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            return;
        }

        // ly login suc
        stLoginParam param1 = new stLoginParam
        {
            serverIndex = ThirdPtfMgr.Instance.GetChannelType(),
            strName = _inputAccount.value,
            strPsw = PlayerUIManager.UIManager.Instance
            .GetPanel<LoginRegMgr_LY>(UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).AutoCode,
            strVersion = Device.getVersion()
        };

        // The account name is saved only on this success path, so a failed attempt never
        // overwrites the remembered name.
        PlayerPrefs.SetString("UserName", _inputAccount.value);
        // Only the account name is kept; a password an earlier version stored is removed.
        PlayerPrefs.DeleteKey("UserPassword");

        // The raised parameters carry the LY manager's AutoCode as the password, not the text
        // typed into the password field.
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent((UILogicEventDefine.EUILogicEvent)PUBLIC_LOGIN_LOGIC_EVENT.EUIEvent_DoPublicLogin,param1);
    }

    #endregion LY

    private void _OnNotifyPublicLoginSuc(object param)
    {
        int errorCode = (int)param;
        if (errorCode == 0)
        {
            // For example, if the panel was shown at 10.3 and success arrives at 10.6, only 0.3 s
            // have passed, so delayHide(0.7) hides it at 11.3. On a nonzero error code the panel
            // stays open, but the loading panel below is closed in every case.
            if (Time.time - _inPanelTime >= 1f)
            {
                Hide();
            }
            else
            {
                delayHide(1f - Time.time + _inPanelTime);
            }
        }
        PlayerUIManager.UIManager.Instance
            .GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
    }

    #endregion logic

    #region util function

    private void delayHide(float time)
    {
        this.StartCoroutine(_delayHide(time));
    }

    /// <summary>
    /// Runs as a coroutine on this component, waiting the given seconds before calling Hide.
    /// </summary>
    private IEnumerator _delayHide(float time)
    {
        yield return new WaitForSeconds(time);
        Hide();
    }

    #endregion util function

    #region event
    /// <summary>
    /// Closes this panel before opening the register panel, so the two are not shown together.
    /// </summary>
    private void _OnClickReg(GameObject go)
    {
        Hide();
        PlayerUIManager.UIManager.Instance.GetPanel<RegisterPanel>(
            UIPrefabManager.UIDefine["RegisterPanel"], true).Show();
    }

    private void _OnClickLogin(GameObject go)
    {
        // Both fields are required; when either is empty, text 388 from UIHelper is shown in the
        // warning box and no loading panel or LY login starts.
        if (_inputAccount.value == string.Empty || _inputPwd.value == string.Empty)
        {
            ShowMessage(UIHelper.getString(388));
            return;
        }
        // Clears any earlier warning before the new attempt begins.
        _warnObj.transform.localScale = new Vector3(0.0f, 0.0f, 1f);
        PlayerUIManager.UIManager.Instance
            .GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();

        PlayerUIManager.UIManager.Instance.GetPanel<LoginRegMgr_LY>(
              UIPrefabManager.UIDefine["LoginRegMgr_LY"], true).LoginInLY(_inputAccount.value,_inputPwd.value);
    }
    #endregion event

    private void ShowMessage(string msg)
    {
        if (_warnObj != null)
        {
            _warnObj.GetComponentInChildren<UILabel>().text = msg;

            // An empty message plays the warning clip backwards from its end; any other text plays
            // it forwards from time zero. The clip's own keys decide how the box appears or
            // disappears.
            if (msg == string.Empty)
            {
                _warnObj.animation[_warnObj.animation.clip.name].speed = -1;
                _warnObj.animation[_warnObj.animation.clip.name].time = _warnObj.animation[_warnObj.animation.clip.name].length;

                _warnObj.animation.Play();
            }
            else
            {
                _warnObj.animation[_warnObj.animation.clip.name].speed = 1;
                _warnObj.animation[_warnObj.animation.clip.name].time = 0;

                _warnObj.animation.Play();
            }
        }
    }
}
}
