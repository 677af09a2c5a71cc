/*
 * Shows the equipment of the hero selected by playerTag in six slots, each with an icon, a count
 * label and a cooldown overlay. UpdateInfo resolves the hero's instance id, fetches that hero's
 * equipment bag and character, refreshes every slot, and subscribes to each slot's change event. A
 * slot change redraws that slot's icon and count and records active equipment (Equip with SubClass
 * 6) in mBattleList. Each frame, Update reads the cooldowns of those recorded slots from
 * DynamicCharactorEffectData to fill the slider and gray the icon. Slot listeners are removed
 * before switching to another bag and when the component is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.DataManager.Item;

namespace selneRo.Project.UIScript
{
    public class ObEquipmentDisplay : MonoBehaviour
    {
        /// <summary>
        /// Fixes the slot count for every per-slot array; Awake builds an ItemIcon for each of the
        /// six indices, so iconSprites needs at least six entries.
        /// </summary>
        private const int MaxEquipmentNum = 6;
        public PlayerTag playerTag;
        /// <summary>
        /// Set to true once _SetHero has found a bag for the hero, and false otherwise.
        /// </summary>
        bool finishInit = false;
        public UISprite[] iconSprites = new UISprite[MaxEquipmentNum];
        public UILabel[] numLabels = new UILabel[MaxEquipmentNum];
        public UISprite[] m_SliderArray = new UISprite[MaxEquipmentNum];
        UILabel[] equipLabels = new UILabel[MaxEquipmentNum];
        ItemIcon[] equipIcons = new ItemIcon[MaxEquipmentNum];
        /// <summary>
        /// Each slot is either Normal or CD, so graying and ungraying happen only on a transition
        /// and not on every frame.
        /// </summary>
        AnimState[] m_AnimState = new AnimState[MaxEquipmentNum];
        /// <summary>
        /// Active equipment whose cooldown Update polls; there is at most one entry per slot,
        /// because the slot's old entry is removed before a new one is added.
        /// </summary>
        List<BattleItemInfo> mBattleList = new List<BattleItemInfo>();
        DynamicCharactorEffectData m_EffectData;
        PlayerBag _curHeroBag = null;

        void Awake()
        {
            XDataObEquipmentDisplay xData = gameObject.GetComponent<XDataObEquipmentDisplay>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                playerTag = (PlayerTag)xData.playerTag;
                iconSprites = xData.iconSprites;
                numLabels = xData.numLabels;
                // Sliders are copied one by one into the existing six-entry array and hidden until
                // a cooldown first starts.
                for (int x = 0; x < xData.m_SliderArray.Length; x++)
                {
                    m_SliderArray[x] = xData.m_SliderArray[x];
                    if (m_SliderArray[x] != null)
                    {
                        m_SliderArray[x].gameObject.SetActive(false);
                    }
                }
            }
            for (int i = 0; i < MaxEquipmentNum; ++i)
            {
                var oIcon = iconSprites[i];
                equipIcons[i] = new ItemIcon(oIcon);
                m_AnimState[i] = AnimState.Normal;
            }
        }


        public void UpdateInfo()
        {
            _OnStateChanged();
        }

        void OnDestroy()
        {
            RemoveEquipmentListener();
        }

        void _OnStateChanged()
        {
            // The hero is looked up by tag on every call, so calling UpdateInfo again rebinds the
            // display to whoever now holds that tag.
            int heroId = LevelInfoManager.GetInstance().GetPlayerInstanceIDByTag(playerTag);
            finishInit = _SetHero(heroId);
        }

        bool _SetHero(int heroInstanceId)
        {

            PlayerBag bag = BattlePlayerBagManager.GetInstance().GetPlayerBag(heroInstanceId, BattleBagType.Equiptment);
            DynamicCharactor Character = DynamicCharactorMgr.GetInstance().FindCharactor(heroInstanceId);
            // m_EffectData is replaced only when the character is found; otherwise the previous
            // cooldown source stays in use.
            if (Character != null)
            {
                m_EffectData = new DynamicCharactorEffectData(Character);
            }
            // A missing bag returns before the old listeners are touched, so the previously bound
            // bag stays connected.
            if (bag == null)
            {
                return false;
            }

            // The old bag's slots stop notifying this display before _curHeroBag is replaced.
            RemoveEquipmentListener();
            _curHeroBag = bag;

            // Each non-null slot is drawn immediately, then subscribed so that later changes
            // redraw it.
            for (var i = 0; i < _curHeroBag.MaxCount; ++i)
            {
                if (_curHeroBag.getSlot(i) != null)
                {
                    _OnBagSlotItemChanged(i);
                    _curHeroBag.getSlot(i).AddSlotChangeListener(_OnBagSlotItemChanged);
                }
            }


            return true;
        }

        void RemoveEquipmentListener()
        {
            if (_curHeroBag != null)
            {
                for (var i = 0; i < _curHeroBag.MaxCount; ++i)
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
            if (_curHeroBag == null || _curHeroBag.MaxCount <= slotIndex)
            {
                return;
            }

            // The slot's previous active-equipment entry is dropped, so cooldown polling stops
            // unless the new item re-adds it below.
            mBattleList.RemoveAll(info => info.slotIndex == slotIndex);
            // A changed item ends any cooldown display: the icon is ungrayed and the fill reset to
            // 0, while the slider object itself stays active.
            if (m_AnimState[slotIndex] == AnimState.CD)
            {
                m_AnimState[slotIndex] = AnimState.Normal;
                if (iconSprites[slotIndex] != null)
                {
                    iconSprites[slotIndex].mGray = false;
                    iconSprites[slotIndex].MarkAsChanged();
                }
                if (m_SliderArray[slotIndex] != null)
                {
                    m_SliderArray[slotIndex].fillAmount = 0;
                }
            }

            // Only a slot with an item and a count above zero gets an icon; anything else is
            // cleared in the else branch.
            if (_curHeroBag.getSlot(slotIndex).PropItem != null && _curHeroBag.getSlot(slotIndex).ItemCount > 0)
            {
                PlayerBagSlot slot = _curHeroBag.getSlot(slotIndex);
                // 如果是主动装备
                if (slot.PropItem.ClassType == PropClassType.Equip && slot.PropItem.SubClass == 6)
                {
                    Debug.Log("主动装备");
                    BattleItemInfo mItemInfo = new BattleItemInfo();
                    mItemInfo.id = slot.PropItem.ID;
                    mItemInfo.num = slot.ItemCount;
                    mItemInfo.classType = (int)slot.PropItem.ClassType;
                    mItemInfo.subClassType = slot.PropItem.SubClass;
                    mItemInfo.slotIndex = slotIndex;
                    mBattleList.Add(mItemInfo);
                }

                equipIcons[slotIndex].SetSprite(_curHeroBag.getSlot(slotIndex).PropItem.Icon);
                ShopItemData shopItem = LevelInfoManager.GetInstance().CurrentShopList.Find(data => data.ID == _curHeroBag.getSlot(slotIndex).PropItem.ID);
                // 背包道具大于1时才显示数量，节约美术资源。。。

                if (_curHeroBag.getSlot(slotIndex).ItemCount > 1)
                {
                    if (numLabels[slotIndex] != null)
                    {
                        // A count of 3 shows the label "3"; a count of 1 hides the label and
                        // empties its text.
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
                // An empty slot hides its count label and clears its icon.
                if (numLabels[slotIndex] != null) { numLabels[slotIndex].enabled = false; }
                equipIcons[slotIndex].SetNull();
            }
        }

        void Update()
        {
            // Without effect data for the hero, no cooldown is shown.
            if (m_EffectData == null)
            {
                return;
            }
            for (int n = 0; n < mBattleList.Count; n++)
            {
                int slotIndex = mBattleList[n].slotIndex;
                if (m_SliderArray[slotIndex] == null || iconSprites[slotIndex] == null)
                {
                    continue;
                }
                // The cooldown data is indexed by the same slot index as the bag, and the fill is
                // the remaining CD divided by MaxCD.
                if (m_EffectData[mBattleList[n].slotIndex].CD > 0)
                {
                    m_SliderArray[slotIndex].fillAmount = m_EffectData[mBattleList[n].slotIndex].CD / m_EffectData[mBattleList[n].slotIndex].MaxCD;
                    //判断是否为第一次设置,如果是才进行设置并设置标记
                    if (m_AnimState[slotIndex] == AnimState.Normal)
                    {
                        m_AnimState[slotIndex] = AnimState.CD;
                        m_SliderArray[slotIndex].gameObject.SetActive(true);
                        iconSprites[slotIndex].mGray = true;
                        //如果直接修改灰度不会刷新到材质球,因此需要主动通知draw call刷新
                        iconSprites[slotIndex].MarkAsChanged();
                    }
                }
                else
                {
                    // When the cooldown reaches zero the fill drops to 0 and the icon is ungrayed
                    // once, but the slider object is left active.
                    m_SliderArray[slotIndex].fillAmount = 0;
                    //判断是否为第一次设置,如果是才进行设置并设置标记
                    if (m_AnimState[slotIndex] == AnimState.CD)
                    {
                        m_AnimState[slotIndex] = AnimState.Normal;
                        iconSprites[slotIndex].mGray = false;
                        //如果直接修改灰度不会刷新到材质球,因此需要主动通知draw call刷新
                        iconSprites[slotIndex].MarkAsChanged();
                    }
                }
            }
        }
    }

}
