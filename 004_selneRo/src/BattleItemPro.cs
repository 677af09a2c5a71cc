/*
 * Shows the total count of one item kind, set by classType and subClassType, across every slot of
 * the active hero's extra bag. It waits for the battle-start flag, and on its first true value
 * unsubscribes and adds a change listener to each slot. Any slot change rescans all slots and sums
 * the matching counts. It also remembers the last matching slot, whose index a click sends with
 * the use request.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using evvaRa;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class BattleItemPro : MonoBehaviour
{

	public	UISprite		itemIcon;
    public UISprite frameIcon;
    public UILabel numLabel;

	bool					haveItem		= false;
	PlayerBag				mPack			= null;
	DynamicCharactor		mActor			= null;
	int						classType;
	int						subClassType;
    /// <summary>
    /// Index of the highest matching slot found in the last rescan. OnClick uses it, and it is not
    /// reset when nothing matches.
    /// </summary>
    private int lastIndex = -1;

	// Use this for initialization
	void Start ()
    {
        UIHelper.CheckComponent(itemIcon);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
    }
 
	
	void OnDestroy()
	{
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);
		
		if(mPack != null)
		{
			for(int i=0 ; i < mPack.MaxCount ; i++)
			{
				if(mPack.getSlot(i)!=null)
				{
					mPack.getSlot(i).RemoveSlotChangeListener(_ItemChange);
				}
			}
		}
	}

    void _OnBattleStartStateChanged(bool cur , bool last)
    {
        if (cur)
        {
	        // Unsubscribes on the first true value. If no hero is active at that moment, the bag
	        // is not bound on any later call.
	        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(
	            _OnBattleStartStateChanged);
            if (BvEventProcess.Instance.CurActiveHero == null)
                return;
            mPack = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.OwnerID, BattleBagType.EXTRA_BAG);

            if (mPack != null)
            {
                // Every non-null slot gets the same handler, because the count is summed over the
                // whole bag.
                for (int i = 0; i < mPack.MaxCount; i++)
                {
                    if (mPack.getSlot(i) != null)
                    {
                        mPack.getSlot(i).AddSlotChangeListener(_ItemChange);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Ignores slotIndex and rescans every slot. For example, 3 matching items in slot 0 and 2 in
	/// slot 2 give a count of 5 and lastIndex 2. The shown icon comes from the last match.
	/// </summary>
	void _ItemChange(int slotIndex)
	{
        int count = 0;
        string icon = string.Empty;
        for (int i=0; i < mPack.MaxCount; i++)
        {
            PlayerBagSlot slot = mPack.getSlot(i);
            if (slot == null)
                continue;
            if (slot.PropItem != null && slot.ItemCount > 0 && (int)slot.PropItem.ClassType == this.classType && slot.PropItem.SubClass == this.subClassType)
            {
                count += slot.ItemCount;
                lastIndex = i;
                icon = slot.PropItem.Icon;
            }
        }

        if (count > 0)
        {
            this.numLabel.enabled = true;
            // Concatenating with an empty string turns the count into text, so 5 becomes "5".
            this.numLabel.text = string.Empty+ count;
            itemIcon.enabled = true;
            itemIcon.spriteName = icon;
            this.frameIcon.enabled = true;
			haveItem = true;
        }
        else
        {
            // With no matching items the icon, frame and count are all hidden, and haveItem turns
            // off clicks.
            itemIcon.enabled = false;
            this.frameIcon.enabled = false;
            this.numLabel.enabled = false;
            haveItem = false;
        }
	}

    void _OnShowBattleShopPanel(object param)
    {
    }

    void _OnHideBattleShopPanel(object param)
    {
    }

    //========================================================================================================

	void OnClick()
	{
		if(!haveItem)
			return;

        int nActorID = LevelInfoManager.GetInstance().GetTeamActiveHeroID(LevelInfoManager.GetInstance().PlayerTeamID);
        var actorCache = DynamicCharactorMgr.GetInstance().FindCharactor(nActorID);

		if(actorCache!=null && actorCache.Alive.Value == true)
		{
            // Sends the index of the last matching slot, so the use always targets that slot even
            // if others hold the same kind.
            TSingleton<CombatStrategy>.GetInstance().EventProcesser.RequestUseItem(actorCache, 2, lastIndex, 0, 0);
		}
	}
    void Awake()
    {
        var _DataObj = this.GetComponent<XDataBattleItemPro>();
        if (_DataObj != null)
        {
            // Copies the data component's enabled state, so a disabled data component also
            // disables this script.
            this.enabled = _DataObj.enabled;

            this.itemIcon = _DataObj.itemIcon;
            this.frameIcon = _DataObj.frameIcon;
            this.classType = _DataObj.classType;
            this.subClassType = _DataObj.subClassType;
            this.numLabel = _DataObj.num;
        }
    }
}
