/*
 * Runs a one-of-several choice among up to four options (LOW, MIDDLE, HIGH, OTHER) whose roots
 * come from an XDataSettingEffectController on the same object. Awake copies those roots.
 * _InitComponent then attaches a click handler to each root that is present and caches its
 * CheckMark widget, plus its CheckMarkX widget when one is found. A click must pass the
 * clickEnable and CheckMarkX gates. UpdateInfoShow then records the choice and lets
 * _SetEffectQuality leave only the chosen mark opaque, and only after that is clickCallBack
 * invoked. DisableLevel shows or hides an option's CheckMarkX, which in turn blocks clicks on that
 * option.
 */
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager;

using UnityEngine;

using cybeZo;

public class SettingEffectController : MonoBehaviour
{
    /// <summary>
    /// Receives the option a click selected; it is raised after the marks have already been
    /// redrawn.
    /// </summary>
    public delegate void CallBack(SetterEnum se);

    /// <summary>
    /// A mark whose alpha is at or below this value, one step on a 0 to 255 scale, counts as
    /// hidden. Unselected marks are set to exactly this value, and each test against it avoids
    /// rewriting a mark already in the wanted state.
    /// </summary>
    const float HideMarkAlpha = 1.0f / 255.0f;

    /// <summary>
    /// Optional; each click handler checks it for null before invoking it.
    /// </summary>
    public CallBack     clickCallBack;

    GameObject          LowEffect;
    GameObject          GoodEffect;
    GameObject          PrefectEffect;

    GameObject          OtherEffect;

    UIWidget            wgtLow;
    UIWidget            wgtGood;
    UIWidget            wgtPrefect;

    UIWidget            wgtOther;

    /// <summary>
    /// X marks are optional per option; while one is enabled, clicks on its option are ignored.
    /// </summary>
    UIWidget            wgtLowX;
    UIWidget            wgtGoodX;
    UIWidget            wgtPrefectX;

    UIWidget            wgtOtherX;

    /// <summary>
    /// Gate for all four click handlers; Awake sets it back to true, and it does not affect
    /// UpdateInfoShow or DisableLevel.
    /// </summary>
    public bool         clickEnable = true;

    /// <summary>
    /// Starts at the default value of SetterEnum, so a first UpdateInfoShow with that same value
    /// redraws nothing.
    /// </summary>
    public SetterEnum CurrentEffectQuality { get; private set; }

    void Awake()
    {
        // Without this companion component the option roots stay null and _InitComponent hooks
        // nothing.
        XDataSettingEffectController data = this.GetComponent<XDataSettingEffectController>();
        if (data != null)
        {
            this.enabled = data.enabled; ;
            LowEffect = data.LowEffect;
            GoodEffect = data.GoodEffect;
            PrefectEffect = data.PrefectEffect;
        }

        clickEnable = true;

        _Init();
    }

    void _Init()
    {
        _InitComponent();
    }

    void _InitComponent()
    {
        if (LowEffect != null)
        {
            UIEventListener.Get(LowEffect).onClick = _OnClickLowEffect;
            // Find returns null for a missing path, so the CheckMark child is required here, while
            // CheckMarkX is probed first and may be absent.
            wgtLow = LowEffect.transform.Find("CheckButton/CheckMark").GetComponent<UIWidget>();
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
            if (PrefectEffect.transform.Find("CheckButton/CheckMarkX"))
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

    void _OnClickLowEffect(GameObject go)
    {
        if (clickEnable == false)
            return;

        // An enabled X mark blocks the click entirely: no redraw and no callback.
        if (wgtLowX && wgtLowX.enabled == true)
            return;

        UpdateInfoShow(SetterEnum.LOW);
        // The callback fires on every accepted click, even when the option was already selected
        // and UpdateInfoShow changed nothing.
        if (clickCallBack != null)
            clickCallBack(SetterEnum.LOW);
    }

    void _OnClickGoodEffect(GameObject go)
    {
        if (clickEnable == false)
            return;

        if (wgtGoodX && wgtGoodX.enabled == true)
            return;

        UpdateInfoShow(SetterEnum.MIDDLE);
        if (clickCallBack != null)
            clickCallBack(SetterEnum.MIDDLE);
    }

    void _OnClickPrefectEffect(GameObject go)
    {
        if (clickEnable == false)
            return;

        if (wgtPrefectX && wgtPrefectX.enabled == true)
            return;

        UpdateInfoShow(SetterEnum.HIGH);
        if (clickCallBack != null)
            clickCallBack(SetterEnum.HIGH);
    }

    void _OnClickOtherEffect(GameObject go)
    {
        if (clickEnable == false)
            return;

        if (wgtOtherX && wgtOtherX.enabled == true)
            return;

        UpdateInfoShow(SetterEnum.OTHER);
        if (clickCallBack != null)
            clickCallBack(SetterEnum.OTHER);
    }

    public void UpdateInfoShow(SetterEnum effectQuality)
    {
        // Repeating the current value is a no-op, so the marks are only touched on a real change.
        if (CurrentEffectQuality != effectQuality)
        {
            CurrentEffectQuality = effectQuality;
            _SetEffectQuality(effectQuality);
        }
    }

    void _SetEffectQuality(SetterEnum level)
    {
        // wgtLow, wgtGood and wgtPrefect are read without a null test, so those three CheckMark
        // widgets must have been found before any level is shown; wgtOther is tested because it
        // may be missing. Example: going from LOW to MIDDLE, wgtLow at 1.0 is above 1/255 and
        // drops to 1/255, while wgtGood at 1/255 is not above it and rises to 1.0.
        if (level == SetterEnum.LOW)
        {
            if (wgtLow.alpha <= HideMarkAlpha)
            {
                wgtLow.alpha = 1.0f;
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
                wgtGood.alpha = 1.0f;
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
                wgtPrefect.alpha = 1.0f;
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
                wgtOther.alpha = 1.0f;
            }
        }
    }

    /// <summary>
    /// Sets one option's X mark to b, so true blocks clicks on it and false allows them again. It
    /// changes neither the selection nor the CheckMark alphas, and does nothing for an option
    /// without an X mark.
    /// </summary>
    public void DisableLevel(SetterEnum level, bool b)
    {
        if (level == SetterEnum.LOW)
        {
            if (wgtLowX)
            {
                wgtLowX.enabled = b;
            }
        }
        else if (level == SetterEnum.MIDDLE)
        {
            if (wgtGoodX)
            {
                wgtGoodX.enabled = b;
            }
        }
        else if (level == SetterEnum.HIGH)
        {
            if (wgtPrefectX)
            {
                wgtPrefectX.enabled = b;
            }
        }
        else if (level == SetterEnum.OTHER)
        {
            if (wgtOtherX)
            {
                wgtOtherX.enabled = b;
            }
        }
    }
}
