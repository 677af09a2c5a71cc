/*
 * Shows queued battle notices one at a time on a UI root, and gives subclasses shared helpers to
 * fill icons, frames, flags and text. Awake reads references from a sibling XDataBaseBattleNotice
 * and subscribes to the NOFITY_BATTLENOTICE event. The event only raises mHasNotice and activates
 * the object; Update then pulls notices from BattleNoticeMgr each time the notice animation has
 * stopped. ShowNotice shows the root and passes the content to SetNoticeInfo, which subclasses
 * override to lay it out and animate it. OnDestroy removes the listener.
 */
using System;
using UnityEngine;

using galvaTra.Audio;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using cybeZo;

/// <summary>
/// BattleNotice building.
/// </summary>
public class BaseBattleNotice : MonoBehaviour
{	
	/// <summary>
	/// Root that Show and Hide toggle; when it is null, both do nothing.
	/// </summary>
	private GameObject mRoot;
	private Animation mNoticeAnimation;
	
	/// <summary>
	/// Mirrors whether Show has activated mRoot; ShowNotice calls Show only while this is false.
	/// </summary>
	private bool mShow;
	
	/// <summary>
	/// Set by the notify event and cleared by Update once BattleNoticeMgr has no more notices;
	/// while it is true, Update keeps draining the queue.
	/// </summary>
	private bool mHasNotice;

	// from dynamic atlas
	private UIAtlas mDynamicAtlas;
	
	private BattleNoticeContent mNotice;
	
	/// <summary>
	/// Start positions of the attacker and defender objects, captured on the first SetIconPosition
	/// call; Vector3.zero means not yet captured.
	/// </summary>
	private Vector3 mAttackInitPos;
	private Vector3 mDefendInitPos;
	
	public Animation noticeAnimation
	{
		get
		{
			return mNoticeAnimation;
		}
	}
	
	protected virtual void Awake()
	{
		// Values from the data component override the inspector state, including whether this
		// behaviour is enabled.
		XDataBaseBattleNotice xdata = gameObject.GetComponent <XDataBaseBattleNotice>();
		if(xdata != null)
		{
			enabled = xdata.enabled;
			
			mRoot = xdata.root;
			
			mNoticeAnimation = xdata.noticeAnimation;
		}
		
		
		this.Init();
	}
	
	 private void Init()   
	 {		
		this.InitListener ();	
	}
	
