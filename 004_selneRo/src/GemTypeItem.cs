/*
 * Draws one collapsible row of the gem list for a single gem type. Show groups the instances it
 * receives into SameGemItemInfo entries, sorts them and binds each entry to a reused GemItem child
 * under the row's table. Clicking the row toggles it through SetState, which reports back to the
 * owning GemListPanel so it can close other rows, re-check the buy button and lay out the outer
 * table again. Clicking a gem passes the group's default instance ID to
 * GemListPanel.OnSelectGemItem. Rows of type OpenBoth also take part in a newcomer tutorial,
 * moving their own button or first gem under a tutorial panel and back.
 */
using System;
using System.Collections.Generic;
using PlayerUIManager;
using ProtoTable;
using UnityEngine;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;
using cybeZo;


public class GemTypeItem : MonoBehaviour
{
    /// <summary>
    /// Set once in Awake from XDataGemTypeItem; GemListPanel finds rows by it.
    /// </summary>
    public GemType itemType
    {
        get;
        private set;
    }

    public bool isOpen
    {
        get { return mIsOpen; }
    }

    /// <summary>
    /// True only after a Show that bound at least one gem; opening the row and the buy-button check
    /// both depend on it.
    /// </summary>
    public bool hasItem {
        get { return mHasItem; }
    }

    #region 预设对象
    private GameObject mCloseObj;
    private GameObject mOpenObj;
    private GameObject mRootObj;
    private GameObject mSwitchObj;
    private UITable mTable;

    private GameObject mGemPrefab;

    
    #endregion

    #region 成员变量
    private GemListPanel mListPanel;
    private GemItem mSelectedGemItem;
    private bool mIsOpen;
    private bool mHasItem ;
    /// <summary>
    /// Grouped gems from the last Show, in display order; cleared and rebuilt on each Show.
    /// </summary>
    private List<SameGemItemInfo>  mSameList = new List<SameGemItemInfo>();
    private int mSelectedItemId ;
    /// <summary>
    /// Mode of the last Show, compared so the row resets when the mode changes.
    /// </summary>
    private GemListPanel.ListType mListType  ;
    #endregion

