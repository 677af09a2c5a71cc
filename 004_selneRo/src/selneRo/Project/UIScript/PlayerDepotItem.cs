/*
 * Drives one inventory slot. It shows a prop's icon, name, count, owning hero and power or
 * description, along with the action buttons that fit the prop's type. UpdateDepotItem fills the
 * labels from an AbstractProp and moves the slot into Normal state, while a null prop clears
 * everything and returns the slot to Default. ChangeItemState always runs ExitItemState for the
 * old state before EnterItemState for the new one, so buttons and the sell checkbox are reset
 * before new ones appear. The button handlers either switch game state to DepotEquipState or ask
 * GameStoreStrategy to open a box, and show a purchase tip for the key when the key is not owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager.UI;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.UIDataManager;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{
    public class PlayerDepotItem : MonoBehaviour
    {
        public UISprite itemIcon;
        public UILabel itemName;
        public UILabel itemCount;
        public UILabel itemOwnerHero;
        public UILabel itemPower;

        public GameObject strengthenButton;
        public GameObject openButton;
        public GameObject useButton;

        public UIToggle sellCheckBox;

        /// <summary>
        /// The prop currently shown. It is null before the first update and after ClearItemInfo,
        /// and several methods check for null before using it.
        /// </summary>
        private AbstractProp _curProp = null;

        /// <summary>
        /// Returns -1 while the slot shows no prop.
        /// </summary>
        public int CurrentItemInstanceId
        {
            get
            {
                if (_curProp != null)
                {
                    return _curProp.InstanceID;
                }
                return -1;
            }
        }

        private UITweener CheckMarkTween;

        /// <summary>
        /// Starts in Default, which has no enter or exit work, so the first ChangeItemState only
        /// runs the new state's enter step.
        /// </summary>
        private DepotItemState _curItemState = DepotItemState.Default;
        /// <summary>
        /// Cached at update time so that leaving Sell state can restore the pet power text without
        /// looking it up again.
        /// </summary>
        private int _curPropPowerValue;

        public void UpdateDepotItem(AbstractProp data)
        {
            if (data == null)
            {
                ClearItemInfo();
                return;
            }

            _curProp = data;

			_curPropPowerValue = GamePropHelper.Instance.GetPropPowerValue(data);

            if (itemIcon != null)
            {
                itemIcon.spriteName = data.Icon;
            }

            if (itemName != null)
            {
                itemName.text = data.Name;

               
                // The name's colour follows the prop's quality, as given by BattlePropManager.
                itemName.color = TSingleton<BattlePropManager>.GetInstance().GetQualityColor(data.Quality);
            }

            if (itemCount != null)
            {
                // Pets show no count. The Sell state later parses this label, but pets are priced
                // per item there, so the empty text is not used for them.
                if (data.ClassType == PropClassType.PET)
                {
                    itemCount.text = string.Empty;
                }
                else
                {
                    itemCount.text = data.Count.ToString();
                }
            }

            SetOwnerHeroName(data);

            if (itemPower != null)
            {
                // A pet shows the text of UIHelper string 350 followed by the cached power value.
                // Any other prop shows its description.
                if (data.ClassType == PropClassType.PET)
                {
                    itemPower.text = UIHelper.getString(350) + _curPropPowerValue;
                }
                else
                {
                    itemPower.text = data.Description;
                }
            }

            // Going through ChangeItemState runs the exit step for the previous state. A slot
            // updated while in Sell therefore hides its checkbox and returns to the button layout.
            ChangeItemState(DepotItemState.Normal);
        }

        /// <summary>
        /// Each handler is bound only when its field is set, and binding happens in Start, not at
        /// update time.
        /// </summary>
        void Start()
        {
            if (strengthenButton != null)
            {
                UIEventListener.Get(strengthenButton).onClick = OnClickStrengthen;
            }

            if (openButton != null)
            {
                UIEventListener.Get(openButton).onClick = OnClickOpen;
            }

            if (useButton != null)
            {
                UIEventListener.Get(useButton).onClick = OnClickUse;
            }

            if (sellCheckBox != null)
            {
                UIEventListener.Get(sellCheckBox.gameObject).onClick = OnClickCheck;
            }
        }

        void OnClickStrengthen(GameObject go)
        {
			// 强化
			TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.DepotEquipState);
        }

        void OnClickOpen(GameObject go)
        {
            // 开启宝箱
			_RequestOpenBox();
        }

        void OnClickUse(GameObject go)
        {
			if(_curProp == null)
			{
				return;
			}
			
			// Use opens a box only for the UNUSE subclass. Any other prop is ignored here.
			if(_curProp.ClassType == PropClassType.BOX && _curProp.SubClass == (int)BOX_TYPE.UNUSE)
			{
                _RequestOpenBox();
			}
        }


        void OnClickCheck(GameObject go)
        {
        }

        /// <summary>
        /// 设置道具被 英雄佩带 的名称.
        /// </summary>
        void SetOwnerHeroName(AbstractProp data)
        {
            if (itemOwnerHero == null)
            {
                return;
            }

            // Props in the PVP rune bag never show an owner label.
            if (data.BagType == (int)TagPackageType.TagPackagePVP_Rune)
            {
                itemOwnerHero.enabled = false;
                return;
            }

            // The prop's BagId is compared with each hero's instance ID, and only the first
            // matching hero is read.
            IEnumerator iter = TSingleton<UserData>.GetInstance().FinderHeroByFun(hero => hero.hero_instance_id == data.BagId);
            if (iter.MoveNext() == true)
            {
                CharHeroData heroData = iter.Current as CharHeroData;
                DynamicCharactorData characterData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroData.hero_id);

                if (characterData != null)
                {
                    itemOwnerHero.enabled = true;
                    itemOwnerHero.text = string.Format("[{0}]", characterData.Name);
                    return;
                }
            }
            // Reached when no hero matches or the hero's character data is missing. The label is
            // hidden so it does not show text from an earlier prop.
            itemOwnerHero.enabled = false;
        }

        void ClearItemInfo()
        {
            if (itemName != null)
            {
                itemName.text = string.Empty;
            }

            if (itemIcon != null)
            {
                itemIcon.spriteName = string.Empty;
            }

            if (itemCount != null)
            {
                itemCount.text = string.Empty;
            }

            if (itemOwnerHero != null)
            {
                itemOwnerHero.text = string.Empty;
            }

            if (itemPower != null)
            {
                itemPower.text = string.Empty;
            }

            // _curProp is cleared before the state change. As a result, ExitItemState for Sell
            // skips restoring itemPower, and the label stays empty.
            _curProp = null;
            ChangeItemState(DepotItemState.Default);
        }

        /// <summary>
        /// Exit runs with the old state before _curItemState is overwritten, so it undoes the right
        /// state's changes.
        /// </summary>
        void ChangeItemState(DepotItemState itemState)
        {
            ExitItemState(_curItemState);
          
            EnterItemState(itemState);

            _curItemState = itemState;
        }

        void EnterItemState(DepotItemState itemState)
        {
            switch (itemState)
            {
                case DepotItemState.Normal:
					// With no prop, the buttons are left as the exit step set them.
					if(_curProp == null)
					{
						return;
					}
					
                    // All buttons are hidden first, so only the ones that match the prop's type
                    // end up visible.
                    if (strengthenButton != null)
                    {
						strengthenButton.SetActive(false);
                    }

                    if (openButton != null)
                    {
                        openButton.SetActive(false);
                    }

                    if (useButton != null)
                    {
                        useButton.SetActive(false);
                    }
					
					
                    // A pet shows the strengthen button, an UNOPEN box shows the open button, and
                    // an UNUSE box or a CONSUME prop shows the use button. Any other prop shows no
                    // buttons.
                    if(_curProp.ClassType == PropClassType.PET)
                    {
						// 强化按钮
                        if (strengthenButton != null)
                        {
                            strengthenButton.SetActive(true);
                        }
                    }
                    else if(_curProp.ClassType == PropClassType.BOX)
                    {
						if(_curProp.SubClass == (int)BOX_TYPE.UNOPEN)
						{
							// 打开按钮
	                        if (openButton != null)
	                        {
	                            openButton.SetActive(true);
	                        }
						}
						else if(_curProp.SubClass == (int)BOX_TYPE.UNUSE)
						{
							// 使用按钮
	                        if (useButton != null)
	                        {
	                            useButton.SetActive(true);
	                        }
						}
                    }
                    else if (_curProp.ClassType == PropClassType.CONSUME)
                    {
						// 使用按钮
                        if (useButton != null)
                        {
                            useButton.SetActive(true);
                        }
                    }

                    break;
                case DepotItemState.Sell:
                    if (sellCheckBox != null)
                    {
                        sellCheckBox.gameObject.SetActive(true);

                        // The sale price comes from the battle prop entry looked up by the prop's
                        // ID, not by its instance ID.
                        BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(_curProp.ID);
                        if (prop != null)
                        {
                            if (prop.ClassType == PropClassType.PET)
                            {
                                itemPower.text = UIHelper.getString(351) + prop.SellMoney;
                            }
                            else
                            {
                                // Non-pets sell at the unit price times the count read back from
                                // the count label. For example, SellMoney 20 and a label of "3"
                                // shows 60. A label that does not parse gives a count of 0 and a
                                // price of 0.
                                int count = 0;
                                int.TryParse(itemCount.text, out count);
                                itemPower.text = UIHelper.getString(351) + (prop.SellMoney * count);
                            }
                        }
                    }
                    break;
                case DepotItemState.Default:
                    break;
                default:
                    break;
            }
        }

        void ExitItemState(DepotItemState itemState)
        {
            switch (itemState)
            {
                case DepotItemState.Normal:
                    if (strengthenButton != null)
                    {
						strengthenButton.SetActive(false);
                    }

                    if (openButton != null)
                    {
                        openButton.SetActive(false);
                    }

                    if (useButton != null)
                    {
                        useButton.SetActive(false);
                    }
                    break;
                case DepotItemState.Sell:
                    if (sellCheckBox != null)
                    {
                        // Unchecking on exit means a slot that enters Sell again starts
                        // unselected.
                        if (sellCheckBox.value == true)
                        {
                            sellCheckBox.value = false;
                            if (CheckMarkTween != null)
                            {
                                CheckMarkTween.enabled = false;
                            }
                        }
                        sellCheckBox.gameObject.SetActive(false);
                        if (_curProp != null)
                        {
                            // Restores the text UpdateDepotItem set, using the cached power value
                            // for pets.
                            itemPower.text = _curProp.ClassType == PropClassType.PET ? UIHelper.getString(350) + _curPropPowerValue : _curProp.Description;
                        }
                    }
                    break;
                case DepotItemState.Default:
                    break;
                default:
                    break;
            }
        }

        private void _RequestOpenBox()
        {
            if (_curProp == null)
            {
                return;
            }

            // A positive ConsumeItemID means the box needs another item to open. Zero or less
            // opens the box directly.
            int keyItemID = _curProp.ConsumeItemID;
            if (keyItemID > 0)
            {
                 // 依赖其他道具开启的宝箱
                IEnumerator iter = TSingleton<UserData>.GetInstance().FinderItemByFun(prop => prop.ID == _curProp.ConsumeItemID);
                if (iter.MoveNext() == true)
                {
                    GameStoreStrategy.RequestOpenBox(_curProp.InstanceID);
                }
                else
                {
                    // 没有钥匙
                    StoreItem[] itemDatas = TSingleton<GameStoreDataManager>.GetInstance().GetCanBuyStoreItem();

                    StoreItem keyData = null;

                    for (int i = 0; i < itemDatas.Length; i++)
                    {
                        if (itemDatas[i].ItemID == keyItemID)
                        {
                            keyData = itemDatas[i];
                            break;
                        }
                    }

                    if (keyData != null)
                    {
                        StoreItemTipPanel panel = UIManager.Instance.GetPanel<StoreItemTipPanel>("UIPrefab/StoreItemTipPanel", true);
                        panel.Show(keyData.ID);
                    }
                    else
                    {
                        // When no buyable key exists, only an error is logged and no panel opens.
                        Debug.LogError(UIHelper.getString(352));
                    }

                    return;
                }
            }
            else
            {
                 // 直接打开
                GameStoreStrategy.RequestOpenBox(_curProp.InstanceID);
            }
        }
    }
}
