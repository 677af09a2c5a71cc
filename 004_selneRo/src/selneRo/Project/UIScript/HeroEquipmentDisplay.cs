/*
 * Shows up to six equipment icons for the hero assigned to playerTag and keeps them in sync with
 * that hero's weapon bag. Awake wraps the configured sprites in ItemIcon objects and waits for the
 * battle-start signal. When the battle starts, the handler resolves the hero's instance ID, with a
 * special remap in the 3v3Teach scene, and binds to that hero's bag. Binding paints every slot and
 * subscribes to slot changes, so later purchases, sales or count changes repaint only the slot
 * that changed. The frame sprite comes from the current shop list entry with the same item ID.
 */
using UnityEngine;
using ProtoTable;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using evvaRa.Charactor;
using galvaTra.Charactor;
using cybeZo;
namespace selneRo.Project.UIScript
{
    public class HeroEquipmentDisplay : MonoBehaviour
    {
        /// <summary>
        /// Array size for all per-slot arrays below; slot indexes from the bag are used directly as
        /// indexes into them.
        /// </summary>
        const int MaxEquipmentNum = 6;

        public PlayerTag playerTag;

        public UISprite[] iconSprites = new UISprite[MaxEquipmentNum];

        public UISprite[] iconFrameSprites = new UISprite[MaxEquipmentNum];

        public UILabel[] numLabels = new UILabel[MaxEquipmentNum];

        /// <summary>
        /// These wrappers are built in Awake from iconSprites and iconFrameSprites, one per slot.
        /// </summary>
        ItemIcon[] equipIcons = new ItemIcon[MaxEquipmentNum];
        ItemIcon[] equipFrameIcons = new ItemIcon[MaxEquipmentNum];
        /// <summary>
        /// Allocated here but not read by any method shown.
        /// </summary>
        UILabel[] equipLabels = new UILabel[MaxEquipmentNum];

        /// <summary>
        /// The bag currently bound; slot listeners are attached to it and must be detached before
        /// another bag replaces it.
        /// </summary>
        selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.PlayerBag _curHeroBag;



        /// <summary>
        /// Replaces the serialized arrays with those from XDataHeroEquipmentDisplay when present.
        /// Each of the two sprite arrays needs at least six entries, or building the wrappers
        /// throws.
        /// </summary>
        void Awake()
        {
        XDataHeroEquipmentDisplay uiData = GetComponent<XDataHeroEquipmentDisplay>();


        if (uiData != null)
        {
            enabled = uiData.enabled;
            playerTag = (PlayerTag)uiData.playerTag;
            iconSprites = uiData.iconSprites;
            iconFrameSprites = uiData.iconFrameSprites;
            numLabels = uiData.numLabels;
        }

            for (int i = 0; i < MaxEquipmentNum; i++)
            {
                UISprite iconSprite = iconSprites[i];
                UISprite iconFrameSprite = iconFrameSprites[i];
                equipIcons[i] = new ItemIcon(iconSprite);
                equipFrameIcons[i] = new ItemIcon(iconFrameSprite);
            }

            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);

        }

        /// <summary>
        /// The battle-start handler unsubscribes itself after first use; this subscribes it again.
        /// Removing first lets the call be made whether or not it is still registered.
        /// </summary>
        public void UpdateInfo()
        {
             TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
             TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
        }

        /// <summary>
        /// Detaches from both the battle-start signal and every slot of the bound bag so none of
        /// them calls back into a destroyed component.
        /// </summary>
        void OnDestroy()
        {
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
            RemoveEquipmentListener();
        }

