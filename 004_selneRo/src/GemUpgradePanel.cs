/*
 * Drives the gem upgrade panel: a single slot holding one gem instance, with its current and
 * next-level attribute, the gem-stone cost and an upgrade button. A gem enters the slot through
 * Show or through GemListPanel selection events of the Upgrade list type, and it leaves through
 * the unpack click or Hide. Clicking upgrade runs GemUpgradeMoneyCheck, which may ask the player
 * to cover missing stones with crystals, and then sends RequestUpgrade. The upgrade manager's
 * onCreate event plays an animation, opens GemCreatePanel and refills the slot.
 * mCanClickUpgradeBtn blocks repeat requests until that event, a game-server reconnect or Hide
 * turns it back on.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project;
using selneRo.DataManager.Gem;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.DataManager;

public class GemUpgradePanel : NGUIBasePanel
{
	private UITexture		mIconTex;
	private UITexture		mFrameTex;
	private UILabel			mAttrValueLb;
	private UILabel			mAttrDescLb;
	private UILabel			mCostLb;

	private GemListPanel	mListPanel;
	private GameObject		mAttrObj;
	private GameObject		mEmptyObj;
	private UILabel			mGemStoneCountLb;
	private Animation		mAnimation;
	private GameObject 		mUpgradeBtn;
	private GameObject		mFullObj;
	private GemMainPanel	mMainPanel;

	/// <summary>
	/// Instance id of the slotted gem; 0 means empty, and every slot check tests for a value above
	/// 0.
	/// </summary>
	private int				mSlotInsId		= 0;
	/// <summary>
	/// Stone cost of the slotted gem's next upgrade, set by ShowCost and passed to
	/// GemUpgradeMoneyCheck on click.
	/// </summary>
	private int				mCostGemStoneCount;
	private bool			mCanClickUpgradeBtn = true;
	private string			mUpgradeAnimStr = "UpgradCreatAnimation";

	protected override void Initialize()
	{
		base.Initialize();

		InitXData();
		InitComponent();
		// The subscriptions last until OnDestroy rather than only while the panel is shown, which
		// is why the handlers test activeInHierarchy themselves.
		AddListener();
	}

	protected override void OnDestroy()
	{
		RemoveListener();

		base.OnDestroy();
	}
	
	private void InitXData()
	{
		XDataGemUpgradePanel xPanel = base.GetComponent<XDataGemUpgradePanel>();
		if (xPanel != null)
		{
			base.enabled =  xPanel.enabled;
		}
	}

	private void InitComponent()
	{
		Transform panelTransform = this.transform;
		this.mAnimation = panelTransform.animation;
		this.mIconTex = UITools.GetUIComponent<UITexture>(panelTransform, "Anchor_Center/Center/Content/Upgrade/Gem/Icon");	
		this.mFrameTex = UITools.GetUIComponent<UITexture>(panelTransform, "Anchor_Center/Center/Content/Upgrade/Gem/Frame");	

		this.mAttrObj = UITools.GetUIGameObject(panelTransform, "Anchor_Center/Center/AttackValue");
		this.mAttrValueLb = UITools.GetUIComponent<UILabel>(panelTransform, "Anchor_Center/Center/AttackValue/UpgradeNum");
		this.mAttrDescLb = UITools.GetUIComponent<UILabel>(panelTransform, "Anchor_Center/Center/AttackValue/Attack_Label");
		this.mCostLb = UITools.GetUIComponent<UILabel>(panelTransform, "Anchor_Center/Center/Button_Upgrade/Upgrad");
		this.mEmptyObj = UITools.GetUIGameObject(panelTransform, "Anchor_Center/Center/Content/Upgrade/Empty");
		this.mGemStoneCountLb = UITools.GetUIComponent<UILabel>(panelTransform, "Anchor_Center/Center/Icon/Label");
		this.mFullObj = UITools.GetUIGameObject(panelTransform, "Anchor_Center/Center/Full");

		GameObject obj = UITools.GetUIGameObject(panelTransform, "Anchor_Center/Center/Content/Upgrade/Gem");
		if(obj)
		{
			UIEventListener.Get(obj).onClick =  this.OnClickUnpack;
		}
		
		this.mUpgradeBtn = UITools.GetUIGameObject(panelTransform, "Anchor_Center/Center/Button_Upgrade");
		if(mUpgradeBtn)
		{
			UIEventListener.Get(this.mUpgradeBtn).onClick = this.OnClickUpgrade;
		}
	}
	
	public  void Show(int insId)
	{
		base.Show();

		// The list panel is looked up once, and the handler is attached only when the lookup
		// succeeds; a failed lookup is retried on the next Show.
		if(mListPanel == null)
		{
			this.mListPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemListPanel>();
			if(mListPanel != null)
			{
				this.mListPanel.onSelectGemItem += OnSelectedGemItem;
			}
		}

		if(mMainPanel == null)
		{
			this.mMainPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemMainPanel>();
		}
		
		// Refreshes the gem-stone count label; the handler ignores its arguments, so nulls are
		// passed.
		this.OnUpdateCharInfo(null,null);


		if(insId > 0)
		{
			this.UpdateSlotInfo(insId);
		}
		else
		{
			this.EmptySlot();
		}
	}
	
	public override bool Hide()
	{
		this.mCanClickUpgradeBtn = true;
		this.ClearSlot();
		return base.Hide();
	}

	private void UpdateSlotInfo(int insId)
	{
		// Does nothing when the same instance is already slotted. mSlotInsId is set and the
		// attribute area shown even when the instance or item lookup returns null.
		if(mSlotInsId != insId)
		{
			GemInstanceItemInfo insItem =  GemSystem.GetInstance().itemMgr.GetInstanceItemInfo(insId);
			if(insItem != null)
			{
				GemItemInfo item = GemSystem.GetInstance().itemMgr.GetItemInfo(insItem.itemID);
				if(item != null)
				{
					BaseAward.SetGemIcon(mIconTex,item.icon);
					BaseAward.SetGemFrame(mFrameTex,item.icon,item.level);
					this.ShowAttrInfo(item);
					this.ShowCost(item);
				}
			}
			
			this.mSlotInsId = insId;
			
			UITools.SetActive(mAttrObj,true);
			UITools.SetActive(mEmptyObj,false);
		}
	}

	private void ShowAttrInfo(GemItemInfo item)
	{
		if(item != null)
		{
			float curValue = item.attributeInfo.value;
			int nextItemId = item.nextLevelItemID;
			// With a next level, the label shows the current value plus the gain in an NGUI colour
			// tag, e.g. current 5 and next 7.5 of percent type give "5.00%[7bff8b]+2.50%[-]"; the
			// percent sign and the description come from the next item. At the last level only the
			// current value and its own description are shown.
			if(nextItemId > 0)
			{
				GemItemInfo nextItem = GemSystem.GetInstance().itemMgr.GetItemInfo(nextItemId);
				if(nextItem != null)
				{
					if(mAttrValueLb)
					{
						if(nextItem.attributeInfo.addType == GemAttributeInfo.AddType.Percent)
						{
							mAttrValueLb.text = string.Format("{0}%[7bff8b]+{1}%[-]",curValue.ToString("0.00"),(nextItem.attributeInfo.value - curValue).ToString("0.00"));
						}
						else
						{
							mAttrValueLb.text = string.Format("{0}[7bff8b]+{1}[-]",curValue.ToString("0.00"),(nextItem.attributeInfo.value - curValue).ToString("0.00"));
						}
					}

					if(mAttrDescLb)
					{
						mAttrDescLb.text = nextItem.attributeInfo.attributeName;
					}
				}
			}
			else
			{
				if(mAttrValueLb)
				{
					if(item.attributeInfo.addType == GemAttributeInfo.AddType.Percent)
					{
						mAttrValueLb.text = string.Format("{0}%",curValue.ToString("0.00"));
					}
					else
					{
						mAttrValueLb.text = string.Format("{0}",curValue.ToString("0.00"));
					}
				}
				
				if(mAttrDescLb)
				{
					mAttrDescLb.text = item.attributeInfo.attributeName;
				}
			}
		}
	}

	private void ShowCost(GemItemInfo item)
	{
		if(item != null)
		{
			// At max level the Full marker replaces the upgrade button, and the cost label is left
			// as it was.
			if(item.isMaxLevel)
			{
				UITools.SetActive(mFullObj,true);
				UITools.SetActive(mUpgradeBtn,false);
			}
			else
			{
				GemData data = GemSystem.GetInstance().dataMgr.GetGemData(item.itemID);
				if(data != null)
				{
					this.mCostGemStoneCount = data.stoneCountOfUpgrade;

					if(mCostLb)
					{
						this.mCostLb.text = this.mCostGemStoneCount.ToString();
					}
				}

				UITools.SetActive(mFullObj,false);
				UITools.SetActive(mUpgradeBtn,true);
			}
		}
		else
		{
			if(this.mCostLb)
			{
				this.mCostLb.text = string.Empty;
			}
		}

	}

	private void ClearSlot()
	{
		// Only acts when a gem is slotted, and also resets the main panel's upgradeGemInstanceID
		// to 0.
		if(mSlotInsId > 0)
		{
			this.mSlotInsId = 0;
			this.EmptySlot();
			if(mMainPanel != null)
			{
				this.mMainPanel.upgradeGemInstanceID = 0;
			}
		}
	}

	private void EmptySlot()
	{
		if(mIconTex)
		{
			this.mIconTex.mainTexture = null;
		}
		
		if(mFrameTex)
		{
			this.mFrameTex.mainTexture = null;
		}

		UITools.SetActive(this.mAttrObj,false);
		UITools.SetActive(this.mEmptyObj,true);

		if(mCostLb)
		{
			this.mCostLb.text = string.Empty;
		}

		UITools.SetActive(mFullObj,false);
		UITools.SetActive(mUpgradeBtn,false);
	}

	private void AddListener()
	{	
		GemUpgradeMgr upgradeMgr = GemSystem.GetInstance().upgradeMgr;
		upgradeMgr.onCreate += this.OnCreateNewGem;

		UserData.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", OnUpdateCharInfo);
		UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.E_GS_CONNECT_SUCCESS,this.OnConnectGSSuccess);
	}
	
	private void RemoveListener()
	{
		GemUpgradeMgr upgradeMgr = GemSystem.GetInstance().upgradeMgr;
		upgradeMgr.onCreate -= this.OnCreateNewGem;

		UserData.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", OnUpdateCharInfo);
		UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.E_GS_CONNECT_SUCCESS,this.OnConnectGSSuccess);

		if(this.mListPanel != null)
		{
			this.mListPanel.onSelectGemItem -= this.OnSelectedGemItem;
		}
	}
	
	private void OnCreateNewGem(int insId)
	{
		// Unity only runs coroutines on an active object, so the event is dropped when the panel
		// is inactive and mCanClickUpgradeBtn keeps its current value.
		if (this.gameObject.activeInHierarchy)
		{
			StartCoroutine("PlayUpgradeAnim", insId);
		}
	}

	private IEnumerator PlayUpgradeAnim(int insId)
	{
		UIAnimationHelper.Instance.PlayAnimation(this.mAnimation, this.mUpgradeAnimStr, true);
		if (this.mAnimation != null)
		{
			// Waits the full clip length before the result panel opens; without an Animation
			// component the coroutine continues at once.
			yield return new WaitForSeconds(this.mAnimation[this.mUpgradeAnimStr].length);
		}
		
		GemInstanceItemInfo insItem = GemSystem.GetInstance().itemMgr.GetInstanceItemInfo(insId);
		if(insItem != null)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<GemCreatePanel>(UIPrefabManager.UIDefine["GemCreatePanel"], true).Show(insItem.itemID);
			this.UpdateSlotInfo(insId);
		}

		// Upgrading is re-enabled even when the new instance is not found.
		this.mCanClickUpgradeBtn = true;
	}

	private void OnUpdateCharInfo(object sender, System.EventArgs param)
	{
		if(!this.gameObject.activeInHierarchy)
		{
			return ;
		}

		if(mGemStoneCountLb)
		{
			this.mGemStoneCountLb.text = UserData.GetInstance().charGemStoneCount.ToString();
		}
	}

	private void OnConnectGSSuccess(object param)
	{
		this.mCanClickUpgradeBtn = true; 
	}

	private void OnSelectedGemItem(GemListPanel.ListType listType, int insId)
	{
		if(!this.gameObject.activeInHierarchy)
		{
			return ;
		}

		if(listType == GemListPanel.ListType.Upgrade)
		{
			this.UpdateSlotInfo(insId);
		}
	}

	private void OnClickUnpack(GameObject go)
	{
		this.ClearSlot();
	}

	private void OnClickUpgrade(GameObject go)
	{
		if(!this.mCanClickUpgradeBtn)
			return ;
		if(this.mSlotInsId > 0)
		{
			 // The delegate reads mSlotInsId when it runs, which on the crystal path is only after
			 // the player confirms the message.
			 GemUpgradeMoneyCheck(this.mCostGemStoneCount,delegate(){
				GemSystem.GetInstance().upgradeMgr.RequestUpgrade(this.mSlotInsId);
				this.mCanClickUpgradeBtn = false;
			});
		}
	}

	public static void GemUpgradeMoneyCheck(int needGemStone,UnityEngine.Events.UnityAction callback)
	{
		int lackGemStone = needGemStone - UserData.GetInstance().charGemStoneCount;
		// A shortfall of zero or less means the player has enough stones, so the callback runs at
		// once.
		if(lackGemStone <= 0)
		{
			if(callback != null)
			{
				callback();
			}
		}
		else
		{
			int crystalToStoneRatio = GemSystem.GetInstance().luaMgr.GetParam(GemLuaMgr.CrystalToGemStone);
			// Missing stones are priced at a configured ratio, e.g. needing 10 stones with 7 owned
			// and a ratio of 20 gives lackGemStone 3 and needCrystal 60; the tip is formatted with
			// these two values.
			int needCrystal = lackGemStone * crystalToStoneRatio;
			string tipFormat = UIStringHelper.GetUIStringInfo(3457);
		    string tip = string.Format(tipFormat,lackGemStone,needCrystal);
		    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).
				ShowMessage(tip,delegate(){
					// On confirm, crystals are checked against charMoneyAS: when they cover
					// needCrystal the callback runs directly, otherwise UITools.CheckCrystal
					// receives the amount and the callback.
					int num = needCrystal - UserData.GetInstance().charMoneyAS;
					if (num <= 0)
					{
						if(callback != null)
						{
							callback();
						}
					}
					else
					{
						UITools.CheckCrystal(needCrystal, 
						callback);
					}
				});
		}
	}
}
