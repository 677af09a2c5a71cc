/*
 * Drives a four-option quality picker (low, middle, high, other) built with NGUI. Each option's
 * GameObject gets a click handler, and its "CheckButton/CheckMark" widget is shown or hidden by
 * alpha to mark the current choice. A click goes through UpdateInfoShow, which records
 * CurrentEffectQuality and repaints the marks, and then reports the choice to clickCallBack. An
 * optional "CheckMarkX" widget per option, switched by DisableLevel, blocks clicks on that option
 * while it is enabled. Awake must run first: it copies the option objects from the XData component
 * and looks up the widgets that the other methods use.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project;

/// <summary>
/// 设置分辨率的控制
/// </summary>
public class SettingScreenSolutionController : MonoBehaviour 
{
    /// <summary>
    /// Alpha that counts as hidden. Every mark test treats an alpha at or below it as hidden, a
    /// mark is cleared by setting exactly this value, and a shown mark gets 1.
    /// </summary>
    private const float HideMarkAlpha = 3.921569E-03f;
	public delegate void CallBack(SetterEnum se) ;
	/// <summary>
	/// Set by the owner to learn which level the user clicked. It is called after the marks are
	/// repainted, and it is skipped when it is null or when the click is blocked.
	/// </summary>
	public 		CallBack 		clickCallBack;
    private int screenHeight;
    private int screenWidth;
    /// <summary>
    /// Master switch for clicks: while it is false the four click handlers do nothing, but
    /// UpdateInfoShow and DisableLevel still work when called directly.
    /// </summary>
    public bool clickEnable = true;
    

    /// <summary>
    /// 当前点击的质量等级
    /// </summary>
    public SetterEnum CurrentEffectQuality{ get; private set;}

    /// <summary>
    /// Option roots. An option left null gets no click handler and no widgets in _InitComponent.
    /// </summary>
    private GameObject LowEffect;
    private GameObject GoodEffect;
    private GameObject PrefectEffect;
    private GameObject OtherEffect;
    /// <summary>
    /// Check-mark widgets whose alpha shows the selected level. _SetEffectQuality reads the low,
    /// good and prefect ones without a null test, so those three must be found; wgtOther is always
    /// tested before use.
    /// </summary>
    private UIWidget  wgtLow;
    private UIWidget  wgtGood;
    private UIWidget  wgtPrefect;
    private UIWidget wgtOther;

    /// <summary>
    /// Optional blocking marks found under "CheckButton/CheckMarkX". They stay null when that child
    /// is missing, and the click guards and DisableLevel then treat the option as never blocked.
    /// </summary>
    private UIWidget wgtLowX;
    private UIWidget wgtGoodX;
    private UIWidget wgtPrefectX;
    private UIWidget wgtOtherX;

#region 初始化以及销毁

		void Awake()
		{

            // Without this component the option fields stay null and _InitComponent wires nothing.
            XDataSettingScreenSolutionController data = GetComponent<XDataSettingScreenSolutionController>();
            if(data != null)
            {
                enabled = data.enabled;
                LowEffect = data.LowEffect;
                GoodEffect = data.GoodEffect;
                PrefectEffect = data.PrefectEffect;
            }
            clickEnable = true;
			_Init();
		}

	private void _Init()
	{
		// Screen size is copied from LoginProcessController's primitive width and height before
		// the widgets are wired.
		screenHeight = selneRo.Project.UIScript.LoginProcessController.PrimitiveScreenHeight;
		screenWidth = selneRo.Project.UIScript.LoginProcessController.PrimitiveScreenWidth;		
		_InitComponent();

	}

	/// <summary>初始化UI控件.</summary>

	private void _InitComponent()
	{
        if (LowEffect != null)
		{
            UIEventListener.Get(LowEffect).onClick = _OnClickLowEffect;
            wgtLow = LowEffect.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();
            // The path is looked up once to test for the child and again to fetch its widget. A
            // missing CheckMarkX leaves the X widget null.
            if (LowEffect.transform.Find("CheckButton/CheckMarkX"))
            {
               wgtLowX = LowEffect.transform.Find("CheckButton/CheckMarkX").GetComponent<UIWidget>();
            }

		}

        if (GoodEffect != null)
		{
            UIEventListener.Get(GoodEffect).onClick = _OnClickGoodEffect;
            wgtGood = GoodEffect.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();
            if (GoodEffect.transform.Find("CheckButton/CheckMarkX"))
            {
                wgtGoodX = GoodEffect.transform.Find("CheckButton/CheckMarkX").GetComponent<UIWidget>();
            }
		}

        if (PrefectEffect != null)
		{
            UIEventListener.Get(PrefectEffect).onClick = _OnClickPrefectEffect;
            wgtPrefect = PrefectEffect.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();

            if(PrefectEffect.transform.Find("CheckButton/CheckMarkX"))
            {
                wgtPrefectX = PrefectEffect.transform.Find("CheckButton/CheckMarkX").GetComponent<UIWidget>();
            }
		}



        if (OtherEffect != null)
        {
            UIEventListener.Get(OtherEffect).onClick = _OnClickOtherEffect;
            wgtOther = OtherEffect.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();
            if (OtherEffect.transform.Find("CheckButton/CheckMarkX"))
            {
                wgtOtherX = OtherEffect.transform.Find("CheckButton/CheckMarkX").GetComponent<UIWidget>();
            }

        }
	}

#endregion 初始化以及销毁

    



#region 点击分辨率相关事件回调


	private void _OnClickLowEffect(GameObject go)
	{
        if (clickEnable)
		{
            // A blocked option ends the click here, so neither the marks nor CurrentEffectQuality
            // change and the callback is not raised.
            if (wgtLowX && wgtLowX.enabled)
            {
                return;
            }
			// The marks are repainted first and the owner is notified after. Clicking the level
			// that is already current still raises the callback, even though UpdateInfoShow
			// changes nothing.
			UpdateInfoShow(SetterEnum.LOW);
			if (clickCallBack != null)
			{
				clickCallBack(SetterEnum.LOW);
			}
		}
	}

	private void _OnClickGoodEffect(GameObject go)
	{
        if (clickEnable)
		{
            if (wgtGoodX && wgtGoodX.enabled)
            {
                return;
            }
			UpdateInfoShow(SetterEnum.MIDDLE);
			if (clickCallBack != null)
			{
				clickCallBack(SetterEnum.MIDDLE);
			}
		}
	}

	private void _OnClickPrefectEffect(GameObject go)
	{
        if (clickEnable)
		{
            if (wgtPrefectX && wgtPrefectX.enabled)
            {
                return;
            }
            UpdateInfoShow(SetterEnum.HIGH);
			if (clickCallBack != null)
			{
				clickCallBack(SetterEnum.HIGH);
			}
		}
	}

    private void _OnClickOtherEffect(GameObject go)
    {
        if (clickEnable)
        {
            if (wgtOtherX && wgtOtherX.enabled)
            {
                return;
            }
            UpdateInfoShow(SetterEnum.OTHER);
            if (clickCallBack != null)
            {
                clickCallBack(SetterEnum.OTHER);
            }
        }
    }

#endregion 点击分辨率相关方法



    public void UpdateInfoShow(SetterEnum effectQuality)
    {
        // Only a change repaints. CurrentEffectQuality starts at the enum's default, so a first
        // call that passes that same default leaves the marks as the prefab set them.
        if (CurrentEffectQuality != effectQuality)
        {
            CurrentEffectQuality = effectQuality;
            _SetEffectQuality(effectQuality);
        }
    }

    /// <summary>
    /// 点击按钮进行状态更新
    /// </summary>
    private void _SetEffectQuality(SetterEnum level)
    {
        // Each branch raises the chosen mark to 1 only if it is hidden, and lowers the others to
        // the hidden alpha only if they are above it, so one mark ends visible. For example,
        // MIDDLE with low at 1 and good hidden leaves low at the hidden alpha and good at 1. A
        // level that matches no branch changes nothing.
        if (level == SetterEnum.LOW)
        {
            if (wgtLow.alpha <= HideMarkAlpha)
            {
                wgtLow.alpha = 1f;
            }
            if (wgtGood.alpha > HideMarkAlpha)
            {
                wgtGood.alpha = HideMarkAlpha;
            }
            if (wgtPrefect.alpha > HideMarkAlpha)
            {
                wgtPrefect.alpha = HideMarkAlpha;
            }
            if (wgtOther && wgtOther.alpha > HideMarkAlpha)
            {
                wgtOther.alpha = HideMarkAlpha;
            }
        }
        else if (level == SetterEnum.MIDDLE)
        {
            if (wgtLow.alpha > HideMarkAlpha)
            {
                wgtLow.alpha = HideMarkAlpha;
            }
            if (wgtGood.alpha <= HideMarkAlpha)
            {
                wgtGood.alpha = 1f;
            }
            if (wgtPrefect.alpha > HideMarkAlpha)
            {
                wgtPrefect.alpha = HideMarkAlpha;
            }
            if (wgtOther && wgtOther.alpha > HideMarkAlpha)
            {
                wgtOther.alpha = HideMarkAlpha;
            }
        }
        else if (level == SetterEnum.HIGH)
        {
            if (wgtLow.alpha > HideMarkAlpha)
            {
                wgtLow.alpha = HideMarkAlpha;
            }
            if (wgtGood.alpha > HideMarkAlpha)
            {
                wgtGood.alpha = HideMarkAlpha;
            }

            if (wgtPrefect.alpha <= HideMarkAlpha)
            {
                wgtPrefect.alpha = 1f;
            }
            if (wgtOther && wgtOther.alpha > HideMarkAlpha)
            {
                wgtOther.alpha = HideMarkAlpha;
            }
        }
        else if (level == SetterEnum.OTHER)
        {
            if (wgtLow.alpha > HideMarkAlpha)
            {
                wgtLow.alpha = HideMarkAlpha;
            }
            if (wgtGood.alpha > HideMarkAlpha)
            {
                wgtGood.alpha = HideMarkAlpha;
            }

            if (wgtPrefect.alpha > HideMarkAlpha)
            {
                wgtPrefect.alpha = HideMarkAlpha;
            }
            if (wgtOther && wgtOther.alpha <= HideMarkAlpha)
            {
                wgtOther.alpha = 1f;
            }
        }
    }

    /// <summary>
    /// Passing true enables the option's X widget, which makes its click handler return early;
    /// passing false lets clicks through again. A missing X widget or an unmatched level makes the
    /// call do nothing.
    /// </summary>
    public void DisableLevel(SetterEnum level,bool b)
    {
        if(level == SetterEnum.LOW)
        {
            if(wgtLowX)
            {
                wgtLowX.enabled = b;
            }
            
        }
        else if(level == SetterEnum.MIDDLE)
        {
            if (wgtGoodX)
            {
                wgtGoodX.enabled = b;
            }
        }
        else if(level == SetterEnum.HIGH)
        {
            if (wgtPrefectX)
            {
                wgtPrefectX.enabled = b;
            }
        }
        else if(level == SetterEnum.OTHER)
        {
            if(wgtOtherX)
	        {
                wgtOtherX.enabled = b;
	        }
        }
    }

}
