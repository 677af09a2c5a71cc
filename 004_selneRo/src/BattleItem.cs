/*
 * Drives a single item button for the main hero's first item-bag slot. Update keeps retrying until
 * that hero's item bag exists, then binds once to the slot's count changes and the hero's
 * current-HP changes. Each item change shows or hides the icon and description, plays the matching
 * clip, and sets the sprite animation's frame prefix. The sprite animation restarts to draw
 * attention when the main hero is hit, or when HP falls below ShakeRate of its total, no more than
 * once per ShakeTime. A click asks the combat strategy to use the item for the team's active hero.
 */
using UnityEngine;
using System.Collections;
using System;
using selneRo.Project.UIScript;
using evvaRa;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

public class BattleItem : MonoBehaviour
{

    public UISprite itemIcon;
	public UILabel lbItemDescrip;

    /// <summary>
    /// Set by _ItemChange, and OnClick checks it, so clicks do nothing while the slot is empty.
    /// </summary>
    private bool					haveItem		= false;
	private PlayerBagSlot			mBagSlot		= null;
    private DynamicCharactor		mActor			= null;
    private Animation               _anim = null;
    public string ShowAnimationStr;
    public string HideAnimationStr;

    public UISpriteAnimation spriteAnimaion;
    public float ShakeRate = 0.15f;
    public float ShakeTime = 5f; //抖动时间
    /// <summary>
    /// Cooldown for the low-HP cue. Update lowers it every frame, and updateBlood only fires while
    /// it is below zero.
    /// </summary>
    private float _shakeTime = 0f;

    // Use this for initialization
    void Start ()
    {
	    _anim = animation ;

		UIHelper.CheckComponent(itemIcon);
		UIHelper.CheckComponent(lbItemDescrip);
		UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
		UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);
	    TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CHARACTER_ATTACT_HIT, _OnShakeCamera);
	}
    void OnDestroy()
    {
		UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
		UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CHARACTER_ATTACT_HIT, _OnShakeCamera);
		
		// The HP listener is added only together with the slot listener, so it is only removed
		// when a slot was bound.
		if(mBagSlot != null)
		{
			mBagSlot.RevemoItemCountChangeListener(_ItemChange);
			
			if(mActor != null && mActor.DynamicData != null)
			{
				mActor.DynamicData.RemoveDataChangeListener((int)(HeroAttribute.CUR_HP),updateBlood);
			}
		}
    }

    void Update()
    {
        // mBagSlot stays null until the bag exists, so binding is retried each frame and happens
        // once.
        if (mBagSlot == null)
        {
			int nMainHeroInstanceID = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().GetMainHeroMasterID();
	        mActor = DynamicCharactorMgr.GetInstance().FindCharactor( nMainHeroInstanceID );
			var playerBag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(nMainHeroInstanceID , BattleBagType.ITEM_BAG );

            if (playerBag != null)
	        {
	            mBagSlot = playerBag.getSlot((int)BattlePlayerBag.ItemIndex.Item1);
		        mBagSlot.AddItemCountChangeListener(_ItemChange);  
				
				mActor.DynamicData.AddDataChangeListener((int)(HeroAttribute.CUR_HP),updateBlood);
	        }
        }
        // Runs every frame whether or not a slot is bound, so the cooldown keeps counting down.
        _shakeTime -= Time.deltaTime;
    }

    private void updateBlood(int cur , int last)
    {
        int cur_val, t_val;
        if (!mActor.DynamicData.GetValue((int)(HeroAttribute.CUR_HP), out cur_val))
            return;
        if (!mActor.DynamicData.GetValue((int)(HeroAttribute.TotalHP), out  t_val))
            return;
        // Stops a division by zero when total HP is unset or zero.
        if (t_val <= 0)
            t_val = 1;
        var val = 1.0f * cur_val / t_val;
        // For example, 100 of 1000 HP gives 0.1, below the default 0.15. The cue fires only when
        // HP just dropped, an item is held and the cooldown is over. It then blocks repeats for
        // ShakeTime seconds, 5 by default.
        if (cur < last && val < ShakeRate && mBagSlot.PropItem != null && mBagSlot.ItemCount > 0 && _shakeTime < 0f)
        {
            _shakeTime = ShakeTime;
            spriteAnimaion.ResetToBeginning();
        }
    }

    void _OnShakeCamera(object sender, EventArgs e)
    {
        var pActor = sender as DynamicCharactor;
        if (pActor == null)
            return;
        // Restarts on any hit event from the main hero, with no cooldown, as long as the slot
        // holds an item.
        if (pActor.InstanceID == LevelInfoManager.GetInstance().GetMainHeroID() && mBagSlot != null && mBagSlot.PropItem != null && mBagSlot.ItemCount > 0)
        {
            spriteAnimaion.ResetToBeginning();
        }
    }

	void _ItemChange(int SlotIndex , int cur , int last)
	{
        if (mBagSlot.PropItem != null && mBagSlot.ItemCount > 0)
		{
			itemIcon.enabled = true;
            // Shows the icon's "_1" sprite as the still frame, while the animation below cycles
            // every sprite named with the icon plus "_".
            itemIcon.spriteName = mBagSlot.PropItem.Icon + "_1";
			if(lbItemDescrip) lbItemDescrip.text = mBagSlot.PropItem.Description;
            spriteAnimaion.namePrefix = mBagSlot.PropItem.Icon+ "_";
			haveItem = true;
            if (_anim != null)
            {
                _anim.Play(ShowAnimationStr);
                // Waits for the show clip to finish before starting the sprite animation, so the
                // two don't overlap.
                StartCoroutine(PlaySpriteAnim(_anim.animation[ShowAnimationStr].length));

            }
		}
		else
		{
			itemIcon.enabled = false;
			haveItem = false;
            if (_anim != null)
            {
                _anim.Play(HideAnimationStr);
            }
		}
	}

    IEnumerator PlaySpriteAnim(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        spriteAnimaion.ResetToBeginning();
    }

    void OnAddItem(System.Object raiser , EventArgs e)
	{}
	
	
	void OnUpdateItem(System.Object sender , EventArgs param)
	{}
    //========================================================================================================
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
		
		// Works from the team's active hero, not the main hero the slot was bound to.
		int nActorID = LevelInfoManager.GetInstance().GetTeamActiveHeroID(LevelInfoManager.GetInstance().PlayerTeamID);
		var actorCache		= DynamicCharactorMgr.GetInstance().FindCharactor(nActorID);
		var playerBag		= TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(nActorID , BattleBagType.ITEM_BAG);

		if(playerBag == null)
			return;

		// A use is only requested for a live hero. Dead or missing heroes make the click do
		// nothing.
		if(actorCache!=null && actorCache.Alive.Value == true)
		{
            TSingleton<CombatStrategy>.GetInstance().EventProcesser.RequestUseItem(actorCache, 1, 0, 0, 0);
		}
	}
    void Awake()
    {
        // Awake runs before Start, so values from the data component replace the inspector fields
        // before any listener is added.
        var _DataObj = this.GetComponent<XDataBattleItem>();
        if (_DataObj != null)
        {
            this.enabled = _DataObj.enabled;

            this.itemIcon = _DataObj.itemIcon;
            this.lbItemDescrip = _DataObj.lbItemDescrip;
            this.ShowAnimationStr = _DataObj.ShowAnimationStr;
            this.HideAnimationStr = _DataObj.HideAnimationStr;
            this.spriteAnimaion = _DataObj.spriteAnimaion;
            this.ShakeRate = _DataObj.ShakeRate;
            this.ShakeTime = _DataObj.ShakeTime;
        }
    }
}
