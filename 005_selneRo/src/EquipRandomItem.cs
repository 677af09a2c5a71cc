using UnityEngine;

/// <summary>
/// When this script is attached to a collider, it creates a random item and equips it when clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// ID of the database with items in it
		int databaseID = 0;
		int maxQuality = 12;

		// Get the inventory database
		var db = InvDatabase.list[databaseID];
		var list = db.items;

		// Returns before Random.Range when the list is empty.
		if (list.Count == 0) return;

		// Random base item ID
		int baseItemID = Random.Range(0, list.Count);

		InvBaseItem baseItem = list[baseItemID];

		// Generate an item
		var item = new InvGameItem(baseItemID, baseItem);
		// Quality is 0 to 11, since the upper bound is excluded.
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip it
		equipment.Equip(item);
	}
}
