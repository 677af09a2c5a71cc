/*
 * A BaseMessage dialog with a cancel button and an optional countdown that cancels on its own. The
 * ShowMessage overloads store the OK and cancel callbacks and the countdown, then show the text in
 * the Default or Long layout. Each frame, Update treats Escape as cancel and lowers cancelCDTime
 * by one per elapsed interval, writing the number to lbCancelCD. When the count reaches zero, it
 * runs the cancel callback, restores the default button texts and hides, the same as pressing
 * cancel. Show and Hide register and release back-key handling.
 */
using PlayerUIManager;
using UnityEngine;
using selneRo.DataManager.UIString;
using selneRo.GameLogic.Others;
using selneRo.Project.Helper;
using cybeZo;

public class MessageSwapCheckPanel : BaseMessage{
    /// <summary>
    /// Seconds per countdown step. Update compares with a strict &gt;, so each step needs slightly
    /// more than one second.
    /// </summary>
    private const int intervalTime = 1;
    /// <summary>
    /// 取消按钮
    /// </summary>
    private GameObject ButtonCancel;
    /// <summary>
    /// 取消按钮回调
    /// </summary>
    OnClickHandler mCancelCallBack = null;

    public UISprite buttonOKIcon;
    public UISprite buttonCancelIcon;

    private UILabel lbCancel;
    private UILabel lbCancelCD;
    private UILabel lbOKCD;

    private UISprite OKICon;
    private UISprite CancelIcon;

    /// <summary>
    /// Any value above zero turns on the countdown in Update.
    /// </summary>
    private int cancelCDTime = 0;
    private float addTime = 0;

    private MixGraphicText mMix;

    protected override void Awake()
    {
        base.Awake();
        XDataMessageSwapCheckPanel xdata = GetComponent<XDataMessageSwapCheckPanel>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            ButtonCancel = xdata.ButtonCancel;
            lbCancel = xdata.CancelLabel;
            buttonOKIcon = xdata.buttonOKIcon;
            buttonCancelIcon = xdata.buttonCancelIcon;
            lbCancelCD = xdata.lbCancelCD;
        }
        _Init();
    }

    private void _Init()
    {
        UIHelper.Register(ButtonCancel).onClick = OnClickCancel;

        InitData();
    }

    public override void Show()
    {
        base.Show();
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
        return base.Hide();
    }

    void Update()
    {
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickCancel(null);
            }
        }

        // The countdown runs only when lbCancelCD is assigned. Without it, cancelCDTime never
        // falls and nothing cancels on its own.
        if (cancelCDTime > 0 && lbCancelCD != null)
        {

            addTime += Time.deltaTime;
            // When a step fires, addTime goes back to 0 and the excess is dropped. For example,
            // with CDTime 3 the label shows 2, 1 and 0 over about three seconds, then the cancel
            // runs.
            if (addTime > intervalTime)
            {
                addTime = 0;
                cancelCDTime--;
                lbCancelCD.text = cancelCDTime.ToString();
            }
            if (cancelCDTime <= 0)
            {
                if (mCancelCallBack != null)
                {
                    mCancelCallBack();
                }
                _Reset();
                Hide();
            }
        }

    }

    public void ShowMessage(string msg, string msgTips, MessageTipType type = MessageTipType.Default)
    {
        Show();
        // In the Default layout only msgTips is shown, and msg is not displayed. Layouts other
        // than Default and Long show the panel without touching the labels.
        if (type == MessageTipType.Default)
        {
            if (lbLongContent != null)
            {
                NGUITools.SetActive(lbLongContent.cachedGameObject, false);
            }
            if (lbContentBk != null)
            {
                lbContentBk.text = msgTips;
                NGUITools.SetActive(lbContentBk.cachedGameObject, true);
            }
        }
        else if (type == MessageTipType.Long)
        {
            if (lbLongContent != null)
            {
                NGUITools.SetActive(lbLongContent.cachedGameObject, true);
                lbLongContent.text = msg;
            }
            if (lbContentBk != null)
            {
                lbContentBk.text = msgTips;
                NGUITools.SetActive(lbContentBk.cachedGameObject, true);                
            }
           
        }
    }

    public void ShowMessage(string msg, string msgTips, OnClickHandler okCallBack, MessageTipType type = MessageTipType.Default)
    {
        // Clears any countdown and cancel callback left over from an earlier timed message, so
        // this one never cancels on its own.
        mCancelCallBack = null;
        cancelCDTime = 0;
        addTime = 0;
        mOkCallBack = okCallBack;

        ShowMessage(msg, msgTips, type);
    }

    public void ShowMessage(string msg, string msgTips, int CDTime, OnClickHandler okCallBack, OnClickHandler cancelCallBack, MessageTipType type = MessageTipType.Default)
    {
        mOkCallBack = okCallBack;
        mCancelCallBack = cancelCallBack;

        ShowMessage(msg, msgTips, type);
        // The countdown is set after showing. The label keeps its previous text until the first
        // step.
        cancelCDTime = CDTime;
    }

    public void ShowSpecialMessage(string msg, string msgTips, OnClickHandler okCallBack, OnClickHandler cancelCallBack)
    {
        // Only the cancel callback is kept here. The OK callback goes to the base
        // ShowSpecialMessage together with the MixGraphicText.
        mCancelCallBack = cancelCallBack;

        DelayShowMixText(msg, lbLongContent, okCallBack);
    }

    private void DelayShowMixText( string text, UILabel label, OnClickHandler callBackOk )
    {
        // Fetched once and cached. If the component is missing, nothing is shown.
        if (mMix == null)
            mMix = GetComponent<MixGraphicText>();

        if (mMix != null)
            ShowSpecialMessage(text, label, mMix, callBackOk);
    }

    public void ShowMessage(string msg, string msgTips, string okText, string cancelText, int CDTime, OnClickHandler okCallBack, OnClickHandler cancelCallBack, MessageTipType type = MessageTipType.Default)
    {
        // Custom button texts stay in place until _Reset restores the defaults after a cancel or a
        // countdown timeout.
        if (lbOK != null)
        {
            lbOK.text = okText;
        }
        if (lbCancel != null)
        {
            lbCancel.text = cancelText;
        }
        ShowMessage(msg, msgTips, CDTime, okCallBack, cancelCallBack, type);
    }

    private void InitData()
    {
    }

    void _Reset()
    {
        UIStringData data = null;
        if (lbOK != null)
        {
            // Default texts come from the UI string table, ID 42 for OK and ID 64 for cancel.
            UIStringDataManager.GetInstance().GetData((int)UIStringDefineEnum.enum_ID_42, ref data);
            if (data != null)
            {
                lbOK.text = data.Content;
            }
        }

        if (lbCancel != null)
        {
            UIStringDataManager.GetInstance().GetData((int)UIStringDefineEnum.enum_ID_64, ref data);
            if (data != null)
            {
                lbCancel.text = data.Content;
            }
        }

    }

    /// <summary>
    /// 取消按钮按下
    /// </summary>
    void OnClickCancel(GameObject go)
    {
        // The callback runs before the texts are reset and the panel hides.
        if (mCancelCallBack != null)
        {
            mCancelCallBack();
        }

        _Reset();
        Hide();
    }
}