	private void InitListener()
	{
		TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NOFITY_BATTLENOTICE, new Action<object>(OnNotifyBattleNotice));
	}
	
	private void RemoveListener()
	{
		TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NOFITY_BATTLENOTICE, new Action<object>(OnNotifyBattleNotice));
		// should not destroy the instance ref, I want to reuse it continuously in the same match play until the match play over
		if(TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.COMBAT_GRASPWAR)		
			return;
		TSingleton<BattleNoticePVP>.GetInstance().Dispose();
		
	}
	
	private void Update()
	{
		// Waits for the current notice animation to finish before replacing it; with no Animation
		// assigned, no queued notice is shown from here.
		if(mHasNotice && noticeAnimation != null && noticeAnimation.isPlaying == false)
		{
			// Hiding before fetching the next notice lets ShowNotice find mShow false and
			// reactivate the root, so each notice opens it again.
			this.Hide();
			
			mNotice = TSingleton<BattleNoticeMgr>.GetInstance().GetNotice();
			
			if(mNotice != null)
			{
				this.ShowNotice(mNotice);
			}
			else
			{
				mHasNotice = false;
			}
		}
	}

	public virtual void Show()
	{
		if(mRoot != null)
		{
			if(mRoot.activeSelf == false)
			{
				// In observer mode the root is moved to y = -230 each time it is activated,
				// keeping its x and z.
				if(TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
				{
					mRoot.transform.localPosition = new Vector3(mRoot.transform.localPosition.x, -230, mRoot.transform.localPosition.z);
				}
				
				mRoot.SetActive(true);
				
				this.mShow = true;
			}
		}
	}
	
	public virtual void Hide()
	{
		if(mRoot != null)
		{
			if(mRoot.activeSelf == true)
			{
				mRoot.SetActive(false);
				
				this.mShow = false;
			}
		}
	}
	
	protected virtual void OnDestroy()
	{
		this.RemoveListener ();
			
		mDynamicAtlas = null;
	}
	
	public void ShowNotice(BattleNoticeContent notice)
	{
		if(notice == null)
		{
			Debug.LogError("The notice is null!");
			return;
		}
		
		if(this.mShow == false)
			this.Show();
		
		this.SetNoticeInfo(notice);
	}
	
	protected virtual void SetNoticeInfo(BattleNoticeContent notice)
	{
	}
	
	// event functions
	protected virtual void OnNotifyBattleNotice(object param)
	{
		// Repeated events while a notice is pending only set the flag; the notices themselves come
		// from BattleNoticeMgr in Update, not from the event parameter.
		if(mHasNotice == false)
		{
			mHasNotice = true;
			
			if(this.gameObject.activeInHierarchy == false)
			{
				// Reactivating the object lets Update run again, so the queue gets drained.
				this.gameObject.SetActive(true);
			}
		}
	}
	
	// common functions
	public void SetIconPosition(UILabel lb, GameObject attackObj, GameObject defendObj)
	{
		// Moves the attacker left and the defender right of their start positions by half the
		// label width minus one font size, so both sit beside the text. For example, width 200 and
		// font size 20 give an offset of 100 - 20 = 80. MakePixelPerfect runs first so the width
		// matches the current text.
		if(lb)
		{
			lb.MakePixelPerfect();
			
			if(attackObj)
			{
				// A start position of exactly zero counts as not cached, so it is read from the
				// object again on each call.
				if(mAttackInitPos == Vector3.zero)
				{
					mAttackInitPos = attackObj.transform.localPosition;
				}
				
				Vector3 pos = mAttackInitPos;
				pos.x -= (lb.width * 0.5f - lb.fontSize);
				
				attackObj.transform.localPosition = pos;
			}
			
			if(defendObj)
			{
				if(mDefendInitPos == Vector3.zero)
				{
					mDefendInitPos = defendObj.transform.localPosition;
				}
				
				Vector3 pos = mDefendInitPos;
				pos.x += (lb.width * 0.5f - lb.fontSize);
				
				defendObj.transform.localPosition = pos;
			}
		}
	}
		
	public void SetIcon(UISprite sp, string icon, bool bDynamicAtlas)
	{
		// the dynamic atlas
		if(bDynamicAtlas)
		{
			// The battle atlas is looked up once and then cached; if the lookup returns null, the
			// sprite is left unchanged.
			if(mDynamicAtlas == null)
			{
				mDynamicAtlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
			}
			
			if(sp != null && mDynamicAtlas != null)
			{
				sp.atlas = mDynamicAtlas;
					
				sp.spriteName = icon;
			}
		}
		else
		{
			// Without the dynamic atlas the sprite keeps its current atlas, and only the sprite
			// name changes.
			if(sp)
				sp.spriteName = icon;
		}
	}
	
	public void SetIconFrame(UISprite sp, Color clr)
	{
		if(sp)
		{
			sp.color = clr;
		}
	}
	
	public void SetCharCountryFlag(UISprite countryIcon, int instanceId)
	{
		if (null == countryIcon) return;
		
		// Country 0 is passed on when the hero is not the main hero and is not found in combat
		// data.
		int nCountryId = 0;
		countryIcon.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas("CountryDynamicAtlas");
		// 主角
		if(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() == instanceId)
		{
			nCountryId = TSingleton<UserData>.GetInstance().charCountry;
		}
		else
		{
			CombatCharInfo cci = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatCharByHeroInstanceID(instanceId);
			
			if(null != cci)
			{
				nCountryId = cci.CountryID;
			}
		}
		
		CountryFlag.SetCountryFlag(countryIcon, nCountryId);
	}
	
	public void SetCharHeadFrame(UITexture tex, int instanceId)
	{
		if (null == tex) return;
		
		// Frame 0 is used when no combat record matches the instance id.
		int nFrameId = 0;
		// 主角
		if(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() == instanceId)
		{
			nFrameId = TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value;
		}
		else
		{
			CombatCharInfo cci = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatCharByHeroInstanceID(instanceId);
			
			if(null != cci)
			{
				nFrameId = cci.HeadFrame;
			}
		}
		
		tex.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(nFrameId);
	}
	
	public void SetContent(UILabel lb, string content)
	{
		if(lb)
		{
			lb.text = content;
		}
	}
}
