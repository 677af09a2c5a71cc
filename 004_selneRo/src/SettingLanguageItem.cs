/*
 * Draws one row of the language list and drives the language switch and the timeout dialog for it.
 * Show fills the two labels and ticks the row whose type matches the current language. A click on
 * any other row opens a confirm box, and on OK the row raises UserSetLanguageType. Every row
 * listens for the result, but the static hasChangeLan flag lets only the first handler apply it.
 * That handler saves the type and runs WaitReload, which reloads config behind a loading panel,
 * swaps the English font and disposes the remote and gem singletons. Listeners are added in Awake
 * and removed in OnDestroy; Show must run before clicks work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.CorpsSystem;
using GemSystem = selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;

/// <summary>
/// 设置界面语言列表按钮
/// </summary>
public class SettingLanguageItem : MonoBehaviour
{
    private GameObject objCheck;
    private GameObject objActiveBG;
    private GameObject ObjNoActiveBG;
    private UILabel lbDefaultLanguage;  // 当前显示的语言文字
    private UILabel lbSelectLanguage;   // 可以选择语言类型的文字
    /// <summary>
    /// Static, so it is shared by every row. Each row is subscribed to the result event, so one
    /// result reaches them all; the first sets this to true and the rest return at once.
    /// RequestChangeLanguageType clears it before each new request.
    /// </summary>
    private static bool hasChangeLan = false;
    /// <summary>
    /// Static, so the flag is shared by every language item: the first timeout sets it and only
    /// that item shows the timeout dialog. It is cleared when the dialog's OK is pressed.
    /// </summary>
    private static bool bReconnecting = false;

    private int mLanguageType = 0;          // 语言配置的语言类型
    private int mLanguageStrID = 0;         // 语言配置的文字
    private int mSelectLanguageID = 0;      // 选择的语言类型

    private void Awake()
    {
        // If the row has no XDataSettingLanguageItem, all the view fields stay null, and
        // ButtonState and InitData skip them through their null checks.
        XDataSettingLanguageItem data = GetComponent<XDataSettingLanguageItem>();
        if (data != null)
        {
            this.enabled = data.enabled;
            objCheck = data.objCheck;
            objActiveBG = data.objActiveBG;
            ObjNoActiveBG = data.ObjNoActiveBG;
            lbDefaultLanguage = data.lbDefaultLanguage;
            lbSelectLanguage = data.lbSelectLanguage;
        }
        // The listeners are registered here in Awake, not in Show, so a row gets events even
        // before it has been shown.
        InitListener();
    }

    /// <summary>
    /// 用作初始化
    /// </summary>
    /// <param name="languageType"></param>
    /// <param name="languageStrID"></param>
    /// <param name="languageSelId"></param>
    public void Show(int languageType, int languageStrID, int languageSelId)
    {
        mLanguageType = languageType;
        mLanguageStrID = languageStrID;
        mSelectLanguageID = languageSelId;

        // The click handler is only bound inside InitWhenShow, so a row that was never shown
        // ignores clicks.
        InitWhenShow();
    }

    void OnDestroy()
    {
        RemoveLisetener();
    }

    #region logic

    private void InitWhenShow()
    {
        InitComponent();
        InitData();
    }

    private void InitComponent()
    {
        // Assigning onClick with = replaces the handler, so calling Show again does not stack
        // duplicate handlers.
        UIEventListener.Get(gameObject).onClick = LanguageClick;
    }

    /// <summary>
    /// 初始化中断
    /// </summary>
    private void InitData()
    {
        // The row is ticked when its own type equals the current language id. Every other row
        // shows the inactive background.
        ButtonState(mLanguageType == LanguageManager.GetInstance().GetCurLanguageId());
        if (lbDefaultLanguage)
        {
            lbDefaultLanguage.text = UIStringHelper.GetUIStringInfo(mLanguageStrID);//具体文字.
        }
        if (lbSelectLanguage)
        {
            lbSelectLanguage.text = UIStringHelper.GetUIStringInfo(mSelectLanguageID);//语言本身.
        }
    }




    #endregion

    #region Listener

    private void InitListener()
    {
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.UserSetLanguageTypeResult, NotifyChangeLanguageTypeResult);
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.UserConnectTimeOut, OnConnectTimeOut);
    }

    private void RemoveLisetener()
    {
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.UserSetLanguageTypeResult, NotifyChangeLanguageTypeResult);
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.UserConnectTimeOut, OnConnectTimeOut);
    }

    #endregion

    /// <summary>
    /// 按钮状态
    /// </summary>
    /// <param name="isShow"></param>
    private void ButtonState(bool isShow)
    {
        if (objCheck != null)
        {
            objCheck.SetActive(isShow);
        }
        if (ObjNoActiveBG != null)
        {
            ObjNoActiveBG.SetActive(!isShow);
        }
        if (objActiveBG != null)
        {
            objActiveBG.SetActive(isShow);
        }
    }

    /// <summary>
    /// 强制语言切换
    /// </summary>
    /// <param name="go"></param>
    void LanguageClick(GameObject go)
    {
        //切换语言后重启.
        string reLanguageInfo = UIStringHelper.GetUIStringInfo(771);
        // The hint is string 771, then the selected-language label, then a newline, and after that
        // string 770. Clicking the row of the current language does nothing.
        reLanguageInfo = reLanguageInfo + lbSelectLanguage.text + "\n";
        if (LanguageManager.GetInstance().GetCurLanguageId() != mLanguageType)
        {
            string hintStr = reLanguageInfo + UIStringHelper.GetUIStringInfo(770);
            // The change is only requested from the confirm box's OK callback, never straight from
            // the click.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(hintStr, RequestChangeLanguageType, MessageTipType.Long);
        }
    }


    /// <summary>
    /// reset语言
    /// </summary>
    /// <param name="param"></param>
    private void NotifyChangeLanguageTypeResult(System.Object param)
    {
        if (hasChangeLan == true)
        {
            return;
        }
        hasChangeLan = true;

        // The language type comes boxed in the event parameter and is unboxed here as an int.
        int languageType = (int)param;
        //选择切换语言.
        LanguageManager.GetInstance().setCurLanguageType(languageType);
        //记录语言类型
        SystemSettingManager.GetInstance().SaveSetting(SettingDefine.LanguageType, languageType);
        //记录切换语言按键ui.
        ButtonState(mLanguageType == LanguageManager.GetInstance().GetCurLanguageId());
        //添加重新reload语言操作.luaguage.
        StartCoroutine(WaitReload());
    }

    private IEnumerator WaitReload()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Show();
        //reload  all  configUI
        yield return StartCoroutine(LanguageManager.GetInstance().SynReLoadConfig());

        ThirdPtfMgr.Instance.SetLanguage(LanguageManager.GetInstance().GetCurLanguageName());
        // 设置标题字体/使标题隐藏或显示/修改按钮文字位置.
        TitleFont.InitTitleFont();

        // For language id 0 the English font bundle is loaded only when UILabel.FontEn is still
        // null, so it is kept across switches. Any other id clears the font.
        if (LanguageManager.GetInstance().GetCurLanguageId() == 0)
        {
            if (null == UILabel.FontEn)
            {
                GameObject FontGo = (GameObject)cybeZo.FS.LoadFromAssetBundle(null, "FontEn/brandon_reg");
                if (FontGo != null)
                {
                    UILabel.FontEn = FontGo.GetComponent<UIFont>();
                }
            }
        }
        else
        {
            UILabel.FontEn = null;
        }
        DragPanelItemCreator.Instance.Dispose();
        // The loading panel is hidden only after the font and the drag-item cache have been reset.
        // The success event and the disposals come after it.
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
        cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.SystemChangeLanguageSuccess, null);
        cybeZo.TSingleton<RemoteManager>.GetInstance().Dispose();
        cybeZo.TSingleton<GemSystem.GemSystem>.GetInstance().Dispose();

        InitSwicthLanguageData();
    }

    /// <summary>
    /// 用于切换语言时重新初始化语言数据
    /// </summary>
    private void InitSwicthLanguageData()
    {
        Debug.Log("...bjname =" + ThirdPtfMgr.Instance.s_AfreecaTv_ClanName);
        //初始化BJ数据
        cybeZo.TSingleton<AfreecaMgr>.GetInstance().enabled = (ThirdPtfMgr.Instance.GetChannelType() == 1205);
        string livingName = ThirdPtfMgr.Instance.s_AfreecaTv_ClanName;
        string livingPicUrl = ThirdPtfMgr.Instance.s_AfreecaTv_clanhead;
        cybeZo.TSingleton<AfreecaMgr>.GetInstance().InitMyAfreecaInfo(livingName, livingPicUrl);
        PlayerPrefs.SetString(RecruitInvitePanel.RecruitTextureURL, string.Empty);  // 删除招募图文链接信息.
    }

    /// <summary>
    /// 请求语言变更
    /// </summary>
    private void RequestChangeLanguageType()
    {
        // The guard is cleared first so the coming result is handled. The cast to byte keeps the
        // low 8 bits, so a type of 257 would be sent as 1.
        hasChangeLan = false;
        cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UserSetLanguageType, (byte)mLanguageType);
    }

    private void OnConnectTimeOut(System.Object param)
    {
        // The flag is static, so a timeout that reaches every row, or a repeated timeout, opens
        // only one dialog until OK is pressed.
        if (!bReconnecting)
        {
            OnGameTimeOut();
        }
    }

    /// <summary>
    /// OnGameTimeOut
    /// </summary>
    private void OnGameTimeOut()
    {
        Debug.Log("OnGameTimeOut.....");
        bReconnecting = true;
        MessageCallBackParam msg = new MessageCallBackParam();
        msg.message = UIHelper.getString(254);
        msg.callback = OkCallBack;
        cybeZo.TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.MessageDig, msg);
    }

    /// <summary>
    /// OkCallBack
    /// </summary>
    private void OkCallBack()
    {
        // Clearing the flag lets the next timeout show a dialog again. With a live socket the
        // manager is disposed and auto-connect is flagged; with no socket it reconnects directly.
        bReconnecting = false;
        if (cybeZo.TSingleton<RemoteManager>.GetInstance().gameSocket != null)
        {
            cybeZo.TSingleton<SocketExceptionMgr>.GetInstance().IsAutoConnectPublishServer = true;
            cybeZo.TSingleton<RemoteManager>.GetInstance().Dispose();
        }
        else
        {
            cybeZo.TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
        }

        PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true).Show();
        // The gray loading panel is hidden after a fixed 5 seconds, whether or not the reconnect
        // has finished.
        StartCoroutine(DelayHideLoading(5f));
    }

    private IEnumerator DelayHideLoading(float t)
    {
        yield return new WaitForSeconds(t);
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(string.Empty, true).Hide();
    }
}
