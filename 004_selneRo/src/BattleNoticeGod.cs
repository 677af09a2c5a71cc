/*
 * Renders one battle notice as attacker and defender portraits with team-coloured frames, special
 * frames for characters holding super equipment, one or two lines of text, a type-dependent
 * animation and a notice-specific sound. Awake lets the base class subscribe to notice events,
 * then reads every widget reference, both team colours and the audio IDs from
 * XDataBattleNoticeGod, and hides the root. The base Update calls ShowNotice, which reaches
 * SetNoticeInfo. That method fills the widgets through SetNoticeDetailInfo, then starts the
 * animation and the audio. The clone icon, clone frame and clone head frame mirror the defender
 * widgets for use by the kill animation.
 */
using System;
using UnityEngine;

using galvaTra.Audio;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using cybeZo;

public class BattleNoticeGod : BaseBattleNotice
{
	private GameObject mAttackObj;
	private UISprite mAttackIcon;
	private UISprite mAttackIconFrame;
	private UITexture mAttackHeadFrame;
	private GameObject mAttackSEFrame;
	private GameObject mDefendObj;
	private UISprite mDefendIcon;
	private UISprite mDefendIconFrame;
	private UITexture mDefendHeadFrame;
	private GameObject mDefendSEFrame;
	private UISprite mDefendItemIcon;
	private UISprite mDefendCloneIcon;
	private UISprite mDefendCloneIconFrame;
	private UITexture mDefendCloneHeadFrame;
	private GameObject mDefendCloneSEFrame;
	private UILabel mNormalContent;
	private UILabel mSESubContent;
	
	private Color mAllyColor;
	private Color mEnemyColor;

	/// <summary>
	/// Clip names passed to UIAnimationHelper: the default clip for buildings and system messages,
	/// the kill clip when a hero defender is hit, and the equip clip for super equipment.
	/// </summary>
	private string mDefaultAnim = "SituationNoticeAnimation";
	private string mKillAnim = "KilledAnimation";
	private string mSEAnim = "BuyEquipAnimation";
	
	/// <summary>
	/// Audio IDs read from XDataBattleNoticeGod; PlayNoticeAudio picks one per notice and plays
	/// nothing for a value of zero or below.
	/// </summary>
	private int mDestroyTowerAudioID;
	private int mFirstBloodAudioID;
	private int mDoubleKillAudioID;
	private int mNormalKillAudioID;
	private int mKillSpreeAudioID;
	private int mDominatingAudioID;
	private int mWickedSickAudioID;
	private int mGodLikeAudioID;
	private int mHolyShitAudioID;
	private int mShutDownAudioID;
	private int mAcedAudioID;
	private int mBuySuperEquipID;
	private int mKillSuperEquiperID;
	private int mSuperEquiperKillID;

	protected override void Awake()
	{
		base.Awake();
		
		XDataBattleNoticeGod xdata = gameObject.GetComponent <XDataBattleNoticeGod>();
		if(xdata != null)
		{
			enabled = xdata.enabled;
			
			mAttackObj = xdata.attackObj;
            
            mAttackIcon = xdata.attackIcon;
			
			mAttackIconFrame = xdata.attackIconFrame;
			
			mAttackHeadFrame = xdata.attackHeadFrame;
			
			mAttackSEFrame = xdata.attackSEFrame;
			
			mDefendObj = xdata.defendObj;
			
			mDefendIcon = xdata.defendIcon;
			
			mDefendIconFrame = xdata.defendIconFrame;
			
			mDefendHeadFrame = xdata.defendHeadFrame;
			
			mDefendSEFrame = xdata.defendSEFrame;
			
			mDefendItemIcon = xdata.defendItemIcon;
			
			mDefendCloneSEFrame = xdata.defendCloneSEFrame;
			
			mDefendCloneIcon = xdata.defendCloneIcon;
			
			mDefendCloneIconFrame = xdata.defendCloneIconFrame;
			
			mDefendCloneHeadFrame = xdata.defendCloneHeadFrame;
			
			mNormalContent = xdata.normalContent;
			
			mSESubContent = xdata.seSubContent;
			
			mAllyColor = xdata.allyColor;
			
			mEnemyColor = xdata.enemyColor;
			
			mDestroyTowerAudioID = xdata.DestroyTowerAudioID;
			
			mFirstBloodAudioID = xdata.FirstBloodAudioID;
	
			mDoubleKillAudioID = xdata.DoubleKillAudioID;
	
			mNormalKillAudioID = xdata.NormalKillAudioID;
	
			mKillSpreeAudioID = xdata.KillSpreeAudioID;
	
			mDominatingAudioID = xdata.DominatingAudioID;
			
			mWickedSickAudioID = xdata.WickedSickAudioID;
			
			mGodLikeAudioID = xdata.GodLikeAudioID;
			
			mHolyShitAudioID = xdata.HolyShitAudioID;
			
			mShutDownAudioID = xdata.ShutDownAudioID;
			
			mBuySuperEquipID = xdata.BuySuperEquipID;
			
			mKillSuperEquiperID = xdata.KillSuperEquiperID;
			
			mSuperEquiperKillID = xdata.SuperEquiperKillID;
		}
		
		// Calls this class's private Init, which hides the root; the base Init has already run
		// inside base.Awake and added the listener.
		this.Init();
	}
	
