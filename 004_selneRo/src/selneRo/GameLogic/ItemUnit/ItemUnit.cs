using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.GameLogic.ItemUnit
{
    /// <summary>
    /// An item lying on the battlefield as a unit of its own: a battle unit that carries the
    /// prop it is (ItemID), named above its head by the item name panel.
    /// </summary>
    public class ItemUnit : DynamicCharactor
    {
        public int ItemID { get; private set; }

        public ItemUnit(DynamicCharactorData data, GameObject go, int instanceID, int teamID, int ownerID, int itemID)
            : base(data, go, instanceID, teamID, ownerID)
        {
            ItemID = itemID;
        }
    }
}
