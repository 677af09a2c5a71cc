// Stand-in for NGUI's example inventory classes (InvBaseItem, InvGameItem, InvDatabase, InvEquipment,
// UIItemSlot) that the game's copies of the example scripts use.
using System.Collections.Generic;
using UnityEngine;

/// <summary>An item kind: its slot and level range.</summary>
[System.Serializable]
public partial class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public string iconName = "";
}

/// <summary>One item made from a base item, with its quality and level.</summary>
[System.Serializable]
public partial class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	int mBaseItemID = 0;
	InvBaseItem mBaseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id) { mBaseItemID = id; }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID); return mBaseItem; } }
	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}

/// <summary>A table of base items; the id of an item is (databaseID &lt;&lt; 16) | id16.</summary>
public partial class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mList = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>Every enabled database.</summary>
	public static InvDatabase[] list { get { return mList.ToArray(); } }

	void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	InvBaseItem GetItem(int id16)
	{
		for (int i = 0; i < items.Count; ++i) if (items[i].id16 == id16) return items[i];
		return null;
	}

	public static InvBaseItem FindByID(int id32)
	{
		int dbID = (id32 >> 16);
		for (int i = 0; i < mList.Count; ++i)
			if (mList[i].databaseID == dbID) return mList[i].GetItem(id32 & 0xFFFF);
		return null;
	}
}

/// <summary>What a character wears: one item per slot.</summary>
public partial class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;

	public InvGameItem[] equippedItems { get { return mItems; } }

	/// <summary>Puts item in slot (null takes it off) and returns what was there; an item of another slot is refused and handed back.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem baseItem = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None) return item;
		if (baseItem != null && baseItem.slot != slot) return item;
		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		return prev;
	}

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null) return null;
		InvBaseItem baseItem = item.baseItem;
		return baseItem != null ? Replace(baseItem.slot, item) : item;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.None || mItems == null) return null;
		return mItems[(int)slot - 1];
	}
}

/// <summary>A slot showing one item; a click picks the item up or drops the carried one into it.</summary>
public abstract partial class UIItemSlot : MonoBehaviour
{
	static InvGameItem mDraggedItem;

	public UISprite icon;
	public UILabel label;
	InvGameItem mItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		if (mDraggedItem != null) mDraggedItem = Replace(mDraggedItem);
		else if (observedItem != null) mDraggedItem = Replace(null);
	}

	void Update()
	{
		InvGameItem i = observedItem;
		if (mItem == i) return;
		mItem = i;
		InvBaseItem bi = i != null ? i.baseItem : null;
		if (label != null) label.text = i != null ? i.name : "";
		if (icon != null) { icon.spriteName = bi != null ? bi.iconName : ""; icon.enabled = bi != null; }
	}
}
