using UnityEngine;

/// <summary>
/// Put this script on any game object to auto-generate and equip some items right at the start of the game.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equipment = GetComponent<InvEquipment>();

			if (equipment == null)
				equipment = gameObject.AddComponent<InvEquipment>();

			// The integer Random.Range excludes the upper bound, so quality is 0 to 11.
			int maxQuality = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id32 = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id32);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(id32, baseItem);
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equipment.Equip(item);
				}
				else 
				{
					Debug.LogWarning("Can't resolve the item ID of " + id32);
				}
			}
		}
		// Removes itself after one run, even when no IDs were given.
		Destroy(this);
	}
}
