/*
 * Extends the notice panel into a confirm dialog with a cancel button and an optional icon area
 * holding a message label, a name label and a sprite. Awake reads the cancel button and icon root
 * after the base class has wired OK, then looks up the icon area's children by name. The show
 * overloads show or hide the icon area, store or clear the cancel callback, and hand the text and
 * OK callback to BaseMessage; Show and most overloads also register this instance's back-key check
 * with ThirdPtfMgr. Update treats a released Escape key as Cancel. Cancel runs its callback before
 * Reset and Hide, while OK runs its callback after them.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.DataManager.UIString;
using selneRo.Project.UIScript;
using cybeZo;

public class MessageCheckPanel : BaseMessage
{
    GameObject ButtonCancel = null;
    GameObject objIconRoot = null;

    UILabel lbCancel = null;
    UILabel lbIconMsg = null;
    UILabel lbName = null;
    UISprite sptIcon = null;
    /// <summary>
    /// Set by the overloads that take one and cleared by the others; run by OnClickCancel.
    /// </summary>
    BaseMessage.OnClickHandler mCancelCallBack = null;

    UIWidget mCancelWgt = null;
    UIButtonAnimation mCancelBtnAnim = null;

    Collider mCancelCollider = null;

    /// <summary>
    /// Fetched from this GameObject on first use by DelayShowMixText, then kept.
    /// </summary>
    MixGraphicText mMix = null;



    protected override void Awake()
    {
        base.Awake();
        XDataMessageCheckPanel data = GetComponent<XDataMessageCheckPanel>();
        if (data != null)
        {
            enabled = data.enabled;
            ButtonCancel = data.ButtonCancel;
            lbCancel = data.CancelLabel;
            objIconRoot = data.objIconRoot;
        }

        // This is the class's own _Init; BaseMessage's private one already ran inside base.Awake.
        _Init();
    }


    void _Init()
    {
        UIHelper.Register(ButtonCancel).onClick = OnClickCancel;

        if (ButtonCancel)
        {
            mCancelWgt = ButtonCancel.GetComponent<UIWidget>();
            mCancelBtnAnim = ButtonCancel.GetComponent<UIButtonAnimation>();
            mCancelCollider = ButtonCancel.collider;
        }

        if (objIconRoot)
        {
            // The icon area starts hidden; only the icon overloads turn it on, and Reset turns it
            // off again.
            objIconRoot.SetActive(false);
        }

        InitData();
    }

    public override void Show()
    {
        // In the main game state the panel moves to the TopUI layer before showing.
        if (GameStateManager.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.MainGameState)
        {
            UIHelper.SetGameObjLayer(gameObject, LayerMask.NameToLayer("TopUI"));
        }

        base.Show();
        // Registers this instance for the back-key check that Update polls; Hide clears it.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
        return base.Hide();
    }

    // PS:移动平台专用
    void Update()
    {
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            //  Input.GetKeyDown(KeyCode.Escape)不能收到按下的事件，只有抬起的事件
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape acts like the Cancel button, with a null sender.
                OnClickCancel(null);
            }
        }
    }

    //设置按钮可点击状态
    public void SetCancelButtonState(bool bEnabled)
    {
        if (mCancelWgt)
        {
            // Same dimming and click blocking as SetOKButtonState, applied to the cancel button.
            mCancelWgt.alpha = bEnabled ? 1f : 0.6f;
        }
        if (mCancelBtnAnim)
        {
            mCancelBtnAnim.enabled = bEnabled;
        }
        if (mCancelCollider)
        {
            mCancelCollider.enabled = bEnabled;
        }
    }

    /// <summary>
    /// 3.显示消息，按照类型显示样式(不需图标)
    /// </summary>
    /// <param name="msg">文本信息</param>
    /// <param name="okCallBack">点击确定按钮的回调</param>
    /// <param name="type">类型：Default：普通类型，Long：长条类型</param>
    public void ShowMessageAction(string msg, UnityEngine.Events.UnityAction okCallBack, MessageTipType type = MessageTipType.Default)
    {
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

        //1.隐藏icon区域
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

        // With no cancel callback, Cancel and Escape only reset and hide the panel.
        mCancelCallBack = null;

        //2.调用继续显示文本
        base.ShowMessageAction(msg, okCallBack, type);
    }

    /// <summary>
    /// 2.显示消息，按照类型显示样式(不需图标)
    /// </summary>
    /// <param name="msg">文本信息</param>
    /// <param name="okCallBack">点击确定按钮的回调</param>
    /// <param name="type">类型：Default：普通类型，Long：长条类型</param>
    public void ShowMessage(string msg, OnClickHandler okCallBack, MessageTipType type = MessageTipType.Default)
    {
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

        //1.隐藏icon区域
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

        mCancelCallBack = null;

        //2.调用继续显示文本
        base.ShowMessage(msg, okCallBack, type);
    }

    /// <summary>
    /// 1.显示消息，按照类型显示样式
    /// </summary>
    /// <param name="msg">文本信息</param>
    /// <param name="okCallBack">点击确定按钮的回调</param>
    /// <param name="cancelCallBack">点击取消按钮的回调</param>
    /// <param name="type">类型：Default：普通类型，Long：长条类型</param>
    public void ShowMessage(string msg, OnClickHandler okCallBack, OnClickHandler cancelCallBack, MessageTipType type = MessageTipType.Default)
    {
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

        //1.隐藏icon区域
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

        mCancelCallBack = cancelCallBack;

        //2.调用继续显示文本
        base.ShowMessage(msg, okCallBack, type);
    }

    /// <summary>
    /// 显示特殊字符串用
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="okCallBack">Ok call back.</param>
    /// <param name="cancelCallBack">Cancel call back.</param>
    public void ShowSpecialMessage(string msg, OnClickHandler okCallBack, OnClickHandler cancelCallBack)
    {
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

        // This cancel callback survives because BaseMessage.ShowSpecialMessage calls BaseMessage's
        // own ShowMessage; this class's ShowMessage with the same signature hides rather than
        // overrides it, so its clearing of mCancelCallBack does not run.
        mCancelCallBack = cancelCallBack;

        DelayShowMixText(msg, lbLongContent, okCallBack);
    }

    void DelayShowMixText(string text, UILabel label, OnClickHandler callBackOk)
    {
        if (mMix == null)
        {
            // Without a MixGraphicText on this GameObject, DelayShowMixText does nothing.
            mMix = GetComponent<MixGraphicText>();
        }

        if (mMix != null)
        {
            ShowSpecialMessage(text, label, mMix, callBackOk);
        }
    }

    /// <summary>
    /// 4.显示消息
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="okText">Ok text.</param>
    /// <param name="cancelText">Cancel text.</param>
    /// <param name="okCallBack">Ok call back.</param>
    /// <param name="cancelCallBack">Cancel call back.</param>
    /// <param name="type">Type.</param>
    public void ShowMessage(string msg, string okText, string cancelText, OnClickHandler okCallBack, OnClickHandler cancelCallBack, MessageTipType type = MessageTipType.Default)
    {
        if (lbOK != null)
        {
            // Custom captions stay until Reset puts the string-table texts back on the next click.
            lbOK.text = okText;
        }

        if (lbCancel != null)
        {
            lbCancel.text = cancelText;
        }

        ShowMessage(msg, okCallBack, cancelCallBack, type);
    }

    /// <summary>
    /// 5.显示带ICON的消息（OK按钮消息）
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="anotherMsg">Another message.</param>
    /// <param name="spriteName">Sprite name.</param>
    /// <param name="okCallBack">Ok call back.</param>
    /// <param name="type">Type.</param>
    public void ShowMessage(string msg, string anotherMsg, string spriteName, OnClickHandler okCallBack, MessageTipType type = MessageTipType.Default)
    {
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        if (objIconRoot)
        {
            objIconRoot.SetActive(true);
        }

        if (type == MessageTipType.Long)
        {
            lbIconMsg.fontSize = 26;
        }
        else
        {
            lbIconMsg.fontSize = 38;
        }

        // The mix step goes through BaseMessage.ShowSpecialMessage, which also writes msg into the
        // long label with a Long show. The call below then shows string.Empty in the text label
        // for this type, so the message stays only in the icon label.
        DelayShowMixText(msg, lbIconMsg, okCallBack);

        if (lbName)
        {
            lbName.text = anotherMsg;
        }

        if (sptIcon)
        {
            sptIcon.spriteName = spriteName;
        }

        mCancelCallBack = null;

        base.ShowMessage(string.Empty, okCallBack, type);
    }

    /// <summary>
    /// 6.显示带ICON的消息（OK,取消按钮消息）
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="anotherMsg">Another message.</param>
    /// <param name="spriteName">Sprite name.</param>
    /// <param name="okCallBack">Ok call back.</param>
    /// <param name="cancelCallBack">Cancel call back.</param>
    /// <param name="type">Type.</param>
    public void ShowIconMessage(string msg, string anotherMsg, string spriteName, OnClickHandler okCallBack, OnClickHandler cancelCallBack, MessageTipType type = MessageTipType.Default)
    {
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        if (objIconRoot)
        {
            objIconRoot.SetActive(true);
        }

        if (type == MessageTipType.Long)
        {
            lbIconMsg.fontSize = 26;
        }
        else
        {
            lbIconMsg.fontSize = 38;
        }

        DelayShowMixText(msg, lbIconMsg, okCallBack);

        if (lbName)
        {
            lbName.text = anotherMsg;
        }

        if (sptIcon)
        {
            sptIcon.spriteName = spriteName;
        }

        // Same sequence as the OK-only icon overload, but keeps the cancel callback.
        mCancelCallBack = cancelCallBack;

        base.ShowMessage(string.Empty, okCallBack, type);
    }

    /// <summary>
    /// Like BaseMessage.ShowSpecialMessage, but finds the tags itself, works on any label and
    /// writes the text straight to it instead of showing a long message.
    /// </summary>
    void SpecialMessage(UILabel msgLabel, string msg)
    {
        Dictionary<int, string> dic = GetSpecialCharDictionary(msg);

        if (dic == null)
        {
            return;
        }

        //初始化一下，可能gameObject还没激活
        InitShow();

        DestroySpecialIcon();

        foreach (int index in dic.Keys)
        {
            if (msgLabel != null)
            {
                if (index < 0)
                {
                    msgLabel.text = msg;
                    return;
                }
                // Measured on the tagged text; the tags become blanks only at the end.
                Vector3 posInLabel = GetWordPositionInLabel(msgLabel, msg, index);
                UISprite iconSp = NGUITools.AddChild<UISprite>(msgLabel.cachedGameObject);
                iconSp.atlas = atlas;
                iconSp.spriteName = GetReplaceSpecialChars(dic[index]);

                iconSp.MakePixelPerfect();
                posInLabel.x = posInLabel.x - msgLabel.width / 2 + iconSp.width / 2;

                float posY = GetYPosition(msgLabel, iconSp, msg, index);

                posInLabel.y = posY;

                iconSp.transform.localPosition = posInLabel;
            }
        }
        msgLabel.text = GetRealMessage(msg);
    }

    void InitData()
    {
        if (objIconRoot == null)
        {
            return;
        }

        // Children are found by name under the icon root; any missing one leaves its field null.
        Transform child = objIconRoot.transform.FindChild("Label3");
        if (child)
        {
            lbIconMsg = child.GetComponent<UILabel>();
        }

        child = objIconRoot.transform.FindChild("Name");
        if (child)
        {
            lbName = child.GetComponent<UILabel>();
        }

        child = objIconRoot.transform.FindChild("Icon_Country");
        if (child)
        {
            sptIcon = child.GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    protected override void Reset()
    {
        // The base Reset restores the OK caption and re-enables OK; this adds the cancel caption
        // and button state and hides the icon area.
        base.Reset();

        UIStringData uiData = null;


        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

        if (lbOK != null)
        {
            uiData = UIStringDataManager.GetInstance().GetData((int)UI_ID.UOK);
            if (uiData != null)
                lbOK.text = uiData.Content;//"确定";

        }

        if (lbCancel != null)
        {
            uiData = UIStringDataManager.GetInstance().GetData((int)UI_ID.UCANCEL);
            if (uiData != null)
                lbCancel.text = uiData.Content;//"取消";
        }

        SetCancelButtonState(true);
    }

    void OnClickCancel(GameObject go)
    {
        // The callback runs before Reset and Hide, so if it shows this panel again, the Hide that
        // follows hides it.
        if (mCancelCallBack != null)
        {
            mCancelCallBack();
        }
        Reset();
        Hide();
    }


}
