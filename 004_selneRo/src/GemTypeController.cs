/*
 * Manages a collapsible list of gems of one GemType: a switch button toggles open and closed, and
 * the list under "Tween" is shown only while it is open and non-empty. UpdateGemList sorts the
 * given items, builds one child per item under Tween/Root, hooks their clicks and asks the UITable
 * to lay them out again, then syncs the switch. Toggling goes through OnClick, which flips IsOpen,
 * refreshes the switch and passes the new state and CurrentGemType to OnClickCallBack listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.GameLogic.Others.InscriptionSystem;

public class GemTypeController : MonoBehaviour
{
    private GameObject GemItemPrefab;

    public UnityAction<bool, GemType> OnClickCallBack;
    public UnityAction<SameInscriptionItem> OnClickGemItemCallback;

    public GemType CurrentGemType { get; private set; }
    public bool IsOpen { get; private set; }

    private int iGemCount;

    private Transform Root;
    private GameObject objGemRoot;
    private GameObject objSwitch;
    private GameObject objOpen;
    private GameObject objClose;

    private UIScrollView uiScrollView;
    private UITable uiTable;

    /// <summary>
    /// CurrentGemType and the item prefab come from the XData component; the child lookups in _Init
    /// run even without it.
    /// </summary>
    void Awake()
    {
        XDataGemTypeController XData = GetComponent<XDataGemTypeController>();

        if (XData != null)
        {
            this.enabled = XData.enabled;
            CurrentGemType = XData.CurrentGemType;
            GemItemPrefab = XData.GemItemPrefab;
        }

        _Init();
    }

    private void _Init()
    {
        _InitComponent();

        IsOpen = false;
    }

    /// <summary>
    /// The prefab must contain these paths; Find returns null for a missing one and the .gameObject
    /// access then throws during Awake.
    /// </summary>
    private void _InitComponent()
    {
        var t = transform;
        Root = t.Find("Tween/Root");
        objGemRoot = t.Find("Tween").gameObject;
        objSwitch = t.Find("Button_Switch").gameObject;
        objOpen = t.Find("Button_Switch/Open").gameObject;
        objClose = t.Find("Button_Switch/Close").gameObject;
    }

    public void UpdateGemList(List<SameInscriptionItem> list)
    {
        _ShowGemListInfo(list);

        _SetSwitchState();
    }

    void _ShowGemListInfo(List<SameInscriptionItem> list)
    {
        // Without the root or the prefab nothing is built and iGemCount keeps its previous value,
        // which _SetSwitchState then uses.
        if (Root == null || GemItemPrefab == null)
        {
            return;
        }

        if (list != null)
        {
            iGemCount = list.Count;

            // Sorting happens in place on the caller's list, so the caller sees the new order and
            // child i lines up with list[i].
            _SortInscriptiontList(list);
        }
        else
        {
            iGemCount = 0;
        }

        UIHelper.PreparePrefab(Root, iGemCount, GemItemPrefab);

        for (int i = 0, iCount = iGemCount; i < iCount; i++)
        {
            SameInscriptionItem gemItem = list[i];

            if (Root.childCount < i)
            {
                break;
            }

            Transform GemItemTransfor = Root.GetChild(i);
            UIEventListener.Get(GemItemTransfor.gameObject).onClick = _OnClickGemItem;
        }

        // Only turns the root on; _SetSwitchState runs next in UpdateGemList and sets it to match
        // IsOpen.
        if (iGemCount > 0)
        {
            objGemRoot.SetActive(true);
        }

        RepositionTable();
    }

    public void RepositionTable()
    {
        if (Root != null)
        {
            if (uiTable == null)
            {
                uiTable = Root.GetComponent<UITable>();
            }

            if (uiTable != null)
            {
                // repositionNow makes NGUI's UITable lay out its children again on its next
                // update, so added or removed items are placed.
                uiTable.repositionNow = true;
            }
        }
    }

    /// <summary>
    /// Caches the UIScrollView on Root's parent and scrolls it back to its start position.
    /// </summary>
    void _ResetPosition()
    {
        if (Root != null)
        {
            if (uiScrollView == null)
            {
                uiScrollView = Root.parent.GetComponent<UIScrollView>();
            }

            if (uiScrollView != null)
            {
                uiScrollView.ResetPosition();
            }
        }
    }

    #region Sort Inscription
    void _SortInscriptiontList(List<SameInscriptionItem> list)
    {
        if (list == null)
        {
            return;
        }
   
        // Orders by SpellLevel descending, then item ID descending, then Duration descending. For
        // example, levels 5 and 3 put the level 5 gem first, and equal levels with IDs 20 and 10
        // put ID 20 first. If either item lookup fails, the pair counts as equal.
        list.Sort((SameInscriptionItem Ins1, SameInscriptionItem Ins2) =>
        {
            BattleProp mInsInfo1 = TSingleton<BattlePropManager>.GetInstance().GetData(Ins1.ItemID);
            BattleProp mInsInfo2 = TSingleton<BattlePropManager>.GetInstance().GetData(Ins2.ItemID);

            if (mInsInfo1 != null && mInsInfo2 != null)
            {
                if (mInsInfo1.SpellLevel > mInsInfo2.SpellLevel)
                {
                    return -1;
                }
                else if (mInsInfo1.SpellLevel < mInsInfo2.SpellLevel)
                {
                    return 1;
                }
                else
                {
                    if (mInsInfo1.ID > mInsInfo2.ID)
                    {
                        return -1;
                    }
                    else if (mInsInfo1.ID < mInsInfo2.ID)
                    {
                        return 1;
                    }
                    else
                    {
                        if (Ins1.Duration > Ins2.Duration)
                        {
                            return -1;
                        }
                        else if (Ins1.Duration < Ins2.Duration)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
            }

            return 0;
        });
    }
    #endregion

    #region Switch
    void _SetSwitchState()
    {
        // With gems, the switch shows the Open icon while closed and the Close icon while open,
        // and the list follows IsOpen; with none, switch and list are both hidden.
        if (iGemCount > 0)
        {
            objSwitch.SetActive(true);
            objOpen.SetActive(!IsOpen);
            objClose.SetActive(IsOpen);
            objGemRoot.SetActive(IsOpen);
        }
        else
        {
            objSwitch.SetActive(false);
            objGemRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only while the switch is visible, and sets the two icons from the current IsOpen.
    /// </summary>
    public void SetSwitchStateByIsOpen(bool bOpen)
    {
        if (objSwitch != null && objSwitch.activeSelf)
        {
            objOpen.SetActive(!IsOpen);
            objClose.SetActive(IsOpen);
        }
    }
    #endregion

    #region CallBack
    /// <summary>
    /// Subscribers are combined, so adding the same delegate twice makes it run twice.
    /// </summary>
    public void AddOnClickCallBack(UnityAction<bool, GemType> callback)
    {
        if (OnClickCallBack == null)
        {
            OnClickCallBack = callback;
        }
        else
        {
            OnClickCallBack += callback;
        }
    }

    public void RemoveOnClickCallBack(UnityAction<bool, GemType> callback)
    {
        if (OnClickCallBack != null)
        {
            OnClickCallBack -= callback;
        }
    }

    public void AddOnClickGemItemCallback(UnityAction<SameInscriptionItem> callback)
    {
        if (OnClickGemItemCallback == null)
        {
            OnClickGemItemCallback = callback;
        }
        else
        {
            OnClickGemItemCallback += callback;
        }
    }

    public void RemoveOnClickGemItemCallback(UnityAction<SameInscriptionItem> callback)
    {
        if (OnClickGemItemCallback != null)
        {
            OnClickGemItemCallback -= callback;
        }
    }
    #endregion

    #region Click-Event
    /// <summary>
    /// Reached through NGUI's OnClick message on this object; the callback receives the state after
    /// the flip.
    /// </summary>
    void OnClick()
    {
        IsOpen = !IsOpen;

        _SetSwitchState();

        if (OnClickCallBack != null)
        {
            OnClickCallBack(IsOpen, CurrentGemType);
        }
    }

    void _OnClickGemItem(GameObject go)
    {
        GemItem item = go.GetComponent<GemItem>();
    }
    #endregion
}
