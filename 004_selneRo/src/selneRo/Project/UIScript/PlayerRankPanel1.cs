/*
 * Shows the player's honor rank panel: up to five rank slots around the current level, plus an
 * animation chosen by comparing the honor value last seen with the current one. PlayerRankManager
 * keeps that last-seen value and its level data in static properties. GetPlayerRankChangeType
 * classifies the difference as a RankChangeType and then refreshes the snapshot, so each change is
 * reported once. On Show, or on an attribute sync event, the panel fills the slots in _SetInfo,
 * picks Start, Switch or King, and for Start maps the change type to medal and star textures plus
 * one clip or a queue of Animation clips. Honor levels are handled in groups of three throughout.
 */
using UnityEngine;
using System.Collections;
using System;
using selneRo;
using selneRo.DataManager.HonorData;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public class PlayerRankPanel1 : NGUIBasePanel
	{
		public PlayerRankItem1[] Items;

		public string StartAnim = "RankAnimation";
		public string SwitchAnim = "RankAnimation2";
		public string PromotionAnim = "RankBreachAnimation";
		public string UpgradeAnim = "RankMedalAnimation";
		public string Upgrade2Anim = "RankMedalAnimation2";
		public string PromotionKingsAnim = "RankBreachAnimation2";
		public string KingsAnim = "RankAnimation3";
		
		private int nextLevel = 0;

		private Animation mAnimation = null;

		protected override void Awake()
		{
			XDataPlayerRankPanel1 data = GetComponent<XDataPlayerRankPanel1>();
			if (data != null)
			{
				enabled = data.enabled;
				// Items is rebuilt from the data component; a null entry stays null, and every
				// other entry gains a PlayerRankItem1 if it lacks one. The clip names then replace
				// the inspector defaults.
				Items = new PlayerRankItem1[data.Items.Length];
				for(int i = 0; i < data.Items.Length; i++)
				{
					if (data.Items[i] != null)
					{
						Items[i] = data.Items[i].gameObject.GetComponent<PlayerRankItem1>();
						if(Items[i] == null)
						{
							Items[i] = data.Items[i].gameObject.AddComponent<PlayerRankItem1>();
						}
					}
				}
				StartAnim = data.StartAnim;
				SwitchAnim = data.SwitchAnim;
				PromotionAnim = data.PromotionAnim;
				UpgradeAnim = data.UpgradeAnim;
				Upgrade2Anim = data.Upgrade2Anim;
				PromotionKingsAnim = data.PromotionKingsAnim;
				KingsAnim = data.KingsAnim;
			}
			
			base.Awake();

			_Init();
		}

		public override void Show()
		{
			// The first Show takes a snapshot of the current honor, so if nothing has changed the
			// coroutine picks Switch or King rather than a change animation.
			if (PlayerRankManager.CurrentHonorData == null)
			{
				PlayerRankManager.Instance.Initialization();
			}
			
			base.Show();
			
			StartCoroutine("_InitWhenShow");
		}

		public override bool Hide()
		{
			return base.Hide ();
		}

		/// <summary>
		/// Static, so it is shared by all panels; it becomes true once any panel's _Init has run.
		/// </summary>
		static bool _bInit = false;
		
		IEnumerator _InitWhenShow()
		{
			// Waits one frame only if no panel has finished _Init yet.
			if (!_bInit)
			{
				yield return new WaitForEndOfFrame();
			}
		
			_SetInfo ();

			PlayerRankManager.RankState state = PlayerRankManager.RankState.Start;

			// A value that differs from the snapshot means honor changed since it was taken, so
			// the change animation plays; otherwise the idle clip for king or non-king is used.
			if(PlayerRankManager.CurrentHonorValue != UserData.GetInstance().charHonorValue)
			{
				state = PlayerRankManager.RankState.Start;
			}
			else
			{
				if(_IsKing())
				{
					state = PlayerRankManager.RankState.King;
				}
				else
				{
					state = PlayerRankManager.RankState.Switch;
				}
			}
			
			PlayAnimation(state);
		}

		bool _IsKing()
		{
		   bool bKing = false;
			// King means the current honor value reaches the minimum of the highest level.
			if(UserData.GetInstance().charHonorValue >=PlayerHonorDataManager.GetInstance().GetLevelData(PlayerHonorDataManager.GetInstance().MaxLevel).MinLimitation)
			{
				bKing = true;
			}
			else
			{
				bKing = false;
			}
			return bKing;
		}

		public void PlayAnimation(PlayerRankManager.RankState state)
		{
			if (state == PlayerRankManager.RankState.Start)
			{
				// The Start path consumes the change, because GetPlayerRankChangeType also updates
				// the snapshot.
				PlayerRankManager.RankChangeType type = PlayerRankManager.Instance.GetPlayerRankChangeType();

				PlayEffectAnimation(type);
			}
			else if(state == PlayerRankManager.RankState.Switch)
			{
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, SwitchAnim,true);
			}
			else if(state == PlayerRankManager.RankState.King)
			{
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, KingsAnim,true);
			}
		}
	
		void PlayEffectAnimation(PlayerRankManager.RankChangeType type)
		{
			switch(type)
			{
			// No change, a level drop and a zone drop all play the plain start clip.
			case PlayerRankManager.RankChangeType.None:
			case PlayerRankManager.RankChangeType.Degrade:
			case PlayerRankManager.RankChangeType.Downfall:
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, StartAnim,true);
				break;

			case PlayerRankManager.RankChangeType.Upgrade:
				// Upgrades load the new level's medal and star textures before their clip plays.
				_SetUpgradeInfo(_GetIconId());
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, UpgradeAnim,true);
				break;

			case PlayerRankManager.RankChangeType.Upgrade2:
				_SetUpgradeInfo(_GetIconId());
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, Upgrade2Anim, true);
				break;

			case PlayerRankManager.RankChangeType.Promotion:
				_SetPromotion();
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, PromotionAnim, true);
				break;

			case PlayerRankManager.RankChangeType.Promotion_Upgrade:
				_SetPromotion();
				_SetUpgradeInfo(_GetIconId());
				// Loads both the previous-zone medal and the new textures, then queues the
				// promotion clip ahead of the upgrade clip.
				UIAnimationHelper.Instance.PlayAnimationQueue(mAnimation, 1f, new string[]{PromotionAnim,UpgradeAnim});
				break;

			case PlayerRankManager.RankChangeType.PromotionKings:
				_SetPromotion();
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, PromotionKingsAnim,true);
				break;

			case PlayerRankManager.RankChangeType.DefaultKings:
				UIAnimationHelper.Instance.PlayAnimation(mAnimation, KingsAnim,true);
				break;
			}
		}

		void _SetInfo()
		{
			// Items must hold at least one entry, since the last one is read directly.
			int _num = Items.Length;
			PlayerHonorData data = PlayerRankManager.Instance.GetCurrentHonorData();
			// The last slot is hidden for the two levels just below MaxLevel, shown at lower
			// levels, and left as it is at MaxLevel; with MaxLevel 20, levels 18 and 19 hide it
			// and 17 or lower shows it.
			if (data.HonorLevel > PlayerHonorDataManager.GetInstance().MaxLevel - 3)
			{
				if (data.HonorLevel < PlayerHonorDataManager.GetInstance().MaxLevel)
				{
					GameObject preGo = Items[_num - 1].gameObject;
					if (preGo != null && preGo.activeSelf)
					{
						preGo.SetActive(false);
					}
				}
			}
			else
			{
				GameObject preGo = Items[_num - 1].gameObject;
				if (preGo != null && !preGo.activeSelf)
				{
					preGo.SetActive(true);
				}
			}

			for(int i = 0; i < _num; i++)
			{
				// Slots 0 to 2 show the three levels of the current group; for level 7 the first
				// is 6, giving 6, 7 and 8.
				if(i < 3)
				{
					int level = _GetFirstHonorLevel(data.HonorLevel) + i;
					PlayerHonorData data2 = PlayerHonorDataManager.GetInstance().GetLevelData(level);
					Items[i].UpdateInfo(data2);
				}
				else if(i ==3)
				{
					// Slot 3 shows the first level of the next group (9 for level 7) and slot 4
					// the group after that (12), each capped at MaxLevel. Both are updated through
					// SendMessage, so an item without a receiver is skipped quietly; slots past 4
					// are not touched.
					nextLevel = PlayerRankManager.Instance.GetHonorLevelOfNextZoneLevel(data.HonorLevel);
					
					PlayerHonorData data3 = PlayerHonorDataManager.GetInstance().GetLevelData(nextLevel);
					
					Items[i].SendMessage("UpdateInfo",data3, SendMessageOptions.DontRequireReceiver);
				}
				else if (i == 4)
				{
					int level = PlayerRankManager.Instance.GetHonorLevelOfNextZoneLevel(nextLevel);
					PlayerHonorData data4 = PlayerHonorDataManager.GetInstance().GetLevelData(level);
					Items[i].SendMessage("UpdateInfo", data4, SendMessageOptions.DontRequireReceiver);
				}
			}
		}


		UITexture _medalTexture = null;
		UITexture _starTexture0 = null;
		UITexture _starTexture1 = null;
		UITexture _starTexture2 = null;
		UITexture _preMedalTexture = null;
		void _Init()
		{
			// Components are found before _bInit is set, since _InitWhenShow reads it to decide
			// whether to wait.
			_InitComponent();
			
			_InitListener();
			
			_bInit = true;
		}
		
		void _InitComponent()
		{
			Transform trans = transform;
			// These paths must exist under the panel, because GetComponent is called on each Find
			// result directly.
			_medalTexture = trans.Find("Rank/Medal_1/Medal/HonorMedal").GetComponent<UITexture>();
			_starTexture0 = trans.Find("Rank/Medal_1/Medal/Rank_Star").GetComponent<UITexture>();
			_starTexture1 = trans.Find("Rank/Medal_1/Medal/Rank_Star_2").GetComponent<UITexture>();
			_starTexture2 = trans.Find("Rank/Medal_1/Medal/Rank_Star_3").GetComponent<UITexture>();
			_preMedalTexture = trans.Find("Rank/Medal/Medal/HonorMedal").GetComponent<UITexture>();
			// The legacy Animation component on Rank plays every clip named above.
			mAnimation = trans.Find("Rank").animation;
		}
		
		void _InitListener()
		{
			TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.SyncAttribute,_UpdateUserInfo);
		}
		
		void _RemoveListener()
		{
			TSingleton<GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.SyncAttribute, _UpdateUserInfo);
		}
		
		void _UpdateUserInfo(object param)
		{
			string type = (string)param;
			// Reacts only to sync messages whose text contains UI string 239, only while the panel
			// is shown, and only once per panel. Initialization first resets the snapshot to the
			// current value, so the rerun coroutine shows Switch or King.
			if(type.Contains(UIHelper.getString(239)) && IsShow && !bOnce)
			{
				PlayerRankManager.Instance.Initialization();
				StartCoroutine(_InitWhenShow());
				bOnce = true;
			}
		}

		bool bOnce = false;

		protected override void OnDestroy()
		{
			// Releases cached honor images and the event registration before the base teardown.
			HonorImageManager.Instance.Dispose();
			_RemoveListener();
			base.OnDestroy();
		}
		
		void _SetUpgradeInfo(int iconId)
		{					
			string medalName = string.Empty;
			string starName = string.Empty;
			
			HonorImageData data = null;
			// If the icon id has no image data nothing changes; otherwise all three star slots get
			// the same star texture.
			if (TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(iconId, ref data))
			{					
				medalName = data.MedalImageName;
				starName = data.StarImageName;
				
				if (_medalTexture != null)
				{
					_medalTexture.mainTexture = HonorImageManager.Instance.GetHonorMedelTexture(medalName);
				}
				
				if (_starTexture0 != null)
				{
					_starTexture0.mainTexture = HonorImageManager.Instance.GetHonorStarTexture(starName);
				}	
				
				if (_starTexture1 != null)
				{
					_starTexture1.mainTexture = HonorImageManager.Instance.GetHonorStarTexture(starName);	
				}
				
				if (_starTexture2 != null)
				{
					_starTexture2.mainTexture = HonorImageManager.Instance.GetHonorStarTexture(starName);
				}							
			}	
		}
		
		void _SetPromotion()
		{
			// Sets the old-medal slot to the icon of the previous group's first level; an Icon
			// that is not an integer leaves it unchanged.
			PlayerHonorData preData = PlayerHonorDataManager.GetInstance().GetLevelData(_GetHonorLevelOfPreZoneLevel(PlayerRankManager.Instance.GetCurrentHonorData().HonorLevel));
			if(preData != null && _preMedalTexture != null)
			{
				int id = 0;
				if(int.TryParse(preData.Icon, out id))
				{
					_preMedalTexture.mainTexture = HonorImageManager.Instance.GetHonorMedelTexture(_GetIconName(id));
				}
			}
		}
		
		int _GetIconId()
		{
			int iconId = 0;
			// TryParse leaves 0 when Icon is not an integer.
			int.TryParse(PlayerRankManager.Instance.GetCurrentHonorData().Icon,out iconId);
			return iconId;
		}
		
		int _GetFirstHonorLevel(int iHonorLevel)
		{
			int firstLevel = 0;
			// Rounds down to the first level of its group of three; for 7, 7 % 3 = 1 gives 6.
			int temp = iHonorLevel % 3;
			firstLevel = iHonorLevel - temp;
			return firstLevel;
		}
		
		int _GetHonorLevelOfPreZoneLevel(int iHonorLevel)
		{
			int prelevel = 0;
			int temp = iHonorLevel % 3;
			// First level of the previous group; 7 gives 7 - (3 + 1) = 3, while levels 0 to 2 go
			// negative and clamp to 0.
			prelevel = iHonorLevel - (3 + temp);
			if(prelevel <0)
			{
				prelevel = 0;
			}
			return prelevel;
		}
		
		string _GetIconName(int iconID)
		{
			// Returns an empty name when no image data matches the id.
			string iconName = string.Empty;
			HonorImageData data = null;
			if ( TSingleton<HonorDataImageManager>.GetInstance().GetImageDateByID(iconID, ref data))
			{					
				iconName = data.MedalImageName;
			}
			return iconName;
		}
	}

	public class PlayerRankManager
	{
		public enum RankState
		{
			Start = 0,
			Switch,
			King,
		}
		public enum RankChangeType
		{
			None = 0,			
			Upgrade,
			Upgrade2,
			Degrade,	
			Promotion,
			Promotion_Upgrade,
			Downfall,
			PromotionKings,
			DefaultKings,
		}

		/// <summary>
		/// Created together with the type; the check in Instance recreates it if the field is ever
		/// null.
		/// </summary>
		private static PlayerRankManager _instance = new PlayerRankManager();
		public static PlayerRankManager Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new PlayerRankManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Static snapshot of the level data and honor value last seen; GetPlayerRankChangeType
		/// compares against it and then overwrites it.
		/// </summary>
		public static PlayerHonorData CurrentHonorData{get;internal set;}
		public static int CurrentHonorValue{get;set;}
		public  PlayerHonorData GetCurrentHonorData()
		{
			PlayerHonorData temp = null;
			// Null when no level data matches the current honor value.
			PlayerHonorData data = cybeZo.TSingleton<PlayerHonorDataManager>.GetInstance().GetLevelDataByHonorValue(UserData.GetInstance().charHonorValue);
			if(data != null)
			{
				temp = data;
			}			
			return temp;
		}

		public RankState CurrentRankState{get;internal set;}

		public void Initialization()
		{
			CurrentHonorData = GetCurrentHonorData();
			CurrentHonorValue = UserData.GetInstance().charHonorValue;
		}

		public RankChangeType GetPlayerRankChangeType()
		{
			RankChangeType type = RankChangeType.None;
			// Honor fell: a ZoneLevel drop outranks a HonorLevel drop, and a player still at the
			// king threshold replays the king clip.
			if(CurrentHonorValue > UserData.GetInstance().charHonorValue)// 荣誉值下降
			{
				if(CurrentHonorData.ZoneLevel > GetCurrentHonorData().ZoneLevel)// 大分区下降
				{
					type = RankChangeType.Downfall;
				}
				else if(CurrentHonorData.HonorLevel > GetCurrentHonorData().HonorLevel)// 段位下降
				{
					type = RankChangeType.Degrade;
				}
                else if(UserData.GetInstance().charHonorValue >=PlayerHonorDataManager.GetInstance().GetLevelData(PlayerHonorDataManager.GetInstance().MaxLevel).MinLimitation)//再次显示系统王者,继续播放王者动画
                {
                    type = RankChangeType.DefaultKings;
                }
                else
                {
                    type = RankChangeType.None;
                }
			}
			else if(CurrentHonorValue < UserData.GetInstance().charHonorValue)// 荣誉值上升
			{
				// Honor rose into a higher ZoneLevel, unless the snapshot was already MaxLevel.
				// Landing above the group's first level (level 7, where 7 % 3 + 1 = 2) gives
				// Promotion_Upgrade. Landing on MaxLevel gives PromotionKings, or DefaultKings
				// when the snapshot value was 0; anything else gives Promotion.
				if(CurrentHonorData.HonorLevel != PlayerHonorDataManager.GetInstance().MaxLevel &&  CurrentHonorData.ZoneLevel < GetCurrentHonorData().ZoneLevel)// 大分区上升
				{
					if(GetRankLevel(GetCurrentHonorData().HonorLevel) > 1)
					{
						type = RankChangeType.Promotion_Upgrade;
					}
					else
					{
						if(GetCurrentHonorData().HonorLevel == PlayerHonorDataManager.GetInstance().MaxLevel)
						{
							if(CurrentHonorValue == 0)// 当第一次玩游戏的时候,读到的是满值
							{
								type = RankChangeType.DefaultKings;
							}
							else
							{
								type = RankChangeType.PromotionKings;
							}
						}
						else
						{
							type = RankChangeType.Promotion;
						}
					}
				}
				else if(CurrentHonorData.HonorLevel < GetCurrentHonorData().HonorLevel)// 段位上升
				{

					// Rise within the zone: reaching MaxLevel gives PromotionKings, the second
					// slot of a group (4, where 4 % 3 + 1 = 2) gives Upgrade and the third slot
					// (5) gives Upgrade2; a first slot leaves None.
					if(GetCurrentHonorData().HonorLevel == PlayerHonorDataManager.GetInstance().MaxLevel)
					{
						type = RankChangeType.PromotionKings;
					}
					else
					{
						if(GetCurrentHonorData().HonorLevel % 3 + 1 == 2)
						{
							type = RankChangeType.Upgrade;
						}
						else if(GetCurrentHonorData().HonorLevel % 3 + 1 == 3)
						{
							type = RankChangeType.Upgrade2;
						}	
					}					
				}
                else if(UserData.GetInstance().charHonorValue >=PlayerHonorDataManager.GetInstance().GetLevelData(PlayerHonorDataManager.GetInstance().MaxLevel).MinLimitation)//再次显示系统王者,继续播放王者动画
                {
                    type = RankChangeType.DefaultKings;
                }
                else
                {
                    type = RankChangeType.None;
                }
			}
			else//荣誉值无变化
			{
				// Unchanged honor plays the king clip at the king threshold and the start clip
				// otherwise.
				if(UserData.GetInstance().charHonorValue >=PlayerHonorDataManager.GetInstance().GetLevelData(PlayerHonorDataManager.GetInstance().MaxLevel).MinLimitation)//再次显示系统王者,继续播放王者动画
				{
					type = RankChangeType.DefaultKings;
				}
				else
				{
					type = RankChangeType.None;
				}			
			}

			// Refreshing the snapshot means a second call with no further change reports only None
			// or DefaultKings.
			CurrentHonorData = GetCurrentHonorData();
			CurrentHonorValue = UserData.GetInstance().charHonorValue;

			return type;
		}
		
		public int GetRankLevel(int iHonorLevel)
		{
			int level = 0;
			// Position 1 to 3 of a level within its group; 7 gives 2.
			int temp = iHonorLevel % 3 ;
			level = temp + 1;
			return level;
		}
		
		public int GetHonorLevelOfNextZoneLevel(int iHonorLevel)
		{
			int nextlevel = 0;
			int temp = iHonorLevel % 3 ;
			// First level of the next group; 7 gives 7 + 3 - 1 = 9, capped at MaxLevel.
			nextlevel = iHonorLevel + 3 - temp;
			if(nextlevel > PlayerHonorDataManager.GetInstance().MaxLevel)
			{
				nextlevel = PlayerHonorDataManager.GetInstance().MaxLevel;
			}
			return nextlevel;
		}
		
	}

}