	 private void Init()   
	 {		
		this.Hide();
	}
	
	protected override void SetNoticeInfo(BattleNoticeContent notice)
	{
		base.SetNoticeInfo(notice);
		
		if(notice == null)
		{
			Debug.LogError("The notice is null!");
			return;
		}
				
		// Notices with a positive defineID are not drawn, animated or voiced here; the base Update
		// still moves on to the next notice once no animation is playing.
		if((int)notice.defineID > 0)
		{
			return;
		}
	
		SetNoticeDetailInfo(notice.attackID, notice.defendID, notice.attackTeamID, notice.content, notice.attackSENum, notice.defendSENum, notice.type);
		
		PlayNoticeAnimation(notice);
		
		PlayNoticeAudio(notice);
	}
	
	private void SetNoticeDetailInfo(int attackId, int defendId, int attackTeamId, string content, int attackSENum, int defendSENum, BattleNoticeDefine.TypeDefine type)
	{
		// A positive attacker id is a hero instance; if its icon lookup returns an empty string,
		// the attacker panel keeps its previous visibility and icon.
		if(attackId > 0)
		{		
	
			string icon = TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(attackId);
		
			if(icon != string.Empty)
			{
				if(mAttackObj.activeSelf == false)
				{
					mAttackObj.SetActive(true);
				}
				
				this.SetIcon(mAttackIcon, icon, true);
			}
		}
		else
		{
			if(mAttackObj.activeSelf)
			{
				mAttackObj.SetActive(false);
			}
		}
		
		// item prop also has id, make sure you are not using this id as a instance id!
		
		if(defendId > 0)
		{
			// For super equipment notices, defendId is a BattleProp id: its item icon is shown
			// from the regular atlas and the hero portrait sprite is disabled.
			if(type == BattleNoticeDefine.TypeDefine.SuperEquip)
			{
				BattleProp bp = TSingleton<BattlePropManager>.GetInstance().GetData(defendId);
				
				if(bp != null)
				{
					if(mDefendObj.activeSelf == false)
					{
						mDefendObj.SetActive(true);
					}
					
					if(mDefendIcon)
					{
						mDefendIcon.enabled = false;
					}
					
					if(mDefendItemIcon)
					{
						mDefendItemIcon.cachedGameObject.SetActive(true);
					}
					
					this.SetIcon(mDefendItemIcon, bp.Icon, false);
				}
			}
			else
			{
				// For other types, defendId is a hero instance; the hero sprite is enabled again
				// and the item icon hidden, so an earlier equipment notice does not show through.
				string icon = TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(defendId);
				
				if(icon != string.Empty)
				{
					if(mDefendObj.activeSelf == false)
					{
						mDefendObj.SetActive(true);
					}
										
					if(mDefendIcon)
					{
						mDefendIcon.enabled = true;
					}
					
					if(mDefendItemIcon)
					{
						mDefendItemIcon.cachedGameObject.SetActive(false);
					}
					
					this.SetIcon(mDefendIcon, icon, true);
					
					// for fire animation, such duplicated work...
					this.SetIcon(mDefendCloneIcon, icon, true);
					
				}
			}
		}
		else
		{
			if(mDefendObj.activeSelf)
			{
				mDefendObj.SetActive(false);
			}
		}
		
		// Frames are coloured from the local player's side. When the attacker is on the player's
		// team, the attacker gets the ally colour and the defender the enemy colour; otherwise the
		// colours swap. Super equipment notices hide the defender frame instead.
		if(attackTeamId == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
		{
			this.SetIconFrame(mAttackIconFrame, mAllyColor);
			
			if(type == BattleNoticeDefine.TypeDefine.SuperEquip)
			{
				if(mDefendIconFrame)
				{
					mDefendIconFrame.enabled = false;
				}
			}
			else
			{
				if(mDefendIconFrame)
				{
					mDefendIconFrame.enabled = true;
				}
				this.SetIconFrame(mDefendIconFrame, mEnemyColor);
				
				// for animation
				this.SetIconFrame(mDefendCloneIconFrame, mEnemyColor);
			}
		}
		else
		{
			if(type == BattleNoticeDefine.TypeDefine.SuperEquip)
			{
				if(mDefendIconFrame)
				{
					mDefendIconFrame.enabled = false;
				}
			}
			else
			{
				if(mDefendIconFrame)
				{
					mDefendIconFrame.enabled = true;
				}
				
				this.SetIconFrame(mDefendIconFrame, mAllyColor);
				
				// for animation
				this.SetIconFrame(mDefendCloneIconFrame, mAllyColor);	
			}
			
			this.SetIconFrame(mAttackIconFrame, mEnemyColor);
		}
		
		// A positive super equipment count swaps the normal head frame for the special frame;
		// otherwise the character's head frame texture is loaded through SetCharHeadFrame.
		if(attackSENum > 0)
		{
			if(mAttackSEFrame)
			{
				mAttackSEFrame.SetActive(true);
			}
			if(mAttackHeadFrame)
			{
				mAttackHeadFrame.cachedGameObject.SetActive(false);
			}
                      
                 
		}
		else
		{
			if(mAttackSEFrame)
			{
				mAttackSEFrame.SetActive(false);
			}
			
			if(mAttackHeadFrame)
			{
				mAttackHeadFrame.cachedGameObject.SetActive(true);
			}
			                
            this.SetCharHeadFrame(mAttackHeadFrame, attackId);
		}
		
		// The defender and its clone switch frames together, so the kill animation shows the same
		// frame as the still portrait.
		if(defendSENum > 0)
		{
			if(mDefendSEFrame)
			{
				mDefendSEFrame.SetActive(true);
			}
					
			// for animation
			if(mDefendCloneSEFrame)
			{
				mDefendCloneSEFrame.SetActive(true);
			}
			
			if(mDefendHeadFrame)
			{
				mDefendHeadFrame.cachedGameObject.SetActive(false);
			}
			
			// clone
			if(mDefendCloneHeadFrame)
			{
				mDefendCloneHeadFrame.cachedGameObject.SetActive(false);
			}

		}
		else
		{
			if(mDefendSEFrame)
			{
				mDefendSEFrame.SetActive(false);
			}
			
			// for animation
			if(mDefendCloneSEFrame)
			{
				mDefendCloneSEFrame.SetActive(false);
			}
				
			if(mDefendHeadFrame)
			{
				mDefendHeadFrame.cachedGameObject.SetActive(true);
			}
			
			// clone
			if(mDefendCloneHeadFrame)
			{
				mDefendCloneHeadFrame.cachedGameObject.SetActive(true);
			}

			this.SetCharHeadFrame(mDefendHeadFrame, defendId);
			
			// clone
			this.SetCharHeadFrame(mDefendCloneHeadFrame, defendId);
		}
		
		// An empty content keeps both labels and the icon positions from the previous notice. Text
		// like "A|B" puts A in the main label and B in the sub label; pieces after a second
		// separator are dropped, and text without a separator clears the sub label.
		if(content != string.Empty)
		{
			if(content.Contains("|"))
			{
				string[] parts = content.Split('|');
				this.SetContent(mNormalContent, parts[0]);
				this.SetContent(mSESubContent, parts[1]);
				
				// Icons are placed after the text is set, so the offsets use the new label width.
				this.SetIconPosition(mNormalContent, mAttackObj, mDefendObj);
			}
			else
			{
				this.SetContent(mNormalContent, content);
				this.SetContent(mSESubContent, string.Empty);
				
				this.SetIconPosition(mNormalContent, mAttackObj, mDefendObj);
			}
		}
	}
	
	private void PlayNoticeAnimation(BattleNoticeContent content)
	{
		// Types other than Build, Hero, System and SuperEquip start no animation, so the base
		// Update treats the notice as finished on its next frame.
		if(content.type == BattleNoticeDefine.TypeDefine.Build)
		{
			if(noticeAnimation != null)
			{
				UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mDefaultAnim, true);
			}
		}
		else if(content.type == BattleNoticeDefine.TypeDefine.Hero || content.type == BattleNoticeDefine.TypeDefine.System)
		{
			// build situation
			// situation break the rule
			if(TSingleton<BattleNoticeMgr>.GetInstance().IsBuild(content.defendID) || content.defendID <= 0)
			{
				if(noticeAnimation != null)
				{
					UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mDefaultAnim, true);
				}
			}
			else
			{
				if(noticeAnimation != null)
				{
					UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mKillAnim, true);
				}
			}
		}
		else if(content.type == BattleNoticeDefine.TypeDefine.SuperEquip)
		{
			if(noticeAnimation != null)
			{
				UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mSEAnim, true);
			}
		}
	}
	
	private void PlayNoticeAudio(BattleNoticeContent content)
	{
        // noticeID is cast to the NoticeID enum; an ID with no matching case leaves audioId at
        // zero, and nothing plays.
        BattleNoticeDefine.NoticeID noticeId = (BattleNoticeDefine.NoticeID)(content.noticeID);
		
		int audioId = 0;
        switch (noticeId)
        {
            case BattleNoticeDefine.NoticeID.FirstBlood:
				audioId = mFirstBloodAudioID;
                break;
            case BattleNoticeDefine.NoticeID.DoubleKill:
				audioId = mDoubleKillAudioID;
                break;
            case BattleNoticeDefine.NoticeID.TowerDestroy:
				audioId = mDestroyTowerAudioID;
                break;
            case BattleNoticeDefine.NoticeID.Kill:
				audioId = mNormalKillAudioID;
                break;
            case BattleNoticeDefine.NoticeID.KillSpree:
				audioId = mKillSpreeAudioID;
                break;
            case BattleNoticeDefine.NoticeID.Dominating:
				audioId = mDominatingAudioID;
                break;
            case BattleNoticeDefine.NoticeID.UnStoppable:
				audioId = mWickedSickAudioID;
                break;
            case BattleNoticeDefine.NoticeID.Godlike:
				audioId = mGodLikeAudioID;
                break;
            case BattleNoticeDefine.NoticeID.HolyShit:
				audioId = mHolyShitAudioID;
                break;
            case BattleNoticeDefine.NoticeID.ShutDown:
				audioId = mShutDownAudioID;
                break;
            case BattleNoticeDefine.NoticeID.Ace:
				audioId = mAcedAudioID;
                break;
            // Dragon, fire and bandit kills get no sound here; audioId stays at zero.
            case BattleNoticeDefine.NoticeID.KillDragon:
            case BattleNoticeDefine.NoticeID.KillFreeDragon:
            case BattleNoticeDefine.NoticeID.KillBlueDragon:
            case BattleNoticeDefine.NoticeID.KillRedDragon:
            case BattleNoticeDefine.NoticeID.KillBlackDragon:
            case BattleNoticeDefine.NoticeID.KillGreenDragon:
            case BattleNoticeDefine.NoticeID.KillBossDragon:
			case BattleNoticeDefine.NoticeID.KillFire:
            case BattleNoticeDefine.NoticeID.KillBandit:
                break;
            case BattleNoticeDefine.NoticeID.BuySuperEquip:
				audioId = mBuySuperEquipID;
                break;
			case BattleNoticeDefine.NoticeID.KillSmog:
				// KillSmog uses a fixed audio ID written in code instead of one read from the data
				// component.
				audioId = 3814;
				break;
        }
		
		// The super equipment overrides run after the switch and replace its choice. The attacker
		// check comes last, so when both sides carry super equipment the attacker's sound wins.
		if(content.defendSENum > 0)
		{
			audioId = mKillSuperEquiperID;
		}
		
		if(content.attackSENum > 0)
		{
			audioId = mSuperEquiperKillID;
		}
		
		if(audioId > 0)
		{
			TSingleton<AudioController>.GetInstance().PlayAudio(audioId);
		}
	}
}
