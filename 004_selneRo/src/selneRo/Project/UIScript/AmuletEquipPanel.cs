/*
 * Shows the amulet equip screen for one slot: a detail area for the amulet in that slot or the one
 * picked from the list, a list of every owned amulet, and the player's amulet experience. Show
 * records the slot, initializes once, then fills the details and rebuilds the list. List entries
 * are AmuletEquipItem_UI instances fed by SendMessage. The panel keeps the entries that resolved
 * level data and reorders them a frame later, after their equip state is known, by renaming their
 * GameObjects and asking the grid to reposition. Level-up requests target the amulet equipped in
 * the current slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager.Amulet;
using selneRo.GameLogic.Others.AmuletSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;
using Debug = UnityEngine.Debug;

namespace selneRo.Project.UIScript
{
public class AmuletEquipPanel : NGUIBasePanel
{
    private Transform _amuletItemRoot;
    /// <summary>
    /// 道具Icon
    /// </summary>
    private UISprite _itemIcon;

    /// <summary>
    /// 道具名字
    /// </summary>
    private UILabel _itemName;

    /// <summary>
    /// 当前道具描述
    /// </summary>
    private UILabel _itemDesc;

    /// <summary>
    /// 下一等级描述
    /// </summary>
    private UILabel _nextLevelDesc;

    /// <summary>
    /// 提升等级需要的道具
    /// </summary>
    private UILabel _nextLevelNeedExp;

    /// <summary>
    /// 提升等级需要的金币
    /// </summary>
    private UILabel _nextLevelNeedGold;

    /// <summary>
    /// 道具字段
    /// </summary>
    private GameObject _amuletItemPrefab;

    private UILabel _ownedAmuletExp;

    /// <summary>
    /// 所有端饰列表
    /// </summary>
    private List<AmuletEquipItem_UI> _equipItemComponent = new List<AmuletEquipItem_UI>();
    /// <summary>
    /// Guards Initialize so components, button handlers and listeners are wired only on the first
    /// Show.
    /// </summary>
    private bool _init = false;
    /// <summary>
    /// Slot shown by the panel; list entries read it through CurrentSlotIndex when equipping.
    /// </summary>
    private int _curSlotIndex = 0;

    public int CurrentSlotIndex
    {
        get
        {
            return _curSlotIndex;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void Show(int slotIndex)
    {
        base.Show();
        if (!_init)
        {
            Initialize();
        }
        // Set before InitWhenShow, which reads it to find the slot's current amulet.
        _curSlotIndex = slotIndex;
        InitWhenShow();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    protected override void Initialize()
    {
        _init = true;
        InitComponent();
        InitButtonEvent();
        InitListeners();
        ExtraInit();
    }

    private void InitComponent()
    {
        Transform t = transform;
        _itemIcon = t.Find("SlotAmuletInfo/ItemIcon").GetComponent<UISprite>();
        _itemName = t.Find("SlotAmuletInfo/ItemName").GetComponent<UILabel>();
        _itemDesc = t.Find("SlotAmuletInfo/ItemDesc").GetComponent<UILabel>();
        _nextLevelDesc = t.Find("SlotAmuletInfo/NextLevelDesc").GetComponent<UILabel>();
        _nextLevelNeedExp = t.Find("SlotAmuletInfo/NextLevelNeedExp").GetComponent<UILabel>();
        _nextLevelNeedGold = t.Find("SlotAmuletInfo/NextLevelNeedGold").GetComponent<UILabel>();
        _amuletItemRoot = t.Find("AmuletItemList/ItemRoot");
        // The entry prefab is loaded as a resource, not found in the panel; UpdateAmuletList does
        // nothing if it or the root is missing.
        _amuletItemPrefab =
            (UnityEngine.GameObject)FS.LoadUI("UIPrefab/AmuletSystem/AmuletEquipItem_UI",typeof(GameObject));
        _ownedAmuletExp = t.Find("OwnedAmuletExp").GetComponent<UILabel>();
    }

    private void InitButtonEvent()
    {
        UIEventListener.Get(GetObj("LevelUpButton")).onClick = OnClickLevelUp;
        UIEventListener.Get(GetObj("CloseButton")).onClick = OnClickClose;
    }

    private void InitListeners()
    {
        AmuletSystemMgr.GetInstance().GetClientOwnerPackage().AddSlotItemChangedCallback(_OnAmuletSlotItemChanged);
        // Registered once in Initialize and removed only in OnDestroy, so a hidden panel still
        // receives these callbacks.
        UserData.GetInstance().AddUserPropertyListener((UserData.USERDATETYPE)GameDefine_Globals.OWN_PROPERTY.opAmuletExp, _OnOwnedAmuletExpChanged);
    }

    private void RemoveListeners()
    {
        AmuletSystemMgr.GetInstance().GetClientOwnerPackage().RemoveSlotItemChangedCallback(_OnAmuletSlotItemChanged);
        UserData.GetInstance().RemoveUserPropertyListener((UserData.USERDATETYPE)GameDefine_Globals.OWN_PROPERTY.opAmuletExp, _OnOwnedAmuletExpChanged);
    }

    private void ExtraInit()
    {
    }

    private void InitWhenShow()
    {
        // The package indexer yields null for an empty slot; in that case the detail area is left
        // unchanged.
        AmuletPacakgeItem packageItem = AmuletSystemMgr.GetInstance().GetClientOwnerPackage()[_curSlotIndex];
        if (packageItem != null)
        {
            UpdateCurrentAmuletInfo(packageItem.Data);
        }
        UpdateAmuletList();
        SortAmuletList();
    }

    protected override void OnDestroy()
    {
        RemoveListeners();
        base.OnDestroy();
    }

    private void OnClickClose(GameObject go)
    {
        Hide();
    }

    private void OnClickLevelUp(GameObject go)
    {
        // Level-up always targets the amulet equipped in the current slot, even while another list
        // entry is being previewed.
        AmuletPacakgeItem packageItem = AmuletSystemMgr.GetInstance().GetClientOwnerPackage()[_curSlotIndex];
        if (packageItem == null || packageItem.Data == null)
            return;
        AmuletSystemMgr.GetInstance().RequestLevelUpAmulet(packageItem.ItemInstanceID);
    }

    void OnClickEquipListItem(GameObject go)
    {
        AmuletEquipItem_UI ut = go.GetComponent<AmuletEquipItem_UI>();
        if(ut == null || ut.CurAmuletLevelData == null)
            return;
        // Clicking an entry only previews it in the detail area; equipping goes through the
        // entry's own button.
        UpdateCurrentAmuletInfo(ut.CurAmuletLevelData);
    }

    private void UpdateCurrentAmuletInfo(AmuletLevelData amuletLevelData)
    {
        if (amuletLevelData != null)
        {
            _itemIcon.enabled = true;
            _itemIcon.spriteName = amuletLevelData.Icon;
            _itemName.text = string.Format("{0} Lv.{1}",amuletLevelData.Name, amuletLevelData.Level);
            _itemDesc.text = amuletLevelData.AttributeDescription;
            _nextLevelNeedExp.text = string.Format("{0}{1}",UIHelper.getString(265), amuletLevelData.LevelUpCostExp);
            _nextLevelNeedGold.text = string.Format("{0}{1}", UIHelper.getString(266), amuletLevelData.LevelUpCost);
            // Base data looked up by the level data's ID supplies MaxLevel; if it is missing, the
            // cost labels are already updated but the next-level text keeps its previous value.
            AmuletData amuletData = AmuletDataManager.GetInstance().GetDataByID(amuletLevelData.ID);
            if (amuletData == null)
            {
                Debug.LogError(UIHelper.getString(267));
                return;
            }

            // At level 5 with MaxLevel 5 the max-level text is shown; at level 3 the level 4 data
            // is fetched for its attribute text.
            if (amuletLevelData.Level >= amuletData.MaxLevel)
            {
                _nextLevelDesc.text = UIHelper.getString(268);
            }
            else
            {
                AmuletLevelData nextLevelData = AmuletDataManager.GetInstance().GetLevelData(amuletData.ID, amuletLevelData.Level + 1);
                if (nextLevelData == null)
                {
                    Debug.LogError(UIHelper.getString(267));
                    return;
                }
                _nextLevelDesc.text = nextLevelData.AttributeDescription;
            }
        }
        else
        {
            // A null argument blanks the whole detail area and hides the icon.
            _itemIcon.enabled = false;
            _itemName.text = string.Empty;
            _itemDesc.text = string.Empty;
            _nextLevelDesc.text = string.Empty;
            _nextLevelNeedExp.text = string.Empty;
            _nextLevelNeedGold.text = string.Empty;
        }
    }

    private void UpdateAmuletList()
    {
        if (_amuletItemRoot == null || _amuletItemPrefab == null)
            return;

        // IDs are gathered equipped-first (package items that carry data), then depot props, which
        // sets the child order before any sort runs.
        IList<AmuletPacakgeItem> amuletPackageItemList = AmuletSystemMgr.GetInstance().GetClientOwnerPackage().GetAmuletList();
        IList<AbstractProp> propItemList = PlayerDepot.GetInstance().GetAmuletPropList();
        List<int> amuletInstanceIDList = new List<int>();

        for (int i = 0; i < amuletPackageItemList.Count; ++i)
        {
            if (amuletPackageItemList[i].Data != null)
            {
                amuletInstanceIDList.Add(amuletPackageItemList[i].ItemInstanceID);
            }
        }

        for (int i = 0; i < propItemList.Count; ++i)
        {
            amuletInstanceIDList.Add(propItemList[i].InstanceID);           
        }

        _equipItemComponent.Clear();
        // The root is prepared for as many children as there are IDs; the break below stops early
        // if fewer children exist.
        UIHelper.PreparePrefab(_amuletItemRoot, amuletInstanceIDList.Count, _amuletItemPrefab);
        for (int i = 0; i < amuletInstanceIDList.Count; ++i)
        {
            int amuletInstanceID = amuletInstanceIDList[i]; 
            if (_amuletItemRoot.childCount <= i)
                break;
            Transform item = _amuletItemRoot.GetChild(i);
            // UpdateAmuletItemInfo is private on the entry, so it is reached by name. Entries
            // whose lookup left null level data stay out of the sort list, which lets the sort
            // comparer read CurAmuletLevelData directly.
            item.SendMessage("UpdateAmuletItemInfo", amuletInstanceID, SendMessageOptions.DontRequireReceiver);
            AmuletEquipItem_UI amuletItem = item.GetComponent<AmuletEquipItem_UI>();
            if (amuletItem != null && amuletItem.CurAmuletLevelData != null)
            {
                _equipItemComponent.Add(amuletItem);
            }
            //进行点击事件
            UIEventListener.Get(item.gameObject).onClick = OnClickEquipListItem;
        }
        // After all children are filled, the root's parent is asked to ResetPosition if anything
        // there handles it.
        _amuletItemRoot.parent.SendMessage("ResetPosition", SendMessageOptions.DontRequireReceiver);
    }

    private bool bNeedSortEquipList = false;

    void SortAmuletList()
    {
        // Only sets a flag; several requests in one frame, such as one from each list entry,
        // collapse into one sort in the next Update.
        bNeedSortEquipList = true;
    }

    /// <summary>
    /// 端饰排序
    /// 放在Update里是为了一帧后排序，此时端饰info已经初始化完成，可以知道是否装备以及装备在哪个位置
    /// </summary>
    void Update()
    {
        if (bNeedSortEquipList)
        {
            _SortAmuletList();
        }
    }

    void _OnAmuletSlotItemChanged(int slotIndex, AmuletPacakgeItem amuletItem)
    {
        // Changes to other slots are ignored here; list entries handle their own state.
        if (slotIndex != _curSlotIndex)
            return;
        if (amuletItem == null)
        {
            return;
        }
        if (amuletItem.Data == null)
        {
            return;
        }

        UpdateCurrentAmuletInfo(amuletItem.Data);
    }

    void _OnOwnedAmuletExpChanged(int cur,int last)
    {
        // Shows the localized prefix followed by the new total; the previous value is not used.
        _ownedAmuletExp.text = string.Format("{0}{1}", UIHelper.getString(269), cur);
    }

    void _SortAmuletList()
    {
        //装备过的端饰一定在最前面。默认点击的那个端饰永远最前面，其余按照同一级，同一装备位置的顺序
        bNeedSortEquipList = false;
        // Level descending first, so within each group below higher levels come earlier; List.Sort
        // is not stable, so entries of equal level may swap.
        _equipItemComponent.Sort(delegate(AmuletEquipItem_UI item1, AmuletEquipItem_UI item2)
        {
            int level1 = item1.CurAmuletLevelData.Level;
            int level2 = item2.CurAmuletLevelData.Level;
            return level2.CompareTo(level1);
        });
        List<AmuletEquipItem_UI> tempList = new List<AmuletEquipItem_UI>();
        for (int i = 0; i < _equipItemComponent.Count; ++i)
        {
            // At most one entry, the first equipped in the current slot, goes first; then amulets
            // equipped in other slots, then unequipped ones.
            if (_equipItemComponent[i].CurEquipSlotIndex == _curSlotIndex)
            {
                tempList.Add(_equipItemComponent[i]);
                break;
            }
        }
        for (int i = 0; i < _equipItemComponent.Count; ++i)
        {
            if (_equipItemComponent[i].HasEquipped && _equipItemComponent[i].CurEquipSlotIndex != _curSlotIndex)
            {
                tempList.Add(_equipItemComponent[i]);
            }
        }
        for (int i = 0; i < _equipItemComponent.Count; ++i)
        {
            if (!_equipItemComponent[i].HasEquipped)
            {
                tempList.Add(_equipItemComponent[i]);
            }
        }
        for (int i = 0; i < tempList.Count; ++i)
        {
            // Zero-padded names keep name order equal to list order: index 7 becomes "0007", which
            // sorts before "0010". Example: A in this slot at level 2, B in another slot at level
            // 5, unequipped C at 7 and D at 3 sort to C, B, D, A, then regroup to A, B, C, D,
            // named 0000 to 0003.
            tempList[i].gameObject.name = i.ToString("D4");
        }

        //重新排序
        _amuletItemRoot.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
    }
}
}
