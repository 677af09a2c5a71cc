/*
 * Drives one entry in the amulet equip list: for an amulet instance ID it resolves level data,
 * fills the icon, name and description labels, and tracks whether and where that amulet is
 * equipped. The panel hands it the ID through a SendMessage call to UpdateAmuletItemInfo, then
 * reads CurAmuletLevelData, HasEquipped and CurEquipSlotIndex when sorting. Listeners registered
 * in Awake and removed in OnDestroy keep it current on slot changes and depot updates, and each
 * change asks ancestors to run SortAmuletList. The entry's equip button puts this amulet into the
 * panel's current slot.
 */
using UnityEngine;
using selneRo.DataManager.Amulet;
using selneRo.GameLogic.Others.AmuletSystem;
using UserDataRev = selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

namespace selneRo.Project.UIScript
{
public class AmuletEquipItem_UI : MonoBehaviour
{
    public UISprite amuletIcon;
    public UILabel amuletName;
    public UILabel amuletDesc;
    public UILabel equipState;
    /// <summary>
    /// 当前护符实例ID
    /// </summary>
    private int _curAmuletInstanceID = 0;

    /// <summary>
    /// 当前护符数据类
    /// </summary>
    private AmuletLevelData _curAmuletLevelData = null;

    public AmuletLevelData CurAmuletLevelData
    {
        get
        {
            return _curAmuletLevelData;
        }
    }


    /// <summary>
    /// 是否已装备
    /// </summary>
    public bool HasEquipped { get; private set; }

    /// <summary>
    /// 当前装备的位置
    /// </summary>
    public int CurEquipSlotIndex { get; private set; }

    void Awake()
    {
        CheckComponent();
        InitListeners();
        Transform equipButton = transform;
        UIEventListener.Get(equipButton.Find("EquipButton").gameObject).onClick = OnClickEquip;
        // -1 marks the not-equipped state; UpdateEquipState returns to it whenever the owner
        // package no longer holds this amulet.
        CurEquipSlotIndex = -1;
    }

    void CheckComponent()
    {
        if (amuletIcon == null)
            Debug.LogError("Component init error ");
        if (amuletName == null)
            Debug.LogError("Component init error ");
        if (amuletDesc == null)
            Debug.LogError("Component init error ");
        if (equipState == null)
            Debug.LogError("Component init error ");
    }

    void InitListeners()
    {
        // Every list entry registers on the same package callback, so one slot change refreshes
        // all entries; these registrations are undone in OnDestroy through RemoveListeners, so the
        // two methods must stay in step.
        AmuletSystemMgr.GetInstance().GetClientOwnerPackage().AddSlotItemChangedCallback(_OnAmuletSlotItemChanged);
        selneRo.Project.Assets.Scripts.DataManager.UserData.GetInstance().AddEventListener("UPDATE_ITEM",_OnPlayerDepotUpdated);
    }

