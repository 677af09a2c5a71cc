/*
 * Shows the active hero's battle items (equipment, plus skill props of one subclass) from the PvP
 * battle bag in a fixed row of slots, with cooldown sliders, grey icons and show, cooldown and
 * hide animations. Awake takes the slot objects from XDataBattleEquipPanel. Start hides every slot
 * and waits for the battle-start event. That handler binds clicks, sliders, bag-slot listeners and
 * hero-state listeners, then builds the item list through _ItemChange. After that, bag changes
 * rebuild the list, Update polls each item's cooldown every frame, clicks go through
 * CombatStrategy checks, and OnDestroy removes the listeners.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using cybeZo;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
/// <summary>
/// One entry per distinct prop ID. num is the total count across bag slots, and slotIndex is a bag
/// slot holding the prop; it indexes both the bag and the hero's effect data.
/// </summary>
public class BattleItemInfo
{
	public int id;
	public int num;
	public int classType;
	public int subClassType;
	public int slotIndex;
}

public class BattleEquipPanel : MonoBehaviour {
	/// <summary>
	/// Entry i drives slot mEquipArray[i]; _ItemChange keeps this list in step with the bag.
	/// </summary>
	private List<BattleItemInfo> mBattleList = new List<BattleItemInfo>();
	private PlayerBag mPack;
	GameObject[] mEquipArray;

	SliderControl[] m_SliderArray;
	Transform[] m_SliderTran;
	Animation[] m_Anim;
	DynamicCharactorEffectData m_EffectData;
	DynamicCharactor m_actor;
	/// <summary>
	/// Last silence state applied to the overlays (true means not silenced); written by both the
	/// alive and skill-can-use handlers.
	/// </summary>
	private bool lastState = true;

	/// <summary>
	/// Per-slot Hide, Normal or CD state that mirrors the animation last played, so each transition
	/// plays only once.
	/// </summary>
	AnimState[] m_AnimState;
	/// <summary>
	/// Needs mEquipArray, which Awake fills, so Awake must run first; the sizes of all per-slot
	/// arrays follow mEquipArray.Length.
	/// </summary>
	void Start()
	{
		m_Anim = new Animation[mEquipArray.Length];
		m_AnimState = new AnimState[ mEquipArray.Length];
		for(int i = 0; i < mEquipArray.Length; ++i)
		{
			m_Anim[i] = mEquipArray[i].GetComponentInChildren<Animation>();
			mEquipArray[i].SetActive(false);
			m_AnimState[i] = AnimState.Hide;
		}
		TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
	}

	/// <summary>
	/// go is the clicked child of a slot, so its parent identifies the slot index i. The item in
	/// mBattleList[i] is used only if the team's active hero exists and is alive.
	/// </summary>
	void OnClickUse(GameObject go)
	{
		for(int i = 0; i < mEquipArray.Length; ++i)
		{
			if(go.transform.parent.gameObject == mEquipArray[i])
			{
				int curHeroID = TSingleton<LevelInfoManager>.GetInstance().GetTeamActiveHeroID(TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID);
				DynamicCharactor curPlayer = DynamicCharactorMgr.GetInstance().FindCharactor(curHeroID);
				// If the hero is missing or dead, the state stays SkillIllegal, and no request or
				// tip follows.
				PropUseSkillHelper.UseSkillCheck state = PropUseSkillHelper.UseSkillCheck.SkillIllegal;
				if(curPlayer != null && curPlayer.Alive.Value)
				{
					state = TSingleton<CombatStrategy>.GetInstance().EventProcesser.CanUseItemSkill(curPlayer, 2,mBattleList[i].slotIndex);
					if( state == PropUseSkillHelper.UseSkillCheck.Succ)
					{
						// Greys the icon and sets state CD at once, so Update does not replay the
						// cooldown animation when the CD value appears.
						go.transform.FindChild("Equip_Icon").GetComponent<UISprite>().mGray = true;
						go.transform.FindChild("Equip_Icon").GetComponent<UISprite>().MarkAsChanged();
		     	   	   TSingleton<CombatStrategy>.GetInstance().EventProcesser.RequestUseItem(curPlayer,2, mBattleList[i].slotIndex);
						m_Anim[i].Play("BattleEquipCDAnimation");
						m_AnimState[i] = AnimState.CD;
					}
					else 
					{
						OutputTips(state);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Shows the Silence overlay on every slot while the hero is dead and hides it when the hero is
	/// alive. lastState is updated to match so the skill-can-use handler does not repeat the
	/// change.
	/// </summary>
	void _OnMyHeroAliveState(bool cur,bool last)
	{
		if(cur == true)
		{
			for(int i = 0; i < mEquipArray.Length; ++i)
			{
				Transform silenceTran = mEquipArray[i].transform.FindChild("Animation/Silence");
				if(silenceTran != null)
				{
					GameObject silenceOb = silenceTran.gameObject;
					silenceOb.SetActive(false);
				}
			}
			lastState = true;
		}
		else
		{
			for(int i = 0; i < mEquipArray.Length; ++i)
			{
				Transform silenceTran = mEquipArray[i].transform.FindChild("Animation/Silence");
				if(silenceTran != null)
				{
					GameObject silenceOb = silenceTran.gameObject;
					silenceOb.SetActive(true);
				}
			}
			lastState = false;
		}
	}

	/// <summary>
	/// Acts only when the hero is alive and cur differs from lastState. When skills become usable
	/// (cur true), every listed item's overlay is hidden. When they become unusable, overlays
	/// appear only on props that CanUseEquipSKill rejects, so the other props stay as they were.
	/// </summary>
	void OnSkillCanUseStateChange(bool cur ,bool last)
	{
		if (m_actor==null){
			return;
		}
		if (m_actor.Alive.Value && lastState != cur)
		{
			for(int i = 0; i < mEquipArray.Length; ++i)
			{ 
				// Slots beyond the listed items are left alone.
				if( mBattleList.Count<(i+1))
				{
					break;
				}
				var prop = mPack.getSlot(mBattleList[i].slotIndex).PropItem;

				if(PropUseSkillHelper.CanUseEquipSKill(prop)==false || cur)
				{
					Transform silenceTran = mEquipArray[i].transform.FindChild("Animation/Silence");
					if(silenceTran != null)
					{
						GameObject silenceOb = silenceTran.gameObject;
						silenceOb.SetActive(!cur);
					}
				}
			}
			lastState = cur;
		}
	}

	/// <summary>
	/// InPlusState shows nothing. Three other states map to string-table tips shown in red, and any
	/// remaining state produces no tip.
	/// </summary>
	void OutputTips(PropUseSkillHelper.UseSkillCheck state)
	{
		if(state==PropUseSkillHelper.UseSkillCheck.InPlusState)
		{
			return;
		}
		
		else if (state == PropUseSkillHelper.UseSkillCheck.CriActionLower)
		{
			BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(258), Color.red);
		}
		else if (state == PropUseSkillHelper.UseSkillCheck.InCd)
		{
			BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(260), Color.red);
		}
		else if (state == PropUseSkillHelper.UseSkillCheck.UseCountOut)
		{
			BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(259), Color.red);
		}
	}
	/// <summary>
	/// Does nothing until the battle-start handler has set m_EffectData; the slider arrays are
	/// built in that same step. For example, CD 3 with MaxCD 10 shows the slider at 3 of 10 and
	/// moves a Normal slot to CD once. When CD drops to 0 or below, the slider is hidden and a CD
	/// slot plays the return animation. Hide slots never change here.
	/// </summary>
	void Update()
	{
		if ( m_EffectData == null)
		{
			return;
		}
		for(int i = 0; i < mBattleList.Count; ++i)
		{
			if ( m_EffectData[mBattleList[i].slotIndex].CD > 0) {
				if(m_SliderTran[i].gameObject.activeSelf == false)
				{
					m_SliderTran[i].gameObject.SetActive(true);
				}
				m_SliderArray[i].DisplayText = true;

				m_SliderArray[i].SetMaxPower(m_EffectData[mBattleList[i].slotIndex].MaxCD);
				m_SliderArray[i].Power = m_EffectData[mBattleList[i].slotIndex].CD;
				if(m_AnimState[i] == AnimState.Normal)
				{
					m_AnimState[i] = AnimState.CD;
					m_Anim[i].Play("BattleEquipCDAnimation");
					m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().mGray = true;
					m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().MarkAsChanged();
				}
			}
			else {
				if(m_SliderTran[i].gameObject.activeSelf == true)
				{
					m_SliderTran[i].gameObject.SetActive(false);
				}
				m_SliderArray[i].DisplayText = false;
				m_SliderArray[i].Power = 0;
				if(m_AnimState[i] == AnimState.CD)
				{
					m_AnimState[i] = AnimState.Normal;
					m_Anim[i].Play("BattleEquipCDtoEquipAnimation");
					m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().mGray = false;
					m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().MarkAsChanged();
				}
			}
		}
	}
	/// <summary>
	/// Removes the listeners added at Start and at battle start. If setup never ran, m_actor and
	/// mPack are null and only the battle-start listener is removed.
	/// </summary>
	void OnDestroy()
	{
		TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
		if (m_actor!=null)
		{
            m_actor.RemoveStateChangeListener((int)CharactorStateType.SkillCanUse, OnSkillCanUseStateChange);
			m_actor.Alive.RemoveListener(_OnMyHeroAliveState);
			m_actor = null;
		}

		if (mPack != null)
		{
			for (int i = 0; i < mPack.MaxCount; i++)
			{
				if ( mPack.getSlot(i)!=null)
				{
					mPack.getSlot(i).RemoveSlotChangeListener(_ItemChange);
				}
			}
		}
	}

	/// <summary>
	/// Runs its setup once: on the first true value it unsubscribes itself. If there is no active
	/// hero at that moment, it returns, and the panel stays unbound.
	/// </summary>
	void _OnBattleStartStateChanged(bool cur , bool last)
	{
		if (cur)
		{
			TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
			if (BvEventProcess.Instance.CurActiveHero==null)
			{
				return ;
			}
			m_EffectData = BvEventProcess.Instance.CurActiveHero.BEffectData;
			for(int i = 0; i < mEquipArray.Length; ++i)
			{
				if(null != mEquipArray[i].transform
					&& mEquipArray[i].transform.childCount> 0)
				{
                    // Clicks land on child 0 of each slot, which is why OnClickUse looks at the
                    // clicked object's parent.
                    UIEventListener.Get(mEquipArray[i].transform.GetChild(0).gameObject).onClick = OnClickUse;
				}
			}
			
			m_SliderArray = new SliderControl[mEquipArray.Length];
			m_SliderTran = new Transform[mEquipArray.Length];
			for(int i = 0; i < mEquipArray.Length; ++i)
			{
				m_SliderTran[i] = mEquipArray[i].transform.GetChild(0).transform.FindChild("Cd");
				m_SliderArray[i] = m_SliderTran[i].GetComponent<SliderControl>();
				m_SliderArray[i].DisplayText = false;
				// Placeholder maximum until Update sets the real MaxCD.
				m_SliderArray[i].SetMaxPower(10);
				m_SliderArray[i].Format = "{0}";
			}
			mPack = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.OwnerID, BattleBagType.BBT_PVPGame);
			if (mPack!=null)
			{
				for (int i = 0;i<mPack.MaxCount;i++)
				{
					if ( mPack.getSlot(i)!=null)
					{
						mPack.getSlot(i).AddSlotChangeListener(_ItemChange);
					}
				}
			}
            BvEventProcess.Instance.CurActiveHero.AddStateChangeListener((int)CharactorStateType.SkillCanUse, OnSkillCanUseStateChange);
			BvEventProcess.Instance.CurActiveHero.Alive.AddListener( _OnMyHeroAliveState);
			// Stored so that OnDestroy can remove the hero listeners it just added.
			m_actor = BvEventProcess.Instance.CurActiveHero;
		}

		// Also reached when cur is false, where mPack is still null and _ItemChange returns at
		// once.
		_ItemChange(0);
	}

	/// <summary>
	/// The index argument is not read; every bag slot is rescanned. The first pass recounts the
	/// existing entries, the second adds new eligible props, and the third refreshes the visible
	/// slots and hides unused ones.
	/// </summary>
	void _ItemChange(int slotIndex)
	{
		if (mPack==null)
		{
			return ;
		}
		List<int> removeList = new List<int>();
		for(int i = 0; i < mBattleList.Count; ++i)
		{
			mBattleList[i].num = 0;
			for (int j = 0; j < mPack.MaxCount; j++)
			{                                                                                                                  
				PlayerBagSlot slot = mPack.getSlot(j);
				if ( slot ==null)
				{
					continue;
				}
                if (slot.PropItem != null && slot.PropItem.ID == mBattleList[i].id && slot.ItemCount > 0)
				{
                    mBattleList[i].num += slot.ItemCount;
					// With the same ID in several slots, the last matching slot wins.
					mBattleList[i].slotIndex = j;
				}
			}
			if(mBattleList[i].num == 0)
			{
				removeList.Add(i);
			}
		}
		
		// Removing in reverse keeps the stored indices valid; for example, with [0, 2] it removes
		// 2 and then 0.
		for(int i = removeList.Count - 1; i >= 0; --i)
		{
			mBattleList.RemoveAt(removeList[i]);
		}
		
		for (int i = 0; i < mPack.MaxCount; i++)
		{
			PlayerBagSlot slot = mPack.getSlot(i);
			if ( slot ==null)
			{
				continue;
			}

            if (slot.PropItem != null && slot.ItemCount > 0)
			{
				if(slot.PropItem.ClassType == PropClassType.Equipment
				   || (slot.PropItem.ClassType == PropClassType.SkillProp
				    && slot.PropItem.SubClass == 6))
				{
					bool repeat = false;
					for(int j = 0; j < mBattleList.Count; ++j)
					{
						if(slot.PropItem.ID == mBattleList[j].id)
						{
							repeat = true;
						}
					}
					if(repeat == false)
					{
						BattleItemInfo item = new BattleItemInfo();
						item.id = slot.PropItem.ID;
						// A newly added ID gets only this slot's count; later slots with the same
						// ID are skipped as repeats until the next call recounts.
						item.num = slot.ItemCount;
						item.classType = (int)slot.PropItem.ClassType;
						item.subClassType = slot.PropItem.SubClass;
						item.slotIndex = i;
						// If the list ends with an equipment entry, new items go just before it,
						// so that entry stays last. For example, [A, E] plus B gives [A, B, E].
						if(mBattleList.Count > 0 && 
						   mBattleList[mBattleList.Count-1].classType == (int)PropClassType.Equipment)
						{
							mBattleList.Insert(mBattleList.Count-1, item);
						}
						else 
						{
							mBattleList.Add(item);
						}
					}
				}
			}
		}

		for(int i = 0; i < mBattleList.Count; ++i)
		{
			UpdateItemInfo(mBattleList[i], mEquipArray[i].transform, i);
		}

		// Slots past the list play the exit animation, and DelayHide deactivates them afterwards.
		for(int i = mBattleList.Count; i < mEquipArray.Length; ++i)
		{
			if(m_AnimState[i] != AnimState.Hide)
			{
				m_AnimState[i] = AnimState.Hide;
				m_Anim[i].Play("BattleEquipBacnAnimation");
				StartCoroutine(DelayHide(i));
			}
		}
	}
	/// <summary>
	/// Activates the slot and syncs its animation with the cooldown. CD &gt; 0 moves any other
	/// state to CD. Otherwise CD returns to Normal, and Hide enters with the entrance animation. It
	/// then sets the icon from the bag slot.
	/// </summary>
	void UpdateItemInfo(BattleItemInfo itemInfo, Transform itemRoot, int i)
	{
		if(itemRoot.gameObject.activeSelf == false)
		{
			itemRoot.gameObject.SetActive(true);
		}
		if(m_EffectData[itemInfo.slotIndex].CD > 0)
		{
			if(m_AnimState[i] != AnimState.CD)
			{
				m_Anim[i].Play("BattleEquipCDAnimation");
				m_AnimState[i] = AnimState.CD;
				m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().mGray = true;
				m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().MarkAsChanged();
			}
		}
		else
		{
			if(m_AnimState[i] == AnimState.CD)
			{
				m_AnimState[i] = AnimState.Normal;
				m_Anim[i].Play("BattleEquipCDtoEquipAnimation");
				m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().mGray = false;
				m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().MarkAsChanged();
			}
			else if(m_AnimState[i] == AnimState.Hide)
			{
				m_AnimState[i] = AnimState.Normal;
				m_Anim[i].Play("BattleEquipAnimation");
				m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().mGray = false;
				m_Anim[i].transform.FindChild("Equip_Icon").GetComponent<UISprite>().MarkAsChanged();
			}
		}

		itemRoot.transform.FindChild("Animation/Equip_Icon").GetComponent<UISprite>().spriteName
			= mPack.getSlot(itemInfo.slotIndex).PropItem.Icon;
		
		// The count label appears only for equipment with num > 1; num 3 shows "3", and skill
		// props never show a count.
		if(mPack.getSlot(itemInfo.slotIndex).PropItem.ClassType == PropClassType.Equipment
		   && itemInfo.num > 1)
		{
			itemRoot.transform.FindChild("Animation/Num").gameObject.SetActive(true);
			itemRoot.transform.FindChild("Animation/Num").GetComponent<UILabel>().text = string.Empty + itemInfo.num;
		}
		else
		{
			itemRoot.transform.FindChild("Animation/Num").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Waits for the length of the exit animation, then deactivates the slot only if it is still
	/// Hide. A slot shown again in the meantime stays visible.
	/// </summary>
	IEnumerator DelayHide(int i)
	{
		yield return new WaitForSeconds(m_Anim[i]["BattleEquipBacnAnimation"].length);
		if(m_AnimState[i] == AnimState.Hide)
		{
			mEquipArray[i].SetActive(false);
		}
	}

	/// <summary>
	/// Copies the enabled flag and the slot array from XDataBattleEquipPanel on the same object;
	/// without that component, mEquipArray stays unset.
	/// </summary>
	void Awake()
	{
		XDataBattleEquipPanel battleEquipPanelData = GetComponent<XDataBattleEquipPanel>();
		if(battleEquipPanelData != null)
		{
			enabled = battleEquipPanelData.enabled;
			mEquipArray = battleEquipPanelData.EquipArray;
		}
	}
}
