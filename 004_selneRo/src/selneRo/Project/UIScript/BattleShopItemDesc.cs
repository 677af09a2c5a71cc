/*
 * Shows the name and description of the item chosen in the battle shop or the prepare-battle bag,
 * and hides itself when every selection is cleared. The name comes from BattlePropManager by item
 * ID. The description comes from the first BattleShopItemDataMgr entry with the same ID. Awake
 * copies the XData settings, hides the pane and subscribes to three UI events, and OnDestroy
 * unsubscribes the same three.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class BattleShopItemDesc : MonoBehaviour {

		public GameObject 	objDescRoot;
		public UILabel		lbItemName;
		public UILabel		lbItemDesc;
		public UIScrollView scrollView;

		void Awake()
        {
			XDataBattleShopItemDesc xData = GetComponent<XDataBattleShopItemDesc>();
			if (xData != null)
			{
				enabled = xData.enabled;
				objDescRoot = xData.objDescRoot;
				lbItemName = xData.lbItemName;
				lbItemDesc = xData.lbItemDesc;
				scrollView = xData.scrollView;
			}

			UIHelper.CheckComponent(objDescRoot);
			UIHelper.CheckComponent(lbItemName);
			UIHelper.CheckComponent(lbItemDesc);
			UIHelper.CheckComponent(scrollView);

			// The pane starts hidden and becomes visible only when a selection with a positive
			// item ID arrives.
			HideItemDesc();

			UIEventManager.Instance.AddEventListener( UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected );
			UIEventManager.Instance.AddEventListener( UIEventDefine.NormalEvent.PrepareBattleBag_OnSelectItem, OnItemSelected );
			UIEventManager.Instance.AddEventListener( UIEventDefine.NormalEvent.BattleShop_OnClearAllSelection, OnClearAllSelection );
		}

		void OnDestroy() {
			UIEventManager.Instance.RemoveEventListener( UIEventDefine.NormalEvent.BattleShop_OnSelectItem, OnItemSelected );
			UIEventManager.Instance.RemoveEventListener( UIEventDefine.NormalEvent.PrepareBattleBag_OnSelectItem, OnItemSelected );
			UIEventManager.Instance.RemoveEventListener( UIEventDefine.NormalEvent.BattleShop_OnClearAllSelection, OnClearAllSelection );
		}

		//选中条目
		void OnItemSelected( object param ) {
			BattleShopDefines.SelectItemParam selectParam = param as BattleShopDefines.SelectItemParam;
			if ( selectParam == null ) {
				return;
			}
			int itemID = selectParam.ItemTemplateID;
			// IDs of zero or below are ignored, and the pane keeps whatever it showed before.
			if ( itemID <= 0 ) {
				return;
			}
			ShowItemDesc(itemID);
		}

		//清除所有选中
		void OnClearAllSelection( object param ) {
			HideItemDesc();
		}

		void ShowItemDesc( int itemID ) {
			selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp battleProp = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance ().GetData (itemID);

			if (battleProp == null) {
				Debug.LogError (UIHelper.getString (249));
				return;
			}
			// The root is activated and the name is written before the shop-data lookup. If that
			// lookup fails, the pane shows the new name next to the previous description text.
			objDescRoot.SetActive(true);

			if ( lbItemName != null ) {
				lbItemName.text = battleProp.Name;
			}

			// Takes the first entry in GetList(true) whose ID equals the item ID.
			selneRo.Project.Assets.Scripts.DataManager.Item.ShopItemData curShopItemData =
				cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Item.BattleShopItemDataMgr>.GetInstance ().GetList (true).Find (data => data.ID == itemID);

			if (curShopItemData == null) {
				Debug.LogError (UIHelper.getString (249));
				return;
			}
			if ( lbItemDesc != null ) {
				lbItemDesc.text = curShopItemData.Description;
			}
			// Returns the scroll view to its start position so a long description is read from the
			// beginning.
			scrollView.ResetPosition();
		}

		void HideItemDesc() {
			objDescRoot.SetActive(false);
		}
    }
}