    void RemoveListeners()
    {
        AmuletSystemMgr.GetInstance().GetClientOwnerPackage().RemoveSlotItemChangedCallback(_OnAmuletSlotItemChanged);
        selneRo.Project.Assets.Scripts.DataManager.UserData.GetInstance().RemoveEventListener("UPDATE_ITEM", _OnPlayerDepotUpdated);
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    /// <summary>
    /// 更新护符信息
    /// </summary>
    /// <param name="amuletInstanceID"></param>
    void UpdateAmuletItemInfo(int amuletInstanceID)
    {
        // Reached by name through SendMessage from the panel. The owner package is tried first,
        // which covers equipped amulets; otherwise the depot prop's item ID is mapped to level
        // data.
        AmuletLevelData amuletLevelData = null;
        amuletLevelData = AmuletSystemMgr.GetInstance().GetClientOwnerPackage().GetLevelDataByInstanceID(amuletInstanceID);
        if (amuletLevelData == null)
        {
            AbstractProp prop = null;
            prop = PlayerDepot.GetInstance().GetPropItemByInstanceID(amuletInstanceID);
            if (prop != null)
            {
                amuletLevelData = AmuletDataManager.GetInstance().GetLevelDataByItemID(prop.ID);
            }
        }

        // The ID is stored before the null check, so a failed lookup still switches the tracked ID
        // while the labels and level data keep their earlier values.
        _curAmuletInstanceID = amuletInstanceID;

        if (amuletLevelData == null)
        {
            Debug.LogError(UIHelper.getString(263));
            return;
        }

        _curAmuletLevelData = amuletLevelData;

        amuletIcon.spriteName = amuletLevelData.Icon;
        // For example, a level 3 amulet reads as its name followed by " Lv.3".
        amuletName.text = string.Format("{0} Lv.{1}", amuletLevelData.Name, amuletLevelData.Level);
        amuletDesc.text = amuletLevelData.Description;
        UpdateEquipState();
    }


    /// <summary>
    /// 更新装备状态
    /// </summary>
    void UpdateEquipState()
    {
        // An ID of 0 or less means no amulet has been assigned yet, so the equip fields keep their
        // defaults.
        if (_curAmuletInstanceID <= 0)
            return;
        if (AmuletSystemMgr.GetInstance().GetClientOwnerPackage().HasItem(_curAmuletInstanceID))
        {
            equipState.text = UIHelper.getString(264);
            HasEquipped = true;
            CurEquipSlotIndex = AmuletSystemMgr.GetInstance().GetClientOwnerPackage().GetSlotIndexOfItem(_curAmuletInstanceID);
        }
        else
        {
            equipState.text = string.Empty;
            HasEquipped = false;
            CurEquipSlotIndex = -1;
        }
    }

    /// <summary>
    /// 更新护符等级
    /// </summary>
    /// <param name="amuletData"></param>
    void UpdateAmuletLevel(AmuletLevelData amuletData)
    {
        if (amuletData == null)
            return;
        _curAmuletLevelData = amuletData;
        amuletName.text = string.Format("{0} Lv.{1}", amuletData.Name, amuletData.Level);
        amuletDesc.text = amuletData.Description;
        // A level change can alter the list order, so ancestors with SortAmuletList are asked to
        // re-sort; no receiver is required.
        SendMessageUpwards("SortAmuletList", SendMessageOptions.DontRequireReceiver);
    }


    void OnClickEquip(GameObject go)
    {
        // The target slot comes from the equip panel's current slot, not from this entry; the
        // resulting package change comes back through the slot callback.
        int curSlotIndex = PlayerUIManager.UIManager.Instance.GetPanel<AmuletEquipPanel>(
            UIPrefabManager.UIDefine["AmuletEquipPanelPrefab"], true).CurrentSlotIndex;
        AmuletSystemMgr.GetInstance().GetClientOwnerPackage().AddItemAtSlot(_curAmuletInstanceID, curSlotIndex);
    }

    void _OnAmuletSlotItemChanged(int slotIndex, AmuletPacakgeItem amuletItem )
    {
        UpdateEquipState();
        SendMessageUpwards("SortAmuletList", SendMessageOptions.DontRequireReceiver);

        // Every entry re-checks its equip state, but only the entry whose instance ID matches
        // picks up the new level data.
        if (amuletItem.ItemInstanceID == _curAmuletInstanceID && amuletItem.Data != null)
        {
            UpdateAmuletLevel(amuletItem.Data);
        }
    }

    void _OnPlayerDepotUpdated(object sender, System.EventArgs param)
    {
        if (!gameObject.activeSelf)
            return;

        // Only depot events carrying this entry's instance ID lead to a refresh; the level data is
        // then re-resolved from the prop's item ID.
        UserDataRev.UpdatePlayerDepotArg arg = param as UserDataRev.UpdatePlayerDepotArg;
        if (arg == null)
            return;

        int updateItemInstanceID = arg.UpdatedItemInstanceID;
        if (updateItemInstanceID != _curAmuletInstanceID)
            return;

        AbstractProp prop = PlayerDepot.GetInstance().GetPropItemByInstanceID(updateItemInstanceID);
        if (prop == null)
            return;

        AmuletLevelData data = AmuletDataManager.GetInstance().GetLevelDataByItemID(prop.ID);
        if (data == null)
            return;

        UpdateAmuletLevel(data);
    }
}
}
