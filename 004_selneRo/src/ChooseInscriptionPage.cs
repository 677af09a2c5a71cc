/*
 * Fills a popup with the player's inscription pages and keeps the chosen page in sync with the gem
 * system and saved settings. In normal matches the pages come from the gem system's page manager,
 * and in special matches from the special match helper. Show rebuilds the popup entries, then
 * restores the page saved in settings, falling back to the first page. Picking an entry in the
 * popup, a hero-select success event and a hero-confirm result event all apply CurrentPageID
 * through _SelectGemPage. That call also saves CurrentPageID back to settings.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using cybeZo;

/// <summary>
/// 选择铭文页
/// </summary>
public class ChooseInscriptionPage : MonoBehaviour
{
    /// <summary>
    /// Taken from the XData component in Awake. It must be set before _Init runs, because the
    /// listener setup writes to its OnChanged delegate.
    /// </summary>
    public PopupMenuPanel InscriptionPagePopupList { get; private set; }

    /// <summary>
    /// Page id last picked or restored; the two hero-select events re-apply it through
    /// _SelectGemPage.
    /// </summary>
    public int CurrentPageID { get; private set; }

    private bool bInit = false;

    /// <summary>
    /// Points at the source list chosen in _InitInscriptionPageListInfo, so popup indices line up
    /// with this list's indices.
    /// </summary>
    private List<GemPageInfo> PageList = new List<GemPageInfo>();

    string[] contentArray;

    private void Awake()
    {
        XDataChooseInscriptionPage xdata = this.GetComponent<XDataChooseInscriptionPage>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            // Reuses a PopupMenuPanel already on the referenced object, or adds one if there is
            // none.
            if ((this.InscriptionPagePopupList = xdata.InscriptionPagePopupList.gameObject.GetComponent<PopupMenuPanel>()) == null)
                this.InscriptionPagePopupList = xdata.InscriptionPagePopupList.gameObject.AddComponent<PopupMenuPanel>();
        }
        _Init();
    }

    public void Show()
    {
        // The list must be built first, because _SetInscriptionPageListInfo looks up the saved id
        // in PageList.
        _InitInscriptionPageListInfo();
        _SetInscriptionPageListInfo();

        InitData();
    }

    void InitData()
    {
        if (LevelInfoManager.GetInstance().m_bObserverMode)
        {
            this.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        RemoveListeners();
    }

    private void _Init()
    {
        _InitListeners();
    }

    private void _InitListeners()
    {
        // Chains _OnChanged onto any handlers the popup already has, instead of replacing them.
        InscriptionPagePopupList.OnChanged = (UnityEngine.Events.UnityAction)System.Delegate.Combine(InscriptionPagePopupList.OnChanged, new UnityEngine.Events.UnityAction(this._OnChanged));
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Event_SelectHero_Success, this._OnSelectedHeroSuccess);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.Event_NotifyConfirmSelectHeroResult, this._OnNotifyConfirmSelectHeroResult);
    }

    private void RemoveListeners()
    {
        // Removal works with a new delegate instance, because delegates compare equal by target
        // and method.
        InscriptionPagePopupList.OnChanged = (UnityEngine.Events.UnityAction)System.Delegate.Remove(InscriptionPagePopupList.OnChanged, new UnityEngine.Events.UnityAction(this._OnChanged));
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Event_SelectHero_Success, this._OnSelectedHeroSuccess);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.Event_NotifyConfirmSelectHeroResult, this._OnNotifyConfirmSelectHeroResult);
    }

    private void _InitInscriptionPageListInfo()
    {
        if (InscriptionPagePopupList != null)
        {
            if (!selneRo.GameLogic.Helper.SpecialMatchHelper.SpcialMatch)
            {
                PageList = TSingleton<GemSystem>.GetInstance().pageMgr.pageList;
            }
            else
            {
                PageList = selneRo.GameLogic.Helper.SpecialMatchHelper.SpcialInscriptionList;
            }

            // Entry i of the popup is the name of PageList[i]; _OnChanged relies on this to map
            // the popup Index back to a page.
            contentArray = new string[PageList.Count];

            for (int i = 0; i < PageList.Count; i++)
            {
                contentArray[i] = PageList[i].name;
            }

            InscriptionPagePopupList.ModifyContents(contentArray);
        }
    }

    private void _SetInscriptionPageListInfo()
    {
        // Reads the saved page id as a float and compares it with int page ids. A negative value
        // takes the early branch, and zero never matches in the loop.
        float PageId = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ChooseInscriptionPage);
        string PageStr = string.Empty;

        if (PageId < 0)
        {
            if (PageList.Count > 0)
            {
                CurrentPageID = PageList[0].pageID;
                InscriptionPagePopupList.Value = PageList[0].name;
            }
            return;
        }

        // Examples: a saved value of 7 with pages {3, 7} stops at index 1 and picks page 7. A
        // saved value of 0 or 9 runs past the end, and the block below picks page 3.
        int nIndex = 0;
        for (; nIndex < PageList.Count; ++nIndex)
        {
            if (PageId > 0 && PageList[nIndex].pageID == PageId)
            {
                PageStr = PageList[nIndex].name;
                InscriptionPagePopupList.Value = PageStr;
                CurrentPageID = (int)PageId;
                break;
            }
        }

        // nIndex reaches Count only when nothing matched. An empty PageList leaves CurrentPageID
        // and the popup unchanged.
        if (nIndex >= PageList.Count && PageList.Count > 0)
        {
            CurrentPageID = PageList[0].pageID;
            InscriptionPagePopupList.Value = PageList[0].name;
        }
    }

    private void _OnChanged()
    {
        if (InscriptionPagePopupList != null)
        {
            int nChosenDpi = InscriptionPagePopupList.Index;

            // Only the upper bound is checked, so an Index past the list is ignored.
            if (nChosenDpi < PageList.Count)
            {
                CurrentPageID = PageList[nChosenDpi].pageID;
                _SelectGemPage(CurrentPageID);
            }
        }
    }

    private void _OnSelectedHeroSuccess(object param)
    {
        _SelectGemPage(CurrentPageID);
    }

    private void _OnNotifyConfirmSelectHeroResult(object param)
    {
        _SelectGemPage(CurrentPageID);
    }

    private void _SelectGemPage(int pageId)
    {
        // Test-team and observer players never change or save the page.
        if (ActorControlMode.TEST == LevelInfoManager.GetInstance().PlayerTeamID
            || LevelInfoManager.GetInstance().m_bObserverMode == true)
            return;

        // Non-positive ids are neither applied nor saved, so a default CurrentPageID of 0 does
        // nothing.
        if (pageId > 0)
        {
            TSingleton<GemSystem>.GetInstance().pageMgr.ChoosePage(pageId);
            TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.ChooseInscriptionPage, pageId);
        }
    }

}
