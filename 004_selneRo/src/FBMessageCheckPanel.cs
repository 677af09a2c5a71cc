/*
 * Extends the shared message box with a Cancel button, an optional icon row and closing on Escape.
 * Each show path registers the panel with ThirdPtfMgr for back-key checks by instance id, Update
 * treats Escape as Cancel while that check is active, and Hide resets it. The plain ShowMessage
 * overloads first call _Reset, which restores the default button texts and hides the icon row,
 * then hand the text to the base class. The icon overload and ShowSpecialMessage render text
 * through MixGraphicText instead. Cancel runs the stored cancel callback, then resets and hides.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.DataManager.UIString;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;

public class FBMessageCheckPanel : BaseMessage
{
    private GameObject ButtonCancel;

	private OnClickHandler mCancelCallBack;

    private GameObject objIconRoot;
    private UILabel lbCancel;

    private UILabel lbIconMsg;
    private UILabel lbName;

    private UISprite sptIcon;

    private MixGraphicText mMix;

    /// <summary>
    /// base.Awake runs before the XData copy; _Init then wires Cancel and looks up the icon-row
    /// widgets.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        XDataFBMessageCheckPanel xData = GetComponent<XDataFBMessageCheckPanel>();
		
        if (xData != null)
        {
            enabled = xData.enabled;

            ButtonCancel = xData.ButtonCancel;

            lbCancel = xData.CancelLabel;

            objIconRoot = xData.objIconRoot;
        }
        _Init();
    }

    private void _Init()
    {
        UIHelper.Register(ButtonCancel).onClick = OnClickCancel;

        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }
         // InitData needs objIconRoot, so it has to run after the XData copy.
         InitData();
    }

    public  override  void  Show()
    {
        // The panel is moved to the TopUI layer only while the game state is Invalid; in other
        // states it keeps its layer.
        if (GameStateManager.GetInstance().CurrentState == GameState.Invalid)
        {
            UIHelper.SetGameObjLayer(gameObject, LayerMask.NameToLayer("TopUI"));
        }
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
        // Escape counts as Cancel only while ThirdPtfMgr reports back-key support for this
        // instance, which Show and the show methods register.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickCancel(null);
        }
    }

    public void ShowMessageAction(string msg, UnityEngine.Events.UnityAction okCallBack, MessageTipType type = MessageTipType.Default)
    {
        _Reset();
		ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

		// With the handler cleared, a later Cancel only resets and hides, without calling back
		// into an earlier caller.
		mCancelCallBack = null;

        base.ShowMessageAction(msg, okCallBack, type);
    }

    public void ShowMessage(string msg, OnClickHandler okCallBack, MessageTipType type = MessageTipType.Default)
    {
        _Reset();
		ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

		mCancelCallBack = null;

        base.ShowMessage(msg, okCallBack, type);
    }

    public void ShowMessage(string msg, OnClickHandler okCallBack, OnClickHandler cancelCallBack, MessageTipType type = MessageTipType.Default)
    {
        _Reset();
		ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }

        mCancelCallBack = cancelCallBack;
        base.ShowMessage(msg, okCallBack, type);
    }

    /// <summary>
    /// Unlike the plain ShowMessage overloads, this path does not call _Reset, so button texts set
    /// by an earlier call stay in place.
    /// </summary>
    public void ShowSpecialMessage(string msg,OnClickHandler okCallBack,OnClickHandler cancelCallBack)
    {
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }
        mCancelCallBack = cancelCallBack;

        DelayShowMixText(msg, lbLongContent, okCallBack);
    }

    /// <summary>
    /// Does nothing when the object has no MixGraphicText component; the component is kept after
    /// the first successful lookup.
    /// </summary>
    private void DelayShowMixText(string text, UILabel label, OnClickHandler callBackOk) {
        if (mMix == null)
        {
            mMix = GetComponent<MixGraphicText>();
        }

        if(mMix != null)
        {
            ShowSpecialMessage(text, label, mMix, callBackOk);
        }
    }

    public void ShowMessage(string msg, string okText, string cancelText, OnClickHandler okCallBack, OnClickHandler cancelCallBack, MessageTipType type = MessageTipType.Default)
    {

        // The custom button texts stay in place until _Reset, which runs from Cancel and at the
        // start of the next show, restores the defaults.
        ShowMessage(msg, okCallBack, cancelCallBack , type);

        if (lbOK != null)
        {
            lbOK.text = okText;
        }

        if (lbCancel != null)
        {
            lbCancel.text = cancelText;
        }
    }

	public void ShowMessage(string msg,string anotherMsg,string spriteName, OnClickHandler okCallBack, MessageTipType type = MessageTipType.Default)
	{
		ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
		if (objIconRoot)
		{
			objIconRoot.SetActive(true);
		}

        // Long messages use font size 26, and every other type uses 38.
        if (type == MessageTipType.Long)
        {
            lbIconMsg.fontSize = 26;
            
        }
        else
        {
            lbIconMsg.fontSize = 38;
        }

        DelayShowMixText(msg, lbIconMsg, okCallBack);

		if(lbName)
		{
			lbName.text = anotherMsg;
		}

		if(sptIcon)
		{
			sptIcon.spriteName = spriteName;
		}

		// The base call gets an empty string; the message text reaches lbIconMsg through the
		// mixed-text call above.
		base.ShowMessage(string.Empty, okCallBack, type);
	}

    /// <summary>
    /// Puts a sprite child on the label for each key of the dictionary from
    /// GetSpecialCharDictionary, then sets the label text to GetRealMessage(msg).
    /// </summary>
    void SpecialMessage(UILabel msgLabel, string msg)
	{
		Dictionary<int,string> specialCharList = GetSpecialCharDictionary(msg);
		// A null dictionary leaves the label untouched.
		if(specialCharList == null)
			return;
		
		InitShow();
	
		DestroySpecialIcon();

		foreach(int item in specialCharList.Keys)
		{
			if(msgLabel != null)
			{
                // A negative key writes the raw message to the label and ends the method at once,
                // skipping the remaining keys and the final GetRealMessage assignment.
                if (item < 0)
                {
                    msgLabel.text = msg;
                    return;
                }

                Vector3 position = GetWordPositionInLabel(msgLabel, msg, item);
				UISprite icon  = NGUITools.AddChild<UISprite>(msgLabel.cachedGameObject); 
				icon.atlas = this.atlas;
				icon.spriteName = GetReplaceSpecialChars(specialCharList[item]);
				icon.MakePixelPerfect();
				// x is reduced by half the label width minus half the icon width; e.g. a 400-wide
				// label and a 40-wide icon move the sprite 180 units left.
				position.x -= (msgLabel.width/2 - icon.width/2);
				                
				float yPosition = GetYPosition(msgLabel,icon, msg, item);
				position.y = yPosition;
				
				icon.transform.localPosition = position;
			}			
		}
		msgLabel.text = GetRealMessage(msg);
	}

    void InitData()
    {
        // Without the icon root, lbIconMsg, lbName and sptIcon stay null.
        if (objIconRoot == null) return;
        Transform nodeName = null;

        nodeName = objIconRoot.transform.FindChild("Label3");
        if (nodeName)
        {
            lbIconMsg = nodeName.GetComponent<UILabel>();
        }        

        nodeName = objIconRoot.transform.FindChild("Name");
        if (nodeName)
        {
            lbName = nodeName.GetComponent<UILabel>();
        }

        nodeName = objIconRoot.transform.FindChild("Icon_Country");
        if (nodeName)
        {
            sptIcon = nodeName.GetComponent<UISprite>();
        }
    }


    private void _Reset()
    {
        UIStringData stringData = null;
        if (objIconRoot)
        {
            objIconRoot.SetActive(false);
        }
        if (lbOK != null)
        {
            // Entries 42 and 64 of the UI string table supply the OK and Cancel texts; a null
            // lookup result leaves the label's current text.
            UIStringDataManager.GetInstance().GetData(42, ref stringData);
            if (stringData != null)
            {
                lbOK.text = stringData.Content;
            }
            
        }

        if (lbCancel != null)
        {
            UIStringDataManager.GetInstance().GetData(64, ref stringData);
            if (stringData != null)
            {
                lbCancel.text = stringData.Content;
            }            
        }
    }

    private void OnClickCancel(GameObject go)
    {
        if (mCancelCallBack != null)
        {
            // The callback runs before _Reset and Hide, so it still finds the panel shown with its
            // custom button texts.
            mCancelCallBack();
        }
        _Reset();
        Hide();
    }
}