    private void Awake()
    {
        XDataGemTypeItem data = this.GetComponent<XDataGemTypeItem>();
        if (data != null)
        {
            this.enabled = data.enabled;
            // Without the config, the type keeps default(GemType).
            itemType = data.type;
        }
        // Only OpenBoth rows register tutorial handlers; OnDestroy uses the same test to remove
        // them.
        if (itemType == GemType.OpenBoth)
        {
            addNewTeachEvent();
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        Transform tfBefore = this.transform;
        mCloseObj = UITools.GetUIGameObject(tfBefore, "Button_Switch/Close");
        mOpenObj = UITools.GetUIGameObject(tfBefore, "Button_Switch/Open");
        mRootObj = UITools.GetUIGameObject(tfBefore, "Tween/Root");
        mSwitchObj = UITools.GetUIGameObject(tfBefore, "Button_Switch");
        if (mRootObj) { mTable = mRootObj.GetComponent<UITable>(); }
        // The GemItem prefab is loaded once per row and serves as the template for its children.
        mGemPrefab = cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["GemItem"], typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// 更新宝石类型
    /// </summary>
    /// <param name="list"></param>
    public void Show(List<GemInstanceItemInfo> list, GemListPanel.ListType type)
    {
        // A new mode closes the row and clears the selected ID before drawing.
        if (mListType != type)
        {
            ResetData();
            mListType = type;
        }

        if (mListPanel == null)
        {
            // The owning panel is looked up lazily on the first Show, so SetState calls before
            // then do not notify it.
            mListPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemListPanel>();
        }

        // A null list hides the switch and closes the row; the check below then returns with
        // hasItem false.
        if (list == null)
        {
            UITools.SetActive(mSwitchObj, false);
            SetState(false);
        }

        mHasItem = false;

        // A missing root or prefab also leaves hasItem false, so the row cannot be opened.
        if(list == null || mRootObj == null || mGemPrefab == null)
        {
            return;
        }
       
        // 删除旧物品
        ClearOld();

        // Set from the raw count; in Upgrade mode several instances can still fold into fewer
        // groups.
        mHasItem = (list.Count > 0);

        for (int i = 0; i < list.Count; i++)
        {
            int itemId = list[i].itemID;
            if (type == GemListPanel.ListType.Upgrade)
            {
                // Upgrade mode keys groups by item ID plus equip state. A gem matches an Equipped
                // group only if it is equipped, and an UnEquipped group only if it is not.
                // Example: two unequipped copies and one equipped copy of item 100 give two
                // groups, of sizes two and one.
                int index = mSameList.FindIndex(
                     info => { return info.itemID == itemId && ((info.itemTag == SameGemItemInfo.ItemTag.Equipped) == list[i].isEquipped || (info.itemTag == SameGemItemInfo.ItemTag.UnEquipped) == (!list[i].isEquipped)); });
                if (index >= 0)
                {
                    mSameList[index].Add(list[i].instanceID);
                }
                else
                {
                    if (list[i].isEquipped == true)
                    {
                        SameGemItemInfo newInfo = new SameGemItemInfo(SameGemItemInfo.ItemTag.Equipped, list[i].itemID);
                        newInfo.Add(list[i].instanceID);
                        mSameList.Add(newInfo);
                    }
                    else
                    {
                        SameGemItemInfo newInfo = new SameGemItemInfo(SameGemItemInfo.ItemTag.UnEquipped, list[i].itemID);
                        newInfo.Add(list[i].instanceID);
                        mSameList.Add(newInfo);
                    }
                }
            }
            else
            {
                // Other modes group by item ID alone under the None tag, so the same example gives
                // one group of three.
                int index = mSameList.FindIndex(
                  info => { return info.itemID == itemId; });
                if (index >= 0)
                {
                    mSameList[index].Add(list[i].instanceID);
                }
                else
                {
                    SameGemItemInfo newInfo = new SameGemItemInfo(SameGemItemInfo.ItemTag.None, list[i].itemID);
                    newInfo.Add(list[i].instanceID);
                    mSameList.Add(newInfo);
                }
            }
        }

        // Sorting runs after grouping, so the order comes from the groups' tags and item data, not
        // from itemMgr's order.
        mSameList.Sort(SortFunc);

        Transform prefabTf = mRootObj.transform;
        // Child objects are reused under the root; only the data list is cleared between calls.
        UIHelper.PreparePrefab(prefabTf, mSameList.Count, mGemPrefab);
        for (int i = 0, iMax = mSameList.Count; i < iMax; i++)
        {
            SameGemItemInfo ItemInfo = mSameList[i];
            // Stops early if the root holds fewer children than groups.
            if (prefabTf.childCount <= i) { break; }
            Transform Item = prefabTf.GetChild(i);
            GemItem item = Item.GetComponent<GemItem>();
            if (item != null)
            {
                item.UpdateItemInfo(ItemInfo);
                // Item and ItemInfo are declared inside the loop, so each click handler keeps its
                // own child and group.
                UIEventListener.Get(Item.gameObject).onClick = delegate(GameObject a) { OnClickGemItem(Item.gameObject, ItemInfo); };
            }
        }

        // The switch appears only when the list had gems.
        UITools.SetActive(mSwitchObj, mHasItem);

        RepositionTable();
    }

    void ClearOld()
    {
        mSameList.Clear();
    }

    int SortFunc(SameGemItemInfo a,SameGemItemInfo b)
    {
        // A null on either side returns 1.
        if (a == null || b == null)
            return 1;

        int nCmp = 0;

        // 已镶嵌的宝石放在前面
        nCmp = a.itemTag.CompareTo(b.itemTag);

        // Within the same tag, groups are ordered by BattleProp SpellLevel, lower first, then by
        // item ID ascending. Example: item 7 at level 2 comes before item 5 at level 3; items 5
        // and 7 both at level 2 sort as 5 then 7.
        if (nCmp == 0)
        {

            BattleProp aData = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(a.itemID);
            BattleProp bData = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(b.itemID);

            // If either item has no BattleProp data, the pair counts as equal, since nCmp is still
            // 0 here.
            if (aData == null || bData == null)
                return nCmp;
            int quality = aData.SpellLevel;
            nCmp = quality.CompareTo(bData.SpellLevel);

            if (nCmp == 0)
                nCmp = a.itemID.CompareTo(b.itemID);
        }

        return nCmp;
    }

    void RepositionTable()
    {
        if (mTable != null)
        {
            mTable.repositionNow = true;
        }
    }
    /// <summary>
    /// 点击时的操作
    /// </summary>
    private void OnClick()
    {
        // Rows without gems ignore clicks; opening a row closes every other open row through the
        // panel.
        if (mHasItem)
        {
            bool open = !mIsOpen;
            SetState(open);
            if (open && mListPanel != null)
            {
                mListPanel.CloseAllTypeItemWithout(itemType);
            }
        }
    }
    /// <summary>
    /// 设置开关状态: 控制图标的开关状态和宝石列表的开关状态
    /// </summary>
    /// <param name="open"></param>
    public void SetState(bool open)
    {
        // mCloseObj shows while the row is open and mOpenObj while it is closed; the gem root is
        // visible only when open.
        mIsOpen = open;
        UITools.SetActive(mCloseObj, mIsOpen);
        UITools.SetActive(mOpenObj, !mIsOpen);
        UITools.SetActive(mRootObj, mIsOpen);

        // The panel re-checks the buy button and lays out the outer table again after the row's
        // visibility changes.
        if (mListPanel != null)
        {
            mListPanel.CheckAllTypeState();
            mListPanel.ResetTable();
        }
    }

    private void OnClickGemItem(GameObject go, SameGemItemInfo info)
    {
        if (info != null)
        {
            mSelectedItemId = info.itemID;
            // The group's default instance stands for the whole group in the selection event.
            RaiseSelectGemItem(go, info.GetDefaultInstanceItemID());
        }
    }

    private void RaiseSelectGemItem(GameObject go, int insId)
    {
        if (mListPanel != null)
        {
            mListPanel.OnSelectGemItem(go, insId);
        }
    }
    /// <summary>
    /// 重置相关数据
    /// </summary>
    private void ResetData()
    {
        mSelectedItemId = 0;
        // Closing the row also makes the owning panel re-check its buy button.
        SetState(false);
    }


    void OnDestroy()
    {
        if (itemType == GemType.OpenBoth)
        {
            removeNewTeachEvent();
        }
    }
    void addNewTeachEvent()
    {
        cybeZo.TSingleton<NewComerSystem>.GetInstance().AddEventListener(
            NewComerSystem.NewComerTeachEventType.OpenShenRongShi, GetOpenShenRongShiButton);
        cybeZo.TSingleton<NewComerSystem>.GetInstance().AddEventListener(
            NewComerSystem.NewComerTeachEventType.EquipGem_ClickOpenShenRongShi, ClickOpenShenRongShiButton);
        cybeZo.TSingleton<NewComerSystem>.GetInstance().AddEventListener(
            NewComerSystem.NewComerTeachEventType.EquipGem_GetGemButton, GetGemButton);
        cybeZo.TSingleton<NewComerSystem>.GetInstance().AddEventListener(
            NewComerSystem.NewComerTeachEventType.EquipGem_ClickGemButton, ClickGemButton);
    }
    void removeNewTeachEvent()
    {
        cybeZo.TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(
            NewComerSystem.NewComerTeachEventType.OpenShenRongShi, GetOpenShenRongShiButton);
        cybeZo.TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(
            NewComerSystem.NewComerTeachEventType.EquipGem_ClickOpenShenRongShi, ClickOpenShenRongShiButton);
        cybeZo.TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(
            NewComerSystem.NewComerTeachEventType.EquipGem_GetGemButton, GetGemButton);
        cybeZo.TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(
            NewComerSystem.NewComerTeachEventType.EquipGem_ClickGemButton, ClickGemButton);
    }

    #region 新手引导
    /// <summary>
    /// Undoes GetOpenShenRongShiButton: raises the saved parent by the 60 it was lowered and moves
    /// the row back under it. This must read TargetButtonSourceParent before the panel's fields are
    /// cleared. It then opens the row through OnClick and marks the step done.
    /// </summary>
    void ClickOpenShenRongShiButton(object obj)
    {
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        panel.TargetButtonSourceParent.localPosition = new Vector3(panel.TargetButtonSourceParent.localPosition.x,
            panel.TargetButtonSourceParent.localPosition.y + 60, panel.TargetButtonSourceParent.localPosition.z);
        ((GameObject)obj).transform.parent = panel.TargetButtonSourceParent;
        ((GameObject)obj).SetActive(false);//设置物品大小正常
        ((GameObject)obj).SetActive(true);

        panel.TargetButton = null;
        panel.TargetButtonSourceParent = null;
        OnClick();
        cybeZo.TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
    }
    /// <summary>
    /// Moves this row out of its table into the tutorial holder obj. It saves the old parent on the
    /// tutorial panel and lowers that parent by 60 units.
    /// </summary>
    void GetOpenShenRongShiButton(object obj)
    {
        Transform setObj = transform;
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        panel.TargetButtonSourceParent = setObj.parent;
        setObj.parent = ((GameObject)obj).transform;
        panel.TargetButton = setObj.gameObject;
        panel.TargetButtonSourceParent.localPosition = new Vector3(panel.TargetButtonSourceParent.localPosition.x,
          panel.TargetButtonSourceParent.localPosition.y - 60, panel.TargetButtonSourceParent.localPosition.z);
    }
    /// <summary>
    /// Returns the gem button taken by GetGemButton to its saved parent and clears the panel's
    /// target. It then selects that gem using its own GemItem data and marks the step done.
    /// </summary>
    void ClickGemButton(object obj)
    {
        NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        GameObject go = ((GameObject)obj);
        go.transform.parent = panel.TargetButtonSourceParent;
        go.SetActive(false);//设置物品大小正常
        go.SetActive(true);

        panel.TargetButton = null;
        panel.TargetButtonSourceParent = null;

        OnClickGemItem(go, go.GetComponent<GemItem>().mItemInfo);
        cybeZo.TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
    }
    void GetGemButton(object obj)
    {
        // Moves the first child of the row's table under obj and saves its parent for
        // ClickGemButton. With no children, the step is marked done at once, so the tutorial does
        // not wait on a missing button.
        if (mTable.GetChildList().Count > 0)
        {
            Transform setObj = mTable.GetChildList()[0];
            NewComerTeachPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            panel.TargetButtonSourceParent = setObj.parent;
            setObj.parent = ((GameObject)obj).transform;
            panel.TargetButton = setObj.gameObject;
        }
        else { cybeZo.TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true; }
    }
    #endregion
}