        /// <summary>
        /// Acts only when the new state is true (battle started); it unsubscribes so the hero is
        /// bound once per registration.
        /// </summary>
        void _OnBattleStartStateChanged(bool cur, bool last)
        {
            if (cur)
            {
                TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
                int instanceId = TSingleton<LevelInfoManager>.GetInstance().GetPlayerInstanceIDByTag(playerTag);
                if (Application.loadedLevelName == "3v3Teach")
                {
                    DynamicCharactor dc = DynamicCharactorMgr.GetInstance().FindCharactor(instanceId);
                    if (dc != null && dc.staticData != null)
                    {
                        // Only in the 3v3Teach scene, and only for these two role IDs with an
                        // instance ID above 6, the ID is replaced by the playerTag value plus one.
                        if (dc.staticData.RoleID == 211 || dc.staticData.RoleID == 224)
                        {
                            if (instanceId > 6)
                            {
                                instanceId = (int)playerTag + 1;
                            }
                        }
                    }
                }
                _SetHero(instanceId);
            }
        }

        /// <summary>
        /// Returns false and leaves any earlier binding in place when the hero has no weapon bag.
        /// Otherwise it moves the listeners from the old bag to the new one.
        /// </summary>
        bool _SetHero(int heroInstanceId)
        {
            var curHeroBag = TSingleton<selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag.BattlePlayerBagManager>.GetInstance().GetPlayerBag(heroInstanceId, selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag.BattleBagType.BBT_WEAPON);
            if (curHeroBag == null)
            {
                return false;
            }

            RemoveEquipmentListener();

            _curHeroBag = curHeroBag;
            for (int i = 0; i < _curHeroBag.MaxCount; i++)
            {
                if (_curHeroBag.getSlot(i) != null)
                {
                    // Paints the slot immediately, because slot listeners only fire on later
                    // changes.
                    _OnBagSlotItemChanged(i);
                    _curHeroBag.getSlot(i).AddSlotChangeListener(_OnBagSlotItemChanged);
                }
            }
            return true;
        }


        private void RemoveEquipmentListener()
        {
            if(_curHeroBag != null)
            {
                for (int i = 0;  i < _curHeroBag.MaxCount; i ++)
                {
                    if (_curHeroBag.getSlot(i) != null)
                    {
                        _curHeroBag.getSlot(i).RemoveSlotChangeListener(_OnBagSlotItemChanged);
                    }
                }
            }
        }



        void _OnBagSlotItemChanged(int slotIndex)
        {
            // Slot indexes at or beyond the bag's MaxCount, or a call with no bag bound, are
            // ignored.
            if (_curHeroBag == null || _curHeroBag.MaxCount <= slotIndex)
            {
                return;
            }

            // A slot counts as filled only when it has an item and a count above zero; anything
            // else clears both icons and hides the number.
            if (_curHeroBag.getSlot(slotIndex).PropItem != null && _curHeroBag.getSlot(slotIndex).ItemCount > 0)
            {
                // Assign main sprite icon to display item.
                equipIcons[slotIndex].SetSprite(_curHeroBag.getSlot(slotIndex).PropItem.Icon);

                // Assign frame sprite icon to display item.
                ShopItemData itemShopdata = TSingleton<LevelInfoManager>.GetInstance().CurrentShopList.Find((ShopItemData data) => {
                    return data.ID == _curHeroBag.getSlot(slotIndex).PropItem.ID;
                });
                // When the item is not in the current shop list, the frame sprite is left as it
                // was.
                if (itemShopdata != null)
                {
                    equipFrameIcons[slotIndex].SetSprite(itemShopdata.FrameIcon);
                }

                // The count is shown only for stacks: a count of 3 shows "3", and a count of 1
                // hides the label.
                if (_curHeroBag.getSlot(slotIndex).ItemCount > 1)
                {
                    if (numLabels[slotIndex] != null)
                    {
                        numLabels[slotIndex].enabled = true;
                        numLabels[slotIndex].text = string.Empty + _curHeroBag.getSlot(slotIndex).ItemCount;
                    }
                }
                else
                {
                    if (numLabels[slotIndex] != null)
                    {
                        numLabels[slotIndex].enabled = false;
                        numLabels[slotIndex].text = string.Empty;
                    }
                }
            }
            else
            {
                if (numLabels[slotIndex] != null)
                {
                    numLabels[slotIndex].enabled = false;
                }
                equipIcons[slotIndex].SetNull();
                equipFrameIcons[slotIndex].SetNull();
            }
        }
    }
}
