/*
 * Drives a red-dot GameObject from one warning flag of the GainWarnManager singleton. Awake copies
 * the red-dot object, the enabled state and the WarnPlaceType from an XDataWarnDisplay on the same
 * GameObject, then subscribes one handler to the warning event matching that type. OnDestroy
 * unsubscribes through the same switch, so CurrentType must stay unchanged between the two calls.
 * Each handler shows or hides the red dot to match the new flag value.
 */
using System;
using UnityEngine;


public class WarnDisplay : MonoBehaviour
{
    #region 成员变量

    private bool bInit = false;
    private GameObject objRedPoint;

    #endregion 成员变量

    #region 属性

    /// <summary>
    /// Set only in Awake. Without an XDataWarnDisplay it keeps the enum's default value, and a type
    /// outside the five handled cases subscribes to nothing.
    /// </summary>
    public WarnPlaceType CurrentType { get; private set; }

    #endregion 属性

    #region 继承于MonoBehaviour

    /// <summary>
    /// The subscription runs even when no data component is found; objRedPoint then stays null and
    /// the handlers do nothing.
    /// </summary>
    void Awake()
    {
        XDataWarnDisplay data = GetComponent<XDataWarnDisplay>();
        if (data != null)
        {
            enabled = data.enabled;
            objRedPoint = data.RedPoint;
            CurrentType = data.Type;
          
        }
        
        _Init();
    }

    /// <summary>
    /// Removes the listener added in Awake so the singleton's event stops calling into a destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        _RemoveListeners();
	}

    #endregion 继承于MonoBehaviour

    #region 辅助

    void _Init()
    {
        _InitListener();
        bInit = true;
    }

    void _InitListener()
    {
        // Each case pairs one GainWarnManager event with a handler. _RemoveListeners repeats the
        // same pairs, so any change here must be mirrored there or the listener is never removed.
        switch (CurrentType)
        {
            case WarnPlaceType.WPT_Gem:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().GemWarn.AddListener(_OnNotifyGemEquipWarnChanged);
                break;
            case WarnPlaceType.WPT_GemEquip:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().GemEquipWarn.AddListener(_OnNotifyGemEquipWarnChanged);
                break;
            case WarnPlaceType.WPT_Talent:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().TalentWarn.AddListener(_OnNotifyTalentWarnChanged);
                break;
            case WarnPlaceType.WPT_Store:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().StoreWarn.AddListener(_OnNotifyStoreWarnChanged);
                break;
            case WarnPlaceType.WPT_StoreHero:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().StoreHeroWarn.AddListener(_OnNotifyStoreHeroWarnChanged);
                break;
        }
    }

    void _RemoveListeners()
    {
        switch (CurrentType)
        {
            case WarnPlaceType.WPT_Gem:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().GemWarn.RemoveListener(_OnNotifyGemEquipWarnChanged);
                break;
            case WarnPlaceType.WPT_GemEquip:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().GemEquipWarn.RemoveListener(_OnNotifyGemEquipWarnChanged);
                break;
            case WarnPlaceType.WPT_Talent:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().TalentWarn.RemoveListener(_OnNotifyTalentWarnChanged);
                break;
            case WarnPlaceType.WPT_Store:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().StoreWarn.RemoveListener(_OnNotifyStoreWarnChanged);
                break;
            case WarnPlaceType.WPT_StoreHero:
                cybeZo.TSingleton<selneRo.GameLogic.Others.GainWarnManager>.GetInstance().StoreHeroWarn.RemoveListener(_OnNotifyStoreHeroWarnChanged);
                break;
        }
    }

    void _OnNotifyGemWarnChanged(bool bCur, bool bLast)
    {
        if (objRedPoint != null)
        {
            objRedPoint.SetActive(bCur);
		}
    }

    /// <summary>
    /// Only the new value bCur is used: true activates the red dot and false hides it. bLast is
    /// ignored, as in the other handlers here.
    /// </summary>
    void _OnNotifyGemEquipWarnChanged(bool bCur, bool bLast)
    {
        if (objRedPoint != null)
        {
            objRedPoint.SetActive(bCur);
		}
    }

    void _OnNotifyTalentWarnChanged(bool bCur, bool bLast)
    {
        if (objRedPoint != null)
        {
            objRedPoint.SetActive(bCur);
		}
    }

    void _OnNotifyStoreWarnChanged(bool bCur, bool bLast)
    {
        if (objRedPoint != null)
        {
            objRedPoint.SetActive(bCur);
		}
    }

    void _OnNotifyStoreHeroWarnChanged(bool bCur, bool bLast)
    {
        if (objRedPoint != null)
        {
            objRedPoint.SetActive(bCur);
		}
    }

    #endregion 辅助
}
