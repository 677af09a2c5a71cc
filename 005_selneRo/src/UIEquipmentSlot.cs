/// <summary>
/// Equipment slot is an extension of item slots, linked to the specified equipment wearer.
/// </summary>

[UnityEngine.AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// With no equipment the slot shows nothing. Replace then returns the item unchanged to the
	/// caller.
	/// </summary>
	protected override InvGameItem observedItem { get { return equipment != null ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
