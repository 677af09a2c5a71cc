/*
 * Shows a one-button notice panel and runs a stored callback when OK is clicked. Text goes either
 * to a short content label, copied raw into a background label, or to a long content label. Awake
 * copies widget references from an XDataBaseMessage component and records each label's starting
 * pivot, spacing and font size, so every show can restore them. Each ShowMessage or
 * ShowMessageAction call stores one of two callback kinds and clears the other; OnClickOK resets
 * the button, hides the panel, then fires whichever is set. For long text, '@zs' tags can become
 * sprites: the tag's character position is measured from NGUI's wrapped layout, a sprite is placed
 * there as a child of the long label, and the tag is swapped for blanks.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.DataManager.UIString;
using cybeZo;

/// <summary>
///  消息提示面板基础类：
///  普通格式 ：类似公告
///  Long格式：长提示格式，类似拍卖会物品等
///  PS:其他更复杂的情况可以继承使用
/// </summary>

public class BaseMessage : NGUIBasePanel
{

    /// <summary>
    /// Callback type for OK, stored in mOkCallBack; mOkCallBack1 holds the UnityAction form, and
    /// each ShowMessage or ShowMessageAction call leaves at most one of the two set.
    /// </summary>
    public delegate void OnClickHandler();

    public OnClickHandler mOkCallBack;

    private UnityEngine.Events.UnityAction mOkCallBack1;

    public UIAtlas atlas;
    public UILabel lbContent;
    public UILabel lbContentBk;//背景内容
    public UILabel lbLongContent;

    public UILabel lbOK;

    private GameObject btnOK, IconPrefab;

    /// <summary>
    /// Starting layout of lbContent, captured in Awake; every Default show writes it back, so
    /// layout changes made to the label elsewhere do not last past the next show.
    /// </summary>
    UIWidget.Pivot contentPivot;
    int contentSpacingX;
    int contentSpacingY;
    int contentFontSize;

    /// <summary>
    /// Same for lbLongContent, restored on every Long show.
    /// </summary>
    UIWidget.Pivot longContentPivot;
    int longContentSpacingX;
    int longContentSpacingY;
    int longContentFontSize;

    UIWidget mOkWgt = null;
    UIButtonAnimation mOkBtnAnim = null;

    Collider mOkCollider = null;

    /// <summary>
    /// Tags recognised inside long messages; only index 0 is mapped to a sprite by
    /// GetReplaceSpecialChars.
    /// </summary>
    private string[] strSpecialTagArray = new string[] { "@zs" };


    protected override void Awake()
    {
        base.Awake();
        XDataBaseMessage data = GetComponent<XDataBaseMessage>();
        if (data != null)
        {
            enabled = data.enabled;
            lbContent = data.Content;
            if (lbContent)
            {
                contentPivot = lbContent.pivot;
                contentSpacingX = lbContent.spacingX;
                contentSpacingY = lbContent.spacingY;
                contentFontSize = lbContent.fontSize;
            }

            lbContentBk = data.ContentBk;
            lbLongContent = data.LongContent;

            if (lbLongContent)
            {
                longContentPivot = lbLongContent.pivot;
                longContentSpacingX = lbLongContent.spacingX;
                longContentSpacingY = lbLongContent.spacingY;
                longContentFontSize = lbLongContent.fontSize;
            }
            btnOK = data.OkButton;
            atlas = data.atlas;
            lbOK = data.LabelOK;
        }
        _Init();
    }

    public override bool Hide()
    {
        // Icons are children of the long label, so they are destroyed before hiding and a later
        // show starts without old sprites.
        DestroySpecialIcon();
        return base.Hide();
    }

    /// <summary>
    /// Runs at the end of Awake, after btnOK has come from the data component; the widget,
    /// animation and collider are cached for SetOKButtonState.
    /// </summary>
    void _Init()
    {
        UIHelper.Register(btnOK).onClick = OnClickOK;

        if (btnOK)
        {
            mOkWgt = btnOK.GetComponent<UIWidget>();
            mOkBtnAnim = btnOK.GetComponent<UIButtonAnimation>();
            mOkCollider = btnOK.collider;
        }
    }

    /// <summary>
    /// Show then Hide leaves the panel hidden after one full show cycle, and Hide's icon cleanup
    /// runs too; ShowSpecialMessage calls this before measuring text.
    /// </summary>
    public void InitShow()
    {
        Show();
        Hide();
    }

    //设置按钮可点击状态
    public void SetOKButtonState(bool bEnabled)
    {
        // Disabled means 60% alpha with animation and collider off, so the button looks greyed and
        // gets no clicks; each part is skipped if its component is missing. Reset turns it back on
        // after a click.
        if (mOkWgt)
        {
            mOkWgt.alpha = bEnabled ? 1f : 0.6f;
            mOkWgt.MarkAsChanged();
        }
        if (mOkBtnAnim)
        {
            mOkBtnAnim.enabled = bEnabled;
        }
        if (mOkCollider)
        {
            mOkCollider.enabled = bEnabled;
        }
    }
    

    /// <summary>
    /// 显示消息 (只显示)
    /// </summary>
    /// <param name="type">Type.</param>
    public void ShowMessage(string msg, MessageTipType type = MessageTipType.Default)
    {
        Show();

        // Default uses the short label plus its background copy; Long uses the long label alone.
        // Any other type only calls Show and leaves the labels as they were.
        if (type == MessageTipType.Default)
        {
            if (lbLongContent != null)
            {
                NGUITools.SetActive(lbLongContent.cachedGameObject, false);
            }
            if (lbContent != null)
            {
                NGUITools.SetActive(lbContent.cachedGameObject, true);
                lbContent.pivot = contentPivot;
                lbContent.spacingX = contentSpacingX;
                lbContent.spacingY = contentSpacingY;
                lbContent.fontSize = contentFontSize;
                // This label gets msg through UILabelContent.ParseContent, while the background
                // label below gets the raw string.
                UILabelContent.ParseContent(lbContent, msg, true);
            }
            if (lbContentBk != null)
            {
                NGUITools.SetActive(lbContentBk.cachedGameObject, true);
                lbContentBk.text = msg;
            }

        }
        else if (type == MessageTipType.Long)
        {
            if (lbLongContent != null)
            {
                NGUITools.SetActive(lbLongContent.cachedGameObject, true);
                lbLongContent.pivot = longContentPivot;
                lbLongContent.spacingX = longContentSpacingX;
                lbLongContent.spacingY = longContentSpacingY;
                lbLongContent.fontSize = longContentFontSize;
                UILabelContent.ParseContent(lbLongContent, msg, true);
            }

            if (lbContent != null)
            {
                NGUITools.SetActive(lbContent.cachedGameObject, false);
            }
            if (lbContentBk != null)
            {
                NGUITools.SetActive(lbContentBk.cachedGameObject, false);
            }
        }
    }


    /// <summary>
    /// 显示消息，点击按钮事件
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="okCallBack">Ok call back.</param>
    /// <param name="type">Type.</param>
    protected virtual void ShowMessageAction(string msg, UnityEngine.Events.UnityAction okCallBack, MessageTipType type = MessageTipType.Default)
    {
        // Each setter clears the other callback slot, so OnClickOK fires only the kind passed
        // last.
        ShowMessage(msg, type);
        mOkCallBack = null;
        mOkCallBack1 = okCallBack;
    }


    /// <summary>
    /// 显示消息，点击按钮事件，需要再按一次回调
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="okCallBack">Ok call back.</param>
    /// <param name="type">Type.</param>
    protected virtual void ShowMessage(string msg, OnClickHandler okCallBack, MessageTipType type = MessageTipType.Default)
    {
        ShowMessage(msg, type);
        mOkCallBack = okCallBack;
        mOkCallBack1 = null;
    }


    /// <summary>
    /// 显示特殊字符串接钻石
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="callBackOk">Call back ok.</param>
    public void ShowSpecialMessage(string msg, Dictionary<int, string> specialTagDic, OnClickHandler callBackOk)
    {
        // A null dictionary returns before anything is shown; an empty one shows the message with
        // no icons.
        if (specialTagDic == null)
        {
            return;
        }

        //初始化一下，可能gameObject还没激活
        InitShow();

        // Removes every child of the long label, not only icons, before new sprites are added.
        DestroySpecialIcon();

        foreach (int index in specialTagDic.Keys)
        {
            if (lbLongContent != null)
            {
                // Measured on msg with its tags still in place, because the keys are character
                // indices into that string; the tags become blanks only after the loop.
                Vector3 posInLabel = GetWordPositionInLabel(lbLongContent, msg, index);

                UISprite iconSp = NGUITools.AddChild<UISprite>(lbLongContent.cachedGameObject);
                iconSp.atlas = atlas;
                iconSp.spriteName = GetReplaceSpecialChars(specialTagDic[index]);

                iconSp.MakePixelPerfect();
                // The measured x is shifted by half the label width and half the icon width.
                // Example: x 40, label width 300, icon width 24 gives 40 - 150 + 12 = -98.
                posInLabel.x = posInLabel.x - lbLongContent.width / 2 + iconSp.width / 2;
                float posY = GetYPosition(lbLongContent, iconSp, msg, index);

                posInLabel.y = posY;

                iconSp.transform.localPosition = posInLabel;
            }
        }

        // Each tag becomes blank space where its sprite sits.
        msg = GetRealMessage(msg);

        ShowMessage(msg, callBackOk, MessageTipType.Long);
    }


    public void ShowSpecialMessage(string text, UILabel label, MixGraphicText mix, OnClickHandler callBackOk)
    {
        InitShow();
        ShowMessage(text, callBackOk, MessageTipType.Long);
        // The mix pass runs after ShowMessage, so ParseContent does not overwrite what it writes;
        // label need not be the long label.
        if (mix!=null)
        {
            mix.ShowGraphicText(label, text);
        }
    }

    /// <summary>
    /// 获取一行的起始显示位置
    /// </summary>
    /// <param name="label"></param>
    /// <param name="widget"></param>
    /// <param name="msg"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public float GetYPosition(UILabel label, UIWidget widget, string msg, int index)
    {
        float posY = 0;
        if (label == null || widget == null) return 0;

        UIWidget.Pivot pivot = label.pivot;
        int spacing = label.spacingY;

        // Top pivots place the icon two icon-heights down and bottom pivots at 0; Left, Right and
        // other pivots match no branch and also give 0.
        if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight)
        {
            posY = widget.height * (-2);
        }
        else if (pivot == UIWidget.Pivot.Center)
        {
            int totalLineNum = GetTotalLineNum(label);

            int lineNum = GetLineNumByIndex(label, msg, index);

            posY = ((totalLineNum + 1) * 0.5f - lineNum) * widget.height + spacing * 0.5f;
        }
        else if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight)
        {
            posY = 0;
        }

        return posY;
    }

    public int GetTotalLineNum(UILabel label)
    {
        int lineNum = 0;
        if (label)
        {
            Vector2 outPutSize = label.printedSize;

            if (label.fontSize != 0)
            {
                // Lines are the printed height over one line step, rounded. Example: printed
                // height 90, font size 26, spacing 4 gives 90 / 30 = 3. A zero font size returns 0
                // instead of dividing.
                return Mathf.RoundToInt(outPutSize.y / (label.fontSize + label.effectiveSpacingY));
            }
        }
        return lineNum;
    }

    protected virtual void Reset()
    {
        UIStringData uiData = null;
        // If the string table has no UI_ID.UOK entry, the label keeps its current text, including
        // a caption a caller set.
        if (lbOK != null)
        {
            uiData = UIStringDataManager.GetInstance().GetData((int)UI_ID.UOK);
            if (uiData != null)
                lbOK.text = uiData.Content;// "确定";
        }

        //重置按钮状态
        SetOKButtonState(true);
    }


    public void DestroySpecialIcon()
    {
        if (lbLongContent != null)
        {
            // Walks from the last child down so removing one does not shift those not yet visited;
            // DestroyImmediate removes them at once rather than at frame end.
            for (int i = lbLongContent.cachedTransform.childCount - 1; i >= 0; i--)
            {
                Object.DestroyImmediate(lbLongContent.cachedTransform.GetChild(i).gameObject);
            }
        }

    }


    public Dictionary<int, string> GetSpecialCharDictionary(string msg)
    {
        int specialCharIndex = 0;
        Dictionary<int, string> dic = new Dictionary<int, string>();

        // Keys are tag positions, values the tag. Example: 'cost @zs 10' gives {5: '@zs'}. The
        // result is never null and is empty when no tag occurs.
        for (int i = 0, imax = strSpecialTagArray.Length; i < imax; ++i)
        {
            // Only the first match of each tag is found, and a missing tag is skipped.
            specialCharIndex = msg.IndexOf(strSpecialTagArray[i]);

            if (specialCharIndex >= 0 && !dic.ContainsKey(specialCharIndex))
            {
                dic.Add(specialCharIndex, strSpecialTagArray[i]);
            }
        }
        return dic;
    }


    public string GetReplaceSpecialChars(string special)
    {
        // Only the first tag maps to a sprite name; any other string gives an empty name.
        if (special.CompareTo(strSpecialTagArray[0]) == 0)
        {
            return "Icon_crystal";
        }
        return string.Empty;
    }

    public string GetRealMessage(string msg)
    {
        string realMsg = msg;
        for (int i = 0, imax = strSpecialTagArray.Length; i < imax; ++i)
        {
            // Each tag is replaced by two spaces per character, so '@zs' becomes six spaces,
            // leaving room for the sprite.
            realMsg = realMsg.Replace(strSpecialTagArray[i], GetReplaceSpaceString(strSpecialTagArray[i]));
        }
        return realMsg;
    }

    public string GetReplaceSpaceString(string specialTag)
    {
        string realMsg = string.Empty;
        for (int i = 0, imax = specialTag.Length; i < imax; ++i)
        {
            realMsg += "  ";
        }
        return realMsg;
    }

    public Vector3 GetWordPositionInLabel(UILabel label, string text, int index)
    {
        // Overwrites the label's text as a side effect and loads its settings into NGUIText.
        label.text = text;

        label.UpdateNGUIText();

        BetterList<Vector3> verts = new BetterList<Vector3>();

        BetterList<int> indices = new BetterList<int>();
        NGUIText.Update(false);
        // A very tall rect keeps the wrap from dropping lines for lack of height, so every
        // character gets a position.
        NGUIText.rectHeight = 1000000;
        //必须使用wrapText后的结果计算位置
        string outputStr = string.Empty;
        NGUIText.WrapText(text, out outputStr, false);
        NGUIText.PrintExactCharacterPositions(outputStr, verts, indices);

        // The printed indices count in the wrapped text; a line break that the wrap put in has no
        // character of its own in the text, so the indices after it move back by one.
        for (int j = 0, k = 0, shift = 0; j < outputStr.Length && k < indices.size; ++j)
        {
            // A break that replaces a space, or matches a newline already in text, lines up
            // one-to-one and needs no shift.
            if (outputStr[j] == '\n' && (j - shift >= text.Length || (text[j - shift] != '\n' && text[j - shift] != ' ')))
            {
                ++shift;
            }
            else if (indices[k] == j)
            {
                indices[k++] = j - shift;
            }
        }

        Vector3[] outPutArray = verts.ToArray();
        for (int i = 0; i < indices.size; ++i)
        {
            if (index >= 0 && indices[i] >= index && outPutArray != null && outPutArray.Length > i * 2)
            {
                // Only printed characters are listed (no line breaks or colour markup); each yields two
                // vertices, the even one its left edge. The first one at or after the index is taken,
                // and an index past the last falls back to the origin.
                return outPutArray[i * 2];
            }
        }

        return new Vector3(0, 0, 0);
    }

    /// <summary>
    /// 根据输入字符串的索引，获取显示行号
    /// </summary>
    /// <param name="label"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public int GetLineNumByIndex(UILabel label, string msg, int index)
    {
        if (label == null)
        {
            return 0;
        }

        label.UpdateNGUIText();

        label.ProcessText();

        if (index < msg.Length)
        {
            Vector2 position = GetWordPositionInLabel(label, msg, index);

            int fontSize = label.fontSize;

            if (fontSize > 0)
            {
                // Distance below the label origin in whole font-size steps. Example: y -60 with
                // font size 26 gives 2, truncated.
                int lineNum = (int)(Mathf.Abs(position.y) / fontSize);
                return lineNum;
            }
        }

        return 0;
    }

    void OnClickOK(GameObject go)
    {
        // Reset and Hide run first, so a callback that shows this panel again leaves it visible.
        Reset();
        Hide();

        if (mOkCallBack != null)
        {
            mOkCallBack();
        }

        if (mOkCallBack1 != null)
        {
            mOkCallBack1();
        }
    }
}
