/*
 * Shows the details of one store item: name, icon, price, additive attribute bonuses and skill
 * descriptions, then resizes the background frame to fit. At start a coroutine decides once how
 * item IDs are read: against the level's shop list while the game is in the tollgate state,
 * otherwise against the store data. It leaves the panel hidden. Show turns the panel on, shows
 * either the buy or the sell button, and rebuilds the content only when the ID differs from the
 * one last shown. UpdateItemInfo finds the prop, fills the attribute and skill rows, and ends with
 * ResizeFrame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.UIScript
{
	public class StoreItemInfoPanel : MonoBehaviour
	{
		/// <summary>
		/// Battle means the given ID is a shop-list entry ID and is also used as the prop ID.
		/// NotBattle means it is a store data ID, which is mapped to its ItemID.
		/// </summary>
		private enum ItemType
		{
			Battle,
			NotBattle,	// 商城的非战斗类
		}
		
		/// <summary>
		/// Added to the measured content height to get the frame size. For example, content 300
		/// high with a Background x scale of 1 gives 540, which the minimum below raises to 700.
		/// </summary>
		private static readonly float outFrameBaseHeight = 240;
		private static readonly float outFrameMinHeight = 700;

		/// <summary>
		/// The button row is moved to this y only when the frame is clamped to its minimum height.
		/// </summary>
		private static readonly float defaultButtonPosY = -200;
		
		public UILabel itemName;
		public UISprite itemIcon;
		public Transform attributeRoot;
		public Transform skillDescRoot;
		public Transform suitDescRoot;
		public UILabel itemPrice;
		public UISprite itemPriceIcon;
		public UILabel sellPrice;
		public UISprite sellPriceIcon;
		
		public UIButtonMessage buyButton;
		public UIButtonMessage sellButton;
		
		public GameObject eventReceiver { get; set; }
		
		private Transform cachedTrans;
		
		/// <summary>
		/// Assigned only in _Start, so the panel keeps one item type for its whole life.
		/// </summary>
		private ItemType curItemType = ItemType.NotBattle;
		/// <summary>
		/// -1 means nothing has been shown yet. Calling Show again with the same ID only toggles
		/// the buttons and keeps the old content.
		/// </summary>
		private int curShowItemID = -1;
							
		//-----------------------------------------------------------------
		public void Show(int ID, bool isBuy)
		{						
			gameObject.SetActive(true);
			
			if (buyButton)
			{
				buyButton.gameObject.SetActive(isBuy);
			}
			
			if (sellButton)
			{
				sellButton.gameObject.SetActive(!isBuy);
			}

			if (ID != curShowItemID)
			{
				UpdateItemInfo(ID);
			}
		}
		
		public void Hide()
		{
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// A null receiver returns early and leaves any earlier button targets in place.
		/// </summary>
		public void InitButton(GameObject eventReceiver)
		{
			if (eventReceiver == null)
			{
                return;
            }

            if (buyButton)
			{
                buyButton.target = eventReceiver;
            }

            if (sellButton)
			{
				sellButton.target = eventReceiver;
            }
		}
		
		#region UnityInterface

		void Awake()
		{
			cachedTrans = this.transform;
		}
		
		void Start()
		{
			StartCoroutine(_Start());
		}
		
		/// <summary>
		/// Hides every direct child except "Contents", waits one frame, turns all direct children
		/// back on, then deactivates the panel. The panel therefore stays hidden until Show is
		/// called.
		/// </summary>
		IEnumerator _Start()
		{
			// 关掉再打开，为了让内容和背景同步
			for (int iIndex = 0; iIndex < transform.childCount; iIndex++)
			{
				var trans = transform.GetChild(iIndex);
				if (!trans.name.Equals("Contents"))
				{
					trans.gameObject.SetActive(false);
				}
			}
			
			if (TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.InTollgate)
			{
				curItemType = ItemType.Battle;
				if (suitDescRoot != null)
				{
					suitDescRoot.gameObject.SetActive(false);
				}
			}
			else
			{
				curItemType = ItemType.NotBattle;
				if (suitDescRoot != null)
				{
					suitDescRoot.gameObject.SetActive(false);
				}
			}
						
			// Yielding 0 waits a single frame before the children are turned back on.
			yield return 0;
			
			for (int iIndex = 0; iIndex < transform.childCount; iIndex++)
			{
				transform.GetChild(iIndex).gameObject.SetActive(true);
			}
			
			gameObject.SetActive(false);
		}
		
		#endregion
		
		#region PrivateMethod
		
		private void UpdateItemInfo(int ID)
		{
			// Resets only the icon, name and price. If the prop lookup below fails, the method
			// returns before touching the attribute rows, skill rows or frame size.
			ClearAllInfo();
			
			// The ID is recorded before any lookup, so a failed lookup still counts as shown and
			// is not retried when Show is called again with the same ID.
			curShowItemID = ID;
			// Stays -1 when the store lookup fails, and that -1 is then passed to the prop lookup.
			int itemID = -1;

			//-------------------------------------------------------------------
			// 商店商品

			if (curItemType == ItemType.Battle)
			{
				itemID = curShowItemID;
				// Find returns the first shop entry whose ID matches the requested one.
				var bsItem = TSingleton<LevelInfoManager>.GetInstance().CurrentShopList.Find((ShopItemData curItem)=>
				{
					return curItem.ID == itemID;
				});
				
				if (bsItem != null)
				{
					UpdateItemPrice(bsItem);
				}
			}
			else if (curItemType == ItemType.NotBattle)
			{
				var item = TSingleton<GameStoreDataManager>.GetInstance().GetData(curShowItemID);
				if (item != null)
				{
					itemID = item.ItemID;
					UpdateItemPrice(item);
				}
			}
			
			//-------------------------------------------------------------------
				
			BattleProp battleProp = null;
			battleProp = TSingleton<BattlePropManager>.GetInstance().GetData(itemID);

			if (battleProp == null)
			{
				return;
			}


			if (itemIcon != null)
			{
				SetIcon(itemIcon, battleProp.Icon);
			}

			if (itemName != null)
			{
				itemName.text = battleProp.Name;
				itemName.color = TSingleton<BattlePropManager>.GetInstance().GetQualityColor(battleProp.Quality);
			}
			
			var modifiers = battleProp.Modifiers();
			if (attributeRoot != null)
			{
				for (int i = 0; i < attributeRoot.childCount; i++)
				{
					attributeRoot.GetChild(i).gameObject.SetActive(false);
				}
			}
			
			// Row i always pairs with modifier i. Skipped modifiers leave gaps: with modifiers
			// add, skill, add and three rows, rows 0 and 2 are shown. The loop stops once the
			// modifiers outnumber the rows.
			for (int i = 0; i < modifiers.Count; i++)
			{
				if (attributeRoot == null || attributeRoot.childCount <= i)
				{
					break;
				}
				// 加成
				var modifierData = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(modifiers[i]);
				if (modifierData == null)
				{
					continue;
				}
				
				if (modifierData.EffectType != galvaTra.DataComponet.AttributeModifierData.MODIFIER_BASICEFFECT_TYPE.MBET_ADD)
				{
					continue;
				}
				
				// The row is turned on before showData is checked. A missing show entry therefore
				// leaves a visible row with whatever text it held before.
				attributeRoot.GetChild(i).gameObject.SetActive(true);
				// 属性数据
				var showData = TSingleton<AttributeShowManager>.GetInstance().GetData(modifierData.ModifyTypeValue, modifierData.ModifyType);
				if (showData == null)
				{
					continue;
				}
				
				var t = attributeRoot.GetChild(i).Find("Icon");
				if (t != null)
				{
					t.GetComponent<UISprite>().spriteName = showData.Icon;
				}
												
				t = attributeRoot.GetChild(i).Find("Desc");
				if (t != null)
				{
					// The cast truncates the value. For ModifyTypeValue 2501 the result is also
					// divided by 100 in integer arithmetic, so 1250 becomes 12.
					var desc = (int) modifierData.EffectTypeValue;
					if (modifierData.ModifyTypeValue == 2501)
					{
						desc /= 100;
					}

					// For example, desc 15 on a percent attribute becomes "+15%" followed by the
					// attribute's name.
					var attrValue = "+" + desc;
					if (showData.IsPrecent || modifierData.ModifyType == galvaTra.DataComponet.AttributeModifierData.MODIFIER_MODIFY_TYPE.MMT_PRECENT_BASE)
					{
						attrValue += "%";
					}

					attrValue += showData.ChineseName;

					t.GetComponent<UILabel>().text = attrValue;
				}
			}


			// A separate counter lets skill rows fill from the top with no gaps, unlike the
			// attribute rows.
			int curDesc = 0;
			if (skillDescRoot)
			{
				for (int i = 0; i < skillDescRoot.childCount; i++)
				{
					skillDescRoot.GetChild(i).gameObject.SetActive(false);
				}
				
				// 技能描述
				for (int i = 0; i < modifiers.Count; i++)
				{
					var modifierData = TSingleton<AttributeModifierDataMgr>.GetInstance().GetData(modifiers[i]);
					if (modifierData == null)
					{
						continue;
					}
					
					if (skillDescRoot.childCount <= curDesc)
					{
						break;
					}
					
					if (modifierData.EffectType == galvaTra.DataComponet.AttributeModifierData.MODIFIER_BASICEFFECT_TYPE.MBET_SKILL)
					{
						var skillID = modifierData.ModifyTypeValue;
											
						string skillName = string.Empty;
						string skillDesc = string.Empty;
						
						var skill = TSingleton<selneRo.Project.Assets.Scripts.DataManager.SkillDataManager>.GetInstance().GetSkillModel(skillID, -1);
						if (skill != null)
						{
							skillName = skill.Name + ":";
						}

						// The description is taken from the skill's level 1 entry. Either the name
						// or the description may be empty, so the label can show only one of them.
						var skillLevel = TSingleton<selneRo.Project.Assets.Scripts.DataManager.SkillDataManager>.GetInstance().GetSkillLevelModel(skillID, 1);
						if (skillLevel != null)
						{
							skillDesc = skillLevel.Des;
						}
						
						skillDescRoot.GetChild(curDesc).gameObject.SetActive(true);
						skillDescRoot.GetChild(curDesc).GetComponent<UILabel>().text = skillName + skillDesc;
						
						curDesc++;
					}
					
				}

				// Asks any layout component on the root to restack the visible rows.
				// DontRequireReceiver avoids an error if none exists.
				skillDescRoot.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
			}
			
			// Runs last because the frame size is measured from the rows that were just turned on.
			ResizeFrame();
		}
				
		/// <summary>
		/// Battle shop items are priced in gold and also fill the sell price. The price icon is
		/// left unchanged.
		/// </summary>
		private void UpdateItemPrice(ShopItemData bsItem)
		{
			if (bsItem == null)
			{
				return;
			}
			
			if (itemPrice != null)
			{
				var price = 0;
				if (price <= 0)
				{
					price = bsItem.BuyGoldPrice;
				}
				
                itemPrice.text = price.ToString();
            }

			if (sellPrice != null)
			{
                sellPrice.text = bsItem.SellGoldPrice.ToString();
            }
        }
		
		/// <summary>
		/// Store items choose the price icon by currency type. An unknown type logs an error and
		/// keeps the previous icon. The sell price is not touched.
		/// </summary>
		private void UpdateItemPrice(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem storeItem)
		{
			if (storeItem == null)
			{
				return;
			}
			
			if (itemPriceIcon != null)
			{
				if (storeItem.ItemPriceType_1 == PriceType.PriceTypeHardMoney)
				{
					itemPriceIcon.spriteName = "Hall_Icon3";
				}
				else if(storeItem.ItemPriceType_1 == PriceType.PriceTypeSoftMoney)
				{
					itemPriceIcon.spriteName = "Hall_Icon2";
				}
				else
				{
					Debug.LogError(UIHelper.getString(349));
				}
			}
			
			if (itemPrice != null)
			{
                itemPrice.text = storeItem.Price_1.ToString();
            }
        }
		
		private void ClearAllInfo()
		{
			if (itemIcon != null)
			{
				SetIcon(itemIcon, null);
			}

			if (itemName != null)
			{
                itemName.text = string.Empty;
            }
			
			if (itemPrice != null)
			{
                itemPrice.text = string.Empty;
            }
		}
		
		/// <summary>
		/// An empty sprite name disables the sprite instead of assigning the name.
		/// </summary>
		private void SetIcon(UISprite spr, string sprName)
		{
			if (string.IsNullOrEmpty(sprName))
			{
				spr.enabled = false;
				return;
			}
			
			spr.enabled = true;
			spr.spriteName = sprName;
		}

		/// <summary>
		/// Sizes both frames' x scale and the background's y scale to the content height. It then
		/// lifts the panel by how far the frame exceeds 930, capped at 150. Heights 1000 and 1200
		/// at scale 1 give y offsets of 70 and 150. At 700 the offset is negative and the position
		/// is left unchanged.
		/// </summary>
		private void ResizeFrame()
		{
			var content = cachedTrans.Find("Contents");
			if (content != null)
			{
				content.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
				var bounds = NGUIMath.CalculateRelativeWidgetBounds(content);
				
				var frame1 = cachedTrans.Find("Background/Frame1");
				var frame2 = cachedTrans.Find("Background/Frame2");
				var bg = cachedTrans.Find("Background/Bg1");
				
				if (frame1 != null && frame2 != null && bg != null)
				{
					// The content height is divided by the Background's x scale to convert it into
					// the frames' local units.
					float height = bounds.size.y / frame1.parent.localScale.x + outFrameBaseHeight;
					
					if (height < outFrameMinHeight)
					{
						height = outFrameMinHeight;
						if (buyButton != null)
						{
							var normalButton = buyButton.transform.parent;
							// This is the only place the button row is moved, so a taller frame
							// leaves the row wherever it already was.
							normalButton.localPosition = new Vector3(normalButton.localPosition.x, defaultButtonPosY, normalButton.localPosition.z);
						}
					}

					frame1.localScale = new Vector3(height, frame1.localScale.y, frame1.localScale.z);
					frame2.localScale = new Vector3(height, frame2.localScale.y, frame2.localScale.z);

					bg.localScale = new Vector3(bg.localScale.x, height, bg.localScale.z);

					float screenOffset = 930;
					// Reads the x scale that was just set to height.
					float xOffset = (frame1.localScale.x - screenOffset) * frame1.parent.localScale.y;

					if (xOffset > 0)
					{
						float maxOffset = 150;
						if (xOffset > maxOffset)
						{
							xOffset = maxOffset;
						}

						cachedTrans.localPosition = new Vector3(cachedTrans.localPosition.x, xOffset, cachedTrans.localPosition.z);
					}
				}
			}
		}
		
		#endregion
		
		#region OnClick

		private void OnClickBuy()
		{
			// 悬浮框只能查看，不能执行任何操作
			if (curShowItemID <= 0)
			{
				return;
			}
			
			if (curItemType == ItemType.NotBattle)
			{
			}
		}

		private void OnClickClose()
		{
			// Only hides the panel. The content and curShowItemID are kept, so reopening the same
			// ID skips the rebuild.
			Hide();
		}

		#endregion
	}
}
