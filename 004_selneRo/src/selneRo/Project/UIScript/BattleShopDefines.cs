/*
 * Holds shared enums and SelectItemParam, the payload that shop and bag cells publish with
 * item-select events.
 */
namespace selneRo.Project.UIScript
{
	public class BattleShopDefines {

		public enum ItemRcmdType {
			RecommondItem = 0,
			NoneRecommondItem = 1,
		}

		public enum ItemType {			
			Recommend = 0,
			Defense = 1,
			Attack = 2,
			Magic = 3,
			Walk = 4,
		}

		public enum ItemBelongType {
			None			= 0,
			ShopItem		= 1,
			BagItem			= 2,
		}

		public class SelectItemParam {
			public ItemBelongType belongType;
			public int	ItemTemplateID;
			public int	BagSlotIndex;
			public UIItemSelectState selectItemHighLight;
		}
	}
}
