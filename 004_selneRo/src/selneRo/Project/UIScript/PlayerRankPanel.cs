/*
 * Shows the player's rank on one of three tracks (Honor, God, Ladder), passes the live values from
 * UserData to every PlayerRankItem child and plays a medal animation when a value has changed
 * since it was last seen. Show runs Init on the first show only: Init seeds static cached values,
 * finds child components and subscribes to the icon event. Show then runs InitShow on every show:
 * it pushes data to the items, picks the track from the combat map mode, switches to it and plays
 * an animation. The static current*Value properties outlive the panel instance, so a value that
 * differs from the cache on entry becomes a promote, upgrade or demote animation, and the cache is
 * then updated. Subscribers to onAnimationFinished are called after the chosen clips' length plus
 * one end-of-frame wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.DataManager.HonorData;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Helper;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class PlayerRankPanel : NGUIBasePanel
	{
		/// <summary>
		/// Result of GetRankChangeType. Promote and Demote mean the zone level changed, while
		/// Upgrade and Degrade mean the honor level changed inside the same zone. Each value
		/// selects the clip or clip queue that PlayHonorRankChangeAnimation plays.
		/// </summary>
		public enum RankChangeDefine
		{
			None,
			Degrade,
			Upgrade_1To2,
			Upgrade_2To3,
			Demote,
			Promote,
			PromoteAndUpgrade,
			PromoteUpUp,
			PromoteKing,
		}

		/// <summary>
		/// Result of GetRankStateType. InitEnter means the live value differs from the cached
		/// static value for that track, and SwitchNormal means the two are equal.
		/// </summary>
		public enum RankStateDefine
		{
			None,
			InitEnter,
			SwitchNormal,
			SwitchKing,
		}

		/// <summary>
		/// Static, so it is shared by every panel instance. InitStaticData seeds the cached values
		/// from UserData only the first time, which lets later panels detect a change against what
		/// was seen before.
		/// </summary>
		private static bool mIsInit = false;
		/// <summary>
		/// Limits OnInitUserInfo to a single re-initialization per instance.
		/// </summary>
		private bool mIsOnce = false;
		/// <summary>
		/// Per instance; makes Show run Init only on the first show.
		/// </summary>
		private bool mInit = false;
		/// <summary>
		/// Built in InitComponent from XDataPlayerRankPanel. Every broadcast loop reads its Length
		/// without a null check, so that component must be present.
		/// </summary>
		private PlayerRankItem[] mRankItems;
		/// <summary>
		/// This collider and mBlockCollider are toggled as a pair: while the switch is disabled the
		/// block is enabled, until DelayOpenSwitchButton reverses both.
		/// </summary>
		private Collider mSwitchCollider;
		private Collider mBlockCollider;
		/// <summary>
		/// Receives the medal of the target level in SetPromoteAnimationInfo.
		/// </summary>
		private UITexture mPromoteMedalTex;
		/// <summary>
		/// Receives the current medal in SetUpgradeAnimationInfo and SetHonorImgInfo.
		/// </summary>
		private UITexture mUpgradeMedalTex;
		/// <summary>
		/// Three star slots, all given the same star texture; a slot stays null if its child is not
		/// found.
		/// </summary>
		private UITexture[] mStarsTex;
		/// <summary>
		/// Static and shared. The three value properties hold the last value an animation was
		/// chosen for, and PlayHonorRankAnimation compares them with UserData.
		/// </summary>
		public static PlayerRankTypeDefine currentType { get; private set; }
		public static int currentHonorValue { get; private set; }
		public static int currentGodValue { get; private set; }
		public static int currentLadderValue { get; private set; }

		/// <summary>
		/// Clip names looked up on mAnimation through UIAnimationHelper, so they must match clips
		/// on that Animation component.
		/// </summary>
		private string mInitEnterAnim = "RankAnimation";
		private string mSwitchNormalAnim = "RankAnimation2";
		private string mUpgradeTo2Anim = "RankMedalAnimation";
		private string mUpgradeTo3Anim = "RankMedalAnimation2";
		private string mPromoteHonorAnim = "HonorBreachAnimation";
		private string mPromoteGodAnim = "GodBreachAnimation";
		/// <summary>
		/// Backing delegate for onAnimationFinished; WaitAnimationFinished invokes it.
		/// </summary>
		private UnityAction mOnAnimationFinished;
		private Animation mAnimation;

		public event UnityAction onAnimationFinished
		{
			add
			{
				// Delegate.Combine returns the other delegate when one is null, so the first
				// subscription works while the field is still null.
				mOnAnimationFinished = (UnityAction)Delegate.Combine(mOnAnimationFinished, value);
			}

			remove
			{
				if(mOnAnimationFinished != null)
					mOnAnimationFinished = (UnityAction)Delegate.Remove(mOnAnimationFinished, value);
			}
		}

		/// <summary>
		/// 显示
		/// </summary>
		public override void Show()
		{
			// base.Show runs first, and Init runs once before InitShow, so InitShow always has
			// components and cached values to work with.
			base.Show();
			if(!mInit)
			{
				Init();
			}
			InitShow();
		}

		/// <summary>
		/// 隐藏
		/// </summary>
		public override bool Hide()
		{
			return base.Hide();
		}

		/// <summary>
		/// 当销毁的时候
		/// </summary>
		protected override void OnDestroy()
		{
			// Unsubscribes before base destruction so UILogicManager keeps no handler pointing at
			// this destroyed panel.
			RemoveListener();
			base.OnDestroy();
		}

		/// <summary>
		/// 初始显示
		/// </summary>
		private void InitShow()
		{
			/// 设置数据
			SetRankData();
			/// 设置类型
			PlayerRankTypeDefine type = GetRankType();
			// Switches without animation on entry. If the type equals currentType, the items are
			// left unswitched and only the skill event is raised.
			SwitchType(type, false);
			// Must run after SetRankData and SwitchType so the items already show the new values
			// when the clip starts.
			PlayRankAnimation(type);
		}

		/// <summary>
		/// 初始化
		/// </summary>
		private void Init()
		{
			// Reset on every Init. For a Ladder map, the SwitchType call in InitShow then finds no
			// change and skips the per-item switch.
			currentType = PlayerRankTypeDefine.Ladder;
			// The order matters: cached values come first, then components, then the listener.
			// UpdateUserIcon iterates mRankItems, so the items must exist before the subscription.
			InitStaticData();
			InitComponent();
			InitListener();
			mInit = true;
			statisticsLevelChange();
		}

		private void statisticsLevelChange()
		{
			if (currentHonorValue != UserData.GetInstance().charHonorValue)
			{
			}
		}
		/// <summary>
		/// 初始化静态
		/// </summary>
		private void InitStaticData()
		{
			// Only the first call in the process copies the live values. After that, the cache
			// holds whatever PlayHonorRankAnimation last stored.
			if(!mIsInit)
			{
				currentHonorValue = UserData.GetInstance().charHonorValue;
				currentGodValue = UserData.GetInstance().charGodValue;
				currentLadderValue = UserData.GetInstance().charLadder5v5Value;
				mIsInit = true;
			}
		}

		/// <summary>
		/// 初始化组件
		/// </summary>
		private void InitComponent()
		{

			// 赋值所有实例
			XDataPlayerRankPanel xData = GetComponent<XDataPlayerRankPanel>();
			if(xData != null)
			{
				// Copies the enabled flag from the data component onto this panel.
				enabled = xData.enabled;

				int count = xData.rankItems.Length;
				mRankItems = new PlayerRankItem[count];
				for(int i = 0; i < count; i++)
				{
					// Reuses an existing PlayerRankItem or adds one, so each entry of
					// xData.rankItems yields exactly one item.
					mRankItems[i] = xData.rankItems[i].GetComponent<PlayerRankItem>();
					if(mRankItems[i] == null)
					{
						mRankItems[i] = xData.rankItems[i].AddComponent<PlayerRankItem>();
					}
				}
			}

			// Each child below is looked up by a path relative to the panel. A missing child
			// leaves its field null.
			Transform description = transform;
			Transform child = description.Find("Animation");
			if(child != null)
			{
				// Uses the legacy Component.animation shortcut to get the Animation component on
				// the child.
				mAnimation = child.animation;
			}

			child = description.Find("Animation/ChangeButton");
			if(child != null)
			{
				mSwitchCollider = child.collider;
				// UIEventListener.Get returns the NGUI listener on the object, and assigning
				// onClick replaces any earlier handler.
				UIEventListener.Get(child.gameObject).onClick = OnClickSwitchType;
			}

			child = description.Find("Animation/Medal/Medal/HonorMedal");
			if(child != null)
			{
				mPromoteMedalTex = child.GetComponent<UITexture>();
			}

			child = description.Find("Animation/Medal_1/Medal/HonorMedal");
			if(child != null)
			{
				mUpgradeMedalTex = child.GetComponent<UITexture>();
			}

			child = description.Find("Animation/Medal_1/Medal/HonorMedal");
			if(child != null)
			{
				mUpgradeMedalTex = child.GetComponent<UITexture>();
			}

			// Fixed at three, one slot per Rank_Star child looked up below.
			mStarsTex = new UITexture[3];
			child = description.Find("Animation/Medal_1/Medal/Rank_Star");
			if(child != null)
			{
				mStarsTex[0] = child.GetComponent<UITexture>();
			}

			child = description.Find("Animation/Medal_1/Medal/Rank_Star_2");
			if(child != null)
			{
				mStarsTex[1] = child.GetComponent<UITexture>();
			}

			child = description.Find("Animation/Medal_1/Medal/Rank_Star_3");
			if(child != null)
			{
				mStarsTex[2] = child.GetComponent<UITexture>();
			}

			child = description.Find("Animation/Shield");
			// Uses UnityEngine.Object's implicit bool, which is false for null or destroyed
			// objects.
			if(child)
			{
				mBlockCollider = child.collider;
			}
		}

		/// <summary>
		/// 添加监听
		/// </summary>
		private void InitListener()
		{
			// Paired with RemoveListener in OnDestroy.
			TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UILE_PlayerRankChangeIcon, UpdateUserIcon);
		}

		/// <summary>
		/// 移除监听
		/// </summary>
		private void RemoveListener()
		{
			TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILE_PlayerRankChangeIcon, UpdateUserIcon);
		}

		/// <summary>
		/// 更新玩家头像
		/// </summary>
		/// <param name="param"></param>
		private void UpdateUserIcon(object param)
		{
			// Ignores param and refreshes the icon on every item.
			int count = mRankItems.Length;
			for(int i = 0; i < count; i++)
			{
				mRankItems[i].SetPlayerIcon();
			}
		}

		/// <summary>
		/// 切换类型
		/// </summary>
		public void SwitchType(PlayerRankTypeDefine type, bool bAnim)
		{
			// Items are switched only on a real change, and currentType is updated after all of
			// them.
			if(currentType != type)
			{
				int count = mRankItems.Length;
				for(int i = 0; i < count; i++)
				{
					mRankItems[i].SwitchType(type, bAnim);
				}
				currentType = type;
			}

			// 切换显示技能
			TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UILE_UpdateSkillByPlayerState, currentType);
		}

		/// <summary>
		/// Reverses the lock set by OnClickSwitchType after the given delay.
		/// </summary>
		private IEnumerator DelayOpenSwitchButton(float time)
		{
			yield return new WaitForSeconds(time);

			mSwitchCollider.enabled = true;
			mBlockCollider.enabled = false;
		}

		/// <summary>
		/// 设置数据
		/// </summary>
		public void SetRankData()
		{
			// Reads the live values from UserData and pushes the honor and ladder values to every
			// item.
			int honorValue = UserData.GetInstance().charHonorValue;
			BroadHonorData(honorValue);

			int ladderValue = UserData.GetInstance().charLadder5v5Value;
			BroadLadderData(ladderValue);
		}

		/// <summary>
		/// Each Broad*Data method passes the same value to every item, in array order.
		/// </summary>
		private void BroadHonorData(int honorValue)
		{
			int count = mRankItems.Length;
			for(int i = 0; i < count; i++)
			{
				mRankItems[i].SetHonorData(honorValue);
			}
		}

		private void BroadGodData(int godValue)
		{
			int count = mRankItems.Length;
			for(int i = 0; i < count; i++)
			{
				mRankItems[i].SetGodData(godValue);
			}
		}

		private void BroadLadderData(int ladderValue)
		{
			int count = mRankItems.Length;
			for(int i = 0; i < count; i++)
			{
				mRankItems[i].SetLadderData(ladderValue);
			}
		}

		/// <summary>
		/// 播放段位动画
		/// </summary>
		/// <param name="type"> 游戏状态 </param>
		public void PlayRankAnimation(PlayerRankTypeDefine type)
		{
			// Forwards to PlayHonorRankAnimation, which handles all three tracks.
			PlayHonorRankAnimation(type);
		}

		/// <summary>
		/// 播放荣耀段位动画
		/// </summary>
		private void PlayHonorRankAnimation(PlayerRankTypeDefine type)
		{
			// Example: cached honor 100, live 120 gives InitEnter, so the change from the data at
			// 100 to the data at 120 is animated and the cache becomes 120. On the next show the
			// live value is still 120, which gives SwitchNormal and plays RankAnimation2.
			RankStateDefine state = RankStateDefine.None;

			// Cancels a pending finished notification from an earlier call. Stopping by name only
			// works because every start of this coroutine also uses the string overload.
			StopCoroutine("WaitAnimationFinished");
			// Stays 0 unless the SwitchNormal animation plays. For InitEnter the change animation
			// starts its own wait with the real length, so no wait is started here unless there
			// is no Animation component.
			float time = 0;

			if(type == PlayerRankTypeDefine.Honor)
			{
				state = GetRankStateType(type, UserData.GetInstance().charHonorValue);
				if(state == RankStateDefine.InitEnter)
				{
					RankChangeDefine s = GetRankChangeType(GetHonorDataByHonorValue(currentHonorValue), currentHonorValue, GetPlayerHonorData(), UserData.GetInstance().charHonorValue, PlayerHonorDataManager.GetInstance().MaxLevel);
					currentHonorValue = UserData.GetInstance().charHonorValue;
					PlayHonorRankChangeAnimation(s, type);
				}
				else if(state == RankStateDefine.SwitchNormal)
				{
					UIAnimationHelper.Instance.PlayAnimation(mAnimation, mSwitchNormalAnim);
					time = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mSwitchNormalAnim);
				}
			}
			else if(type == PlayerRankTypeDefine.God)
			{
				state = GetRankStateType(type, UserData.GetInstance().charGodValue);
				if(state == RankStateDefine.InitEnter)
				{
					RankChangeDefine s = GetRankChangeType(GetGodDataByValue(currentGodValue), currentGodValue, GetPlayerGodData(), UserData.GetInstance().charGodValue, PlayerHonorDataManager.GetInstance().MaxGodLevel);
					currentGodValue = UserData.GetInstance().charGodValue;
					PlayHonorRankChangeAnimation(s, type);
				}
				else if(state == RankStateDefine.SwitchNormal)
				{
					UIAnimationHelper.Instance.PlayAnimation(mAnimation, mSwitchNormalAnim);
					time = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mSwitchNormalAnim);
				}
			}
			else if(type == PlayerRankTypeDefine.Ladder)
			{
				state = GetRankStateType(type, UserData.GetInstance().charLadder5v5Value);
				if(state == RankStateDefine.InitEnter)
				{
					RankChangeDefine s = GetRankChangeType(GetLadderDataByValue(currentLadderValue), currentLadderValue, GetPlayerLadderData(), UserData.GetInstance().charLadder5v5Value, PlayerHonorDataManager.GetInstance().maxLadderLevel);
					currentLadderValue = UserData.GetInstance().charLadder5v5Value;
					PlayHonorRankChangeAnimation(s, type);
				}
				else if(state == RankStateDefine.SwitchNormal)
				{
					UIAnimationHelper.Instance.PlayAnimation(mAnimation, mSwitchNormalAnim);
					time = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mSwitchNormalAnim);
				}
			}

			// For InitEnter with an Animation, PlayHonorRankChangeAnimation has already started
			// its own wait. Without an Animation, that method does nothing, so this zero-length
			// wait still notifies subscribers on the next end of frame.
			if(state != RankStateDefine.InitEnter || mAnimation == null)
			{
				StartCoroutine("WaitAnimationFinished", time);
			}
		}

		/// <summary>
		/// Compares the given value with that track's cached static value. An unknown type returns
		/// None.
		/// </summary>
		private RankStateDefine GetRankStateType(PlayerRankTypeDefine type, int value)
		{
			if(type == PlayerRankTypeDefine.Honor)
			{
				if(value != currentHonorValue)
				{
					return RankStateDefine.InitEnter;
				}
				else
				{
					return RankStateDefine.SwitchNormal;
				}
			}
			else if(type == PlayerRankTypeDefine.God)
			{
				if(value != currentGodValue)
				{
					return RankStateDefine.InitEnter;
				}
				else
				{
					return RankStateDefine.SwitchNormal;
				}
			}
			else if(type == PlayerRankTypeDefine.Ladder)
			{
				if(value != currentLadderValue)
				{
					return RankStateDefine.InitEnter;
				}
				else
				{
					return RankStateDefine.SwitchNormal;
				}
			}
			return RankStateDefine.None;
		}

		/// <summary>
		/// 播放段位变化动画
		/// </summary>
		/// <param name="type"></param>
		/// <param name="rankType"></param>
		private void PlayHonorRankChangeAnimation(RankChangeDefine type, PlayerRankTypeDefine rankType)
		{
			// Without an Animation component nothing plays and no wait starts;
			// PlayHonorRankAnimation covers that case.
			if(mAnimation != null)
			{
				StopCoroutine("WaitAnimationFinished");
				float length = 0;
				// Every RankChangeDefine value has a case. Falls and None replay the entry clip,
				// upgrades play the medal clips, and promotions play a breach clip, with Ladder
				// sharing the God breach clip.
				switch(type)
				{
					case RankChangeDefine.None:
					case RankChangeDefine.Degrade:
					case RankChangeDefine.Demote:
						UIAnimationHelper.Instance.PlayAnimation(mAnimation, mInitEnterAnim);
						length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mInitEnterAnim);
						break;
					case RankChangeDefine.Upgrade_1To2:
						// Textures are set before the clip starts, so the medal and stars show the
						// new rank from the first frame.
						SetUpgradeAnimationInfo(rankType);
						UIAnimationHelper.Instance.PlayAnimation(mAnimation, mUpgradeTo2Anim);
						length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mUpgradeTo2Anim);
						break;
					case RankChangeDefine.Upgrade_2To3:
						SetUpgradeAnimationInfo(rankType);
						UIAnimationHelper.Instance.PlayAnimation(mAnimation, mUpgradeTo3Anim);
						length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mUpgradeTo3Anim);
						break;
					case RankChangeDefine.Promote:
					case RankChangeDefine.PromoteKing:
						SetPromoteAnimationInfo(rankType);
						if(rankType == PlayerRankTypeDefine.Honor)
						{
							UIAnimationHelper.Instance.PlayAnimation(mAnimation, mPromoteHonorAnim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteHonorAnim);
						}
						else if(rankType == PlayerRankTypeDefine.God)
						{
							UIAnimationHelper.Instance.PlayAnimation(mAnimation, mPromoteGodAnim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteGodAnim);
						}
						else if(rankType == PlayerRankTypeDefine.Ladder)
						{
							UIAnimationHelper.Instance.PlayAnimation(mAnimation, mPromoteGodAnim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteGodAnim);
						}
						break;
					case RankChangeDefine.PromoteAndUpgrade:
						SetPromoteAnimationInfo(rankType);
						SetUpgradeAnimationInfo(rankType);
						if(rankType == PlayerRankTypeDefine.Honor)
						{
							// Queues the clips in order. GetTotalLength receives the same clip
							// names so the wait length covers the queue.
							UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1, mPromoteHonorAnim, mUpgradeTo2Anim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteHonorAnim, mUpgradeTo2Anim);
						}
						else if(rankType == PlayerRankTypeDefine.God)
						{
							UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1, mPromoteGodAnim, mUpgradeTo2Anim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteGodAnim, mUpgradeTo2Anim);
						}
						else if(rankType == PlayerRankTypeDefine.Ladder)
						{
							UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1, mPromoteGodAnim, mUpgradeTo2Anim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteGodAnim, mUpgradeTo2Anim);
						}
						break;
					case RankChangeDefine.PromoteUpUp:
						SetPromoteAnimationInfo(rankType);
						SetUpgradeAnimationInfo(rankType);
						if(rankType == PlayerRankTypeDefine.Honor)
						{
							UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1, mPromoteHonorAnim, mUpgradeTo2Anim, mUpgradeTo3Anim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteHonorAnim, mUpgradeTo2Anim, mUpgradeTo3Anim);
						}
						else if(rankType == PlayerRankTypeDefine.God)
						{
							UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1, mPromoteGodAnim, mUpgradeTo2Anim, mUpgradeTo3Anim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteGodAnim, mUpgradeTo2Anim, mUpgradeTo3Anim);
						}
						else if(rankType == PlayerRankTypeDefine.Ladder)
						{
							UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1, mPromoteGodAnim, mUpgradeTo2Anim, mUpgradeTo3Anim);
							length = UIAnimationHelper.Instance.GetTotalLength(mAnimation, mPromoteGodAnim, mUpgradeTo2Anim, mUpgradeTo3Anim);
						}
						break;
				}
				// length stays 0 for Promote-type cases whose rankType matches no branch, so the
				// notification then fires after only one end-of-frame wait.
				StartCoroutine("WaitAnimationFinished", length);
			}
		}

		/// <summary>
		/// Started only by name, so StopCoroutine("WaitAnimationFinished") can cancel it. The extra
		/// end-of-frame wait puts the notification after that frame has rendered.
		/// </summary>
		private IEnumerator WaitAnimationFinished(float time)
		{
			// 等到动画播放完毕
			yield return new WaitForSeconds(time);
			// 等到下一帧
			yield return new WaitForEndOfFrame();
			// 通知UI动画播放完毕
			if(mOnAnimationFinished != null)
			{
				mOnAnimationFinished();
			}
		}

		/// <summary>
		/// Parses the current track data's Icon as an int id and looks up its image data. It then
		/// sets the upgrade medal and every star slot, each star getting the same star image. If
		/// parsing or the lookup fails, the textures are left as they were.
		/// </summary>
		private void SetUpgradeAnimationInfo(PlayerRankTypeDefine type)
		{
			string medalName = string.Empty;
			string starName = string.Empty;
			int id = 0;
			if(type == PlayerRankTypeDefine.Honor)
			{
				// Honor and God use their own texture getters, while Ladder goes through
				// SetHonorImgInfo, which passes the type to the generic getters.
				if(int.TryParse(GetPlayerHonorData().Icon, out id))
				{
					HonorImageData imageData = null;
					if(HonorDataImageManager.GetInstance().GetImageDateByID(id, ref imageData))
					{
						medalName = imageData.MedalImageName;
						starName = imageData.StarImageName;

						if(mUpgradeMedalTex != null)
						{
							mUpgradeMedalTex.mainTexture = HonorImageManager.Instance.GetHonorMedelTexture(medalName);
						}

						int count = mStarsTex.Length;
						for(int i = 0; i < count; i++)
						{
							if(mStarsTex[i] != null)
							{
								mStarsTex[i].mainTexture = HonorImageManager.Instance.GetHonorStarTexture(starName);
							}
						}
					}
				}
			}
			else if(type == PlayerRankTypeDefine.God)
			{
				if(int.TryParse(GetPlayerGodData().Icon, out id))
				{
					HonorImageData imageData = null;
					if(HonorDataImageManager.GetInstance().GetImageDateByID(id, ref imageData))
					{
						medalName = imageData.MedalImageName;
						starName = imageData.StarImageName;

						if(mUpgradeMedalTex != null)
						{
							mUpgradeMedalTex.mainTexture = HonorImageManager.Instance.GetGodMedelTexture(medalName);
						}

						int count = mStarsTex.Length;
						for(int i = 0; i < count; i++)
						{
							if(mStarsTex[i] != null)
							{
								mStarsTex[i].mainTexture = HonorImageManager.Instance.GetGodStarTexture(starName);
							}
						}
					}
				}
			}
			else if(type == PlayerRankTypeDefine.Ladder)
			{
				// 天梯晋升动画加载
				SetHonorImgInfo(GetPlayerLadderData().Icon, type);
			}
		}

		/// <summary>
		/// 设置段位晋升图片信息
		/// </summary>
		/// <param name="type"></param>
		private void SetHonorImgInfo(string icon, PlayerRankTypeDefine type)
		{
			// Same steps as the Honor and God branches of SetUpgradeAnimationInfo, with the
			// texture choice delegated by type to HonorImageManager.
			int iconId = 0;
			if(int.TryParse(icon, out iconId))
			{
				HonorImageData imageData = null;
				if(HonorDataImageManager.GetInstance().GetImageDateByID(iconId, ref imageData))
				{
					string medalName = imageData.MedalImageName;
					string starName = imageData.StarImageName;

					if(mUpgradeMedalTex != null)
					{
						mUpgradeMedalTex.mainTexture = HonorImageManager.Instance.GetMedelTexture(medalName, type);
					}

					int count = mStarsTex.Length;
					for(int i = 0; i < count; i++)
					{
						if(mStarsTex[i] != null)
						{
							mStarsTex[i].mainTexture = HonorImageManager.Instance.GetStarTexture(starName, type);
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds a target level with GetHonorLevel(now, -1, 1, max) and shows that level's medal.
		/// For example, a current level of 7 gives 7 - 7 % 3 = 6, then 6 + 0 - 3 = 3, so the medal
		/// of level 3 is shown.
		/// </summary>
		private void SetPromoteAnimationInfo(PlayerRankTypeDefine type)
		{
			if(type == PlayerRankTypeDefine.Honor)
			{
				int nowHonorLevel = PlayerHonorDataManager.GetInstance().GetLevelByHonorValue(UserData.GetInstance().charHonorValue);
				int maxLevel = PlayerHonorDataManager.GetInstance().MaxLevel;

				int nextLevel = 0;
				// 下一个星级 +1 /-1
				int nextStarLevel = 1;

				// For a current level below 3 the sum is negative, so GetHonorLevel returns 0.
				nextLevel = GetHonorLevel(nowHonorLevel, -1, nextStarLevel, maxLevel);
				PlayerHonorData nextLevelData = PlayerHonorDataManager.GetInstance().GetLevelData(nextLevel);
				if(nextLevelData != null && mPromoteMedalTex != null)
				{
					int icon =0;
					// The level data's Icon is an image id, which GetMedalIconName turns into a
					// medal image name before the texture lookup.
					if(int.TryParse(nextLevelData.Icon,  out icon))
					{
						mPromoteMedalTex.mainTexture = HonorImageManager.Instance.GetHonorMedelTexture(GetMedalIconName(type, icon));
					}
				}
			}
			else if(type == PlayerRankTypeDefine.God)
			{
				int nowGodLevel = PlayerHonorDataManager.GetInstance().GetGodLevelByValue(UserData.GetInstance().charGodValue);
				int maxLevel = PlayerHonorDataManager.GetInstance().MaxGodLevel;

				int nextLevel = 0;
				// 下一个星级 +1 /-1
				int nextStarLevel = 1;

				nextLevel = GetHonorLevel(nowGodLevel, -1, nextStarLevel, maxLevel);
				PlayerHonorData nextLevelData = PlayerHonorDataManager.GetInstance().GetGodDataByLevel(nextLevel);
				if(nextLevelData != null && mPromoteMedalTex != null)
				{
					int icon = 0;
					if(int.TryParse(nextLevelData.Icon, out icon))
					{
						mPromoteMedalTex.mainTexture = HonorImageManager.Instance.GetGodMedelTexture(GetMedalIconName(type, icon));
					}
				}
			}
			else if(type == PlayerRankTypeDefine.Ladder)
			{
				// 天梯段位晋升图片显示
				int nowLadderLevel = PlayerHonorDataManager.GetInstance().GetLadderLevelByValue(UserData.GetInstance().charLadder5v5Value);
				int maxLevel = PlayerHonorDataManager.GetInstance().maxLadderLevel;

				int nextLevel = 0;
				// 下一个星级 +1 /-1
				int nextStarLevel = 1;

				nextLevel = GetHonorLevel(nowLadderLevel, -1, nextStarLevel, maxLevel);
				PlayerHonorData nextLevelData = PlayerHonorDataManager.GetInstance().GetLadderDataByLevel(nextLevel);
				if(nextLevelData != null && mPromoteMedalTex != null)
				{
					int icon = 0;
					if(int.TryParse(nextLevelData.Icon, out icon))
					{
						mPromoteMedalTex.mainTexture = HonorImageManager.Instance.GetMedelTexture(GetMedalIconName(type, icon), type);
					}
				}
			}
		}

		/// <summary>
		/// TIANTI maps to God, QLPVP and TIANTIMatch map to Ladder, and every other mode maps to
		/// Honor.
		/// </summary>
		private PlayerRankTypeDefine GetRankType()
		{
			if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.TIANTI)
			{
				return PlayerRankTypeDefine.God;
			}
			else if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.QLPVP || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.TIANTIMatch)
			{
				return PlayerRankTypeDefine.Ladder;
			}
			else
			{
				return PlayerRankTypeDefine.Honor;
			}
		}

		/// <summary>
		/// data and newData are dereferenced without null checks, so both lookups must succeed.
		/// Example: 100 to 150, with zone 2 to 3 and new honor level 7, gives GetStarLevel(7) = 7 %
		/// 3 + 1 = 2, which is PromoteAndUpgrade; with new level 6 the star is 1 and the result is
		/// Promote.
		/// </summary>
		private RankChangeDefine GetRankChangeType(PlayerHonorData data, int value, PlayerHonorData newData, int newValue, int maxLevel)
		{
			RankChangeDefine type = RankChangeDefine.None;

			// Falling value: a zone drop gives Demote, a level drop within the zone gives Degrade,
			// and anything else gives None.
			if(value > newValue)
			{
				if(data.ZoneLevel > newData.ZoneLevel)
				{
					type = RankChangeDefine.Demote;
				}
				else if(data.HonorLevel > newData.HonorLevel)
				{
					type = RankChangeDefine.Degrade;
				}
				else
				{
					type = RankChangeDefine.None;
				}
			}
			else if(value < newValue)
			{
				if(data.ZoneLevel < newData.ZoneLevel)
				{
					if(GetStarLevel(newData.HonorLevel) > 1)
					{
						if(GetStarLevel(newData.HonorLevel) == 2)
						{
							type = RankChangeDefine.PromoteAndUpgrade;
						}
						else if(GetStarLevel(newData.HonorLevel) == 3)
						{
							type = RankChangeDefine.PromoteUpUp;
						}
					}
					else if(newData.HonorLevel == maxLevel)
					{
						// Reaching the max level from a value of 0 gives None instead of
						// PromoteKing.
						if(value == 0)
						{
							type = RankChangeDefine.None;
						}
						else
						{
							type = RankChangeDefine.PromoteKing;
						}
					}
					else
					{
						type = RankChangeDefine.Promote;
					}
				}
				else if(data.HonorLevel < newData.HonorLevel)
				{
					// A rise within the same zone to a star-1 level, or to the max level, leaves
					// the result at None.
					if(newData.HonorLevel != maxLevel)
					{
						if(GetStarLevel(newData.HonorLevel) == 2)
						{
							type = RankChangeDefine.Upgrade_1To2;
						}
						else if(GetStarLevel(newData.HonorLevel) == 3)
						{
							type = RankChangeDefine.Upgrade_2To3;
						}
					}
				}
				else
				{
					type = RankChangeDefine.None;
				}
			}
			else
			{
				type = RankChangeDefine.None;
			}

			return type;
		}

		/// <summary>
		/// The three static getters look up data for the live UserData value, not the cached one.
		/// </summary>
		public static PlayerHonorData GetPlayerHonorData()
		{
			return PlayerHonorDataManager.GetInstance().GetLevelDataByHonorValue(UserData.GetInstance().charHonorValue);
		}

		public static PlayerHonorData GetPlayerGodData()
		{
			return PlayerHonorDataManager.GetInstance().GetGodDataByValue(UserData.GetInstance().charGodValue);
		}

		public static PlayerHonorData GetPlayerLadderData()
		{
			return PlayerHonorDataManager.GetInstance().GetLadderDataByValue(UserData.GetInstance().charLadder5v5Value);
		}

		/// <summary>
		/// Star within a block of three levels, for example 0 gives 1, 4 gives 2 and 8 gives 3.
		/// </summary>
		public static int GetStarLevel(int Level)
		{
			int rankStarLevel = Level % 3;
			return rankStarLevel + 1;
		}

		/// <summary>
		/// The three private lookups take any value, which lets the cached old values be resolved
		/// to data.
		/// </summary>
		private PlayerHonorData GetHonorDataByHonorValue(int honorValue)
		{
			return PlayerHonorDataManager.GetInstance().GetLevelDataByHonorValue(honorValue);
		}

		private PlayerHonorData GetGodDataByValue(int value)
		{
			return PlayerHonorDataManager.GetInstance().GetGodDataByValue(value);
		}

		private PlayerHonorData GetLadderDataByValue(int value)
		{
			return PlayerHonorDataManager.GetInstance().GetLadderDataByValue(value);
		}

		/// <summary>
		/// Returns 0 when no data matches the value.
		/// </summary>
		private int GetZoneLevelByHonorValue(int honorValue)
		{
			PlayerHonorData data = GetHonorDataByHonorValue(honorValue);
			if(data != null)
			{
				return data.ZoneLevel;
			}
			return 0;
		}

		private bool IsKing()
		{
			bool b = false;
			// True once the live honor value reaches the MinLimitation of the max level's data.
			if(UserData.GetInstance().charHonorValue >= PlayerHonorDataManager.GetInstance().GetLevelData(PlayerHonorDataManager.GetInstance().MaxLevel).MinLimitation)
			{
				b = true;
			}
			else
			{
				b = false;
			}
			return b;
		}

		/// <summary>
		/// Moves to the block start of level, adds nextStar - 1 and adds 3 per nextLevel step, then
		/// clamps: values above maxLevel return maxLevel and negative values return 0.
		/// </summary>
		public static int GetHonorLevel(int level, int nextLevel, int nextStar, int maxLevel)
		{
			int nowStar = GetFirstStarLevel(level);
			int value = nowStar + (nextStar - 1) + 3 * nextLevel;
			if(value >= 0 && value <= maxLevel)
			{
				return value;
			}
			else if(value > maxLevel)
			{
				return maxLevel;
			}
			return 0;
		}

		/// <summary>
		/// Rounds down to a multiple of three, for example 7 gives 6 and 9 gives 9.
		/// </summary>
		public static int GetFirstStarLevel(int level)
		{
			int starNumber = 3;
			return (level - level % starNumber);
		}

		/// <summary>
		/// Returns an empty string when the image id is not found.
		/// </summary>
		public static string GetMedalIconName(PlayerRankTypeDefine type, int iconId)
		{
			string icon = string.Empty;
			HonorImageData data = null;
			if(HonorDataImageManager.GetInstance().GetImageDateByID(iconId, ref data))
			{
				icon = data.MedalImageName;
			}
			return icon;
		}

		/// <summary>
		/// 初始化用户信息
		/// </summary>
		/// <param name="param"></param>
		private void OnInitUserInfo(object param)
		{
			// The cast requires a string param. The re-initialization runs only while the panel is
			// shown, only when the name contains the text UIHelper returns for id 239, and only
			// once per instance.
			string controlName = (string)param;

			if(controlName.Contains(UIHelper.getString(239)) && IsShow && !mIsOnce)
			{
				InitStaticData();
				InitShow();
				mIsOnce = true;
			}
		}

		/// <summary>
		/// 点击切换按钮
		/// </summary>
		/// <param name="go"></param>
		private void OnClickSwitchType(GameObject go)
		{
			// Honor toggles to Ladder, while God and Ladder toggle to Honor, so God is reached
			// only through GetRankType.
			if(currentType == PlayerRankTypeDefine.Honor)
			{
				SwitchType(PlayerRankTypeDefine.Ladder, true);
			}
			else if(currentType == PlayerRankTypeDefine.God)
			{
				SwitchType(PlayerRankTypeDefine.Honor, true);
			}
			else if(currentType == PlayerRankTypeDefine.Ladder)
			{
				SwitchType(PlayerRankTypeDefine.Honor, true);
			}

			// Locks the button and enables the blocker until DelayOpenSwitchButton runs one second
			// later.
			mSwitchCollider.enabled = false;
			mBlockCollider.enabled = true;

			// StartCoroutine can only start a coroutine on an active GameObject, so the unlock is
			// scheduled only in that case.
			if(gameObject.activeSelf)
			{
				StartCoroutine("DelayOpenSwitchButton", 1f);
			}
		}
	}
}
