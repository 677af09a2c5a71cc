/*
 * Shows the player's battle gold and the observer viewer count in the battle UI. Gold changes
 * arrive from LevelEventManager only between battle start and BATTLE_END. They feed a
 * FollowTargetValue action on the gold label, a static copy readable through CurOwnedMoney, and a
 * light effect on large gains. Viewer-count events run add or subtract animations, and shop open
 * and close events play the hide animation forward or backward. Awake copies references from an
 * XDataBattleGoldDisplay component before Start wires the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
	using Assets.Scripts.LevelScript.LevelUtility;
	using GameLogic.UILogic;
	using UILogic = GameLogic.UILogic;
	using Assets.Scripts.LevelScript.LevelConfig;

	public class BattleGoldDisplay : UnityEngine.MonoBehaviour
	{

		private const string addCountAnimation = "ViewerNumAnim_Plus";
		private const string subCounAnimation = "ViewerNumAnim_minus";
		private const string HideAnim = "HideGoldDisplay";
		private const string LightEffectAnim = "jinbiguang";
		/// <summary>
		/// A gain must exceed this to play the light effect. For example, 100 → 115 (a gain of 15)
		/// plays it, but 100 → 110 (a gain of 10) does not.
		/// </summary>
		private const int moneyChangeValue = 10;

		public UILabel lbBattleGold;
		public Animation mainAnim;


		private UILabel currentLooKCount;
		private UILabel changeLooKCount;
		private Animation m_animation;

		/// <summary>
		/// Last viewer count animated. Each animation coroutine overwrites it before waiting, so
		/// the next event compares with the new count.
		/// </summary>
		private int currentCount;

		private FollowTargetValue _followTargetAction;
		/// <summary>
		/// Static, so it holds the latest gold value from any instance; nothing here resets it
		/// between battles.
		/// </summary>
		private static int _curOwnedMoney = 0;
		public static int CurOwnedMoney{
			get{
				return _curOwnedMoney;
			}
		}

		void Start()
		{
			// lbBattleGold is filled in Awake, so the action is fetched here in Start.
			_followTargetAction = UILabelBaseAction.GetAction<FollowTargetValue>(this.lbBattleGold);

			if (this.currentLooKCount)
			{
				this.currentLooKCount.text = "0";
			}

			this.InitListeners();
		}

		void OnDestroy()
		{
			this.RemoveListeners();
		}

		private void InitListeners()
		{
			UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, OnShowShopPanel);	
			UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, OnHideShopPanel);	
			UILogicManager.GetInstance().AddEventListener(UILogic.UILogicEventDefine.EUILogicEvent.OBSERVER_LOOK_COUNT, this.OnCurrentLookCountChange);
			selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
			LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, OnBattleEnd);

		}

		private void RemoveListeners()
		{
			UILogicManager.GetInstance().RemoveEventListener(UILogic.UILogicEventDefine.EUILogicEvent.OBSERVER_LOOK_COUNT, this.OnCurrentLookCountChange);
			UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, OnShowShopPanel);	
			UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, OnHideShopPanel);	
			LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_END, OnBattleEnd);
			selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
		}

		private void _OnBattleStartStateChanged(bool cur, bool last)
		{
			if(cur == true)
			{
				// The battle-start listener removes itself on the first start, so the gold
				// subscription is made once; OnBattleEnd drops it again.
				selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
				LevelEventManager.GetInstance().AddBattleGoldListener(this.OnBattleGoldChanged);
			}
		}

		private void OnBattleEnd(System.Object raiser, EventArgs e)
		{
			LevelEventManager.GetInstance().RemoveBattleGoldListener(this.OnBattleGoldChanged);
		}

		private void OnCurrentLookCountChange(object obj)
		{
			// Stopping running coroutines means only the newest count animates. The payload must
			// be a boxed int, and equal counts take the subtract path.
			this.StopAllCoroutines();

			int count = (int)obj;

			if (count > this.currentCount)
			{
				this.StartCoroutine(this.showAddCountAnimation(count));
			}
			else
			{
				this.StartCoroutine(this.showSubCountAnimation(count));
			}
		}

		IEnumerator showAddCountAnimation(int count)
		{
			if (this.currentLooKCount)
			{
                float time = m_animation[addCountAnimation].length;
				// currentCount holds the previous viewer count, so these differences are taken
				// against it.
				int change = count - currentCount;
				this.changeLooKCount.text = (currentCount - count).ToString();
				currentCount = count;
				m_animation.Play(addCountAnimation);
				yield return new WaitForSeconds(time);

                // The label is checked again after the wait, since its object may have been
                // destroyed in the meantime.
                if (this.currentLooKCount)
				{
					this.currentLooKCount.text = count.ToString();
				}

				this.changeLooKCount.text = change.ToString();
			}
		}

		IEnumerator showSubCountAnimation(int count)
		{
			if (this.currentLooKCount)
			{
                float time = m_animation[subCounAnimation].length;
				// Example: a change from 10 to 7 shows -3 during the animation, then 7 once it
				// finishes.
				this.changeLooKCount.text = (count - currentCount).ToString();
				currentCount = count;
				m_animation.Play(subCounAnimation);
				yield return new WaitForSeconds(time);
				this.currentLooKCount.text = count.ToString();
			}

		}

		bool firstChange = true;

		private void OnBattleGoldChanged(int cur, int last)
		{
			// The first change passes its value to InitValue before any target is set; later
			// changes only move the target.
			if (firstChange)
			{
				_followTargetAction.InitValue(cur);
				firstChange = false;
			}
			_followTargetAction.TargetValue = cur;
			_curOwnedMoney = cur;

			if (cur - last > moneyChangeValue)
			{
				this.ShowLightEffect();
			}
		}

		void OnShowShopPanel(object param)
		{
			// Opening the shop plays HideAnim forward from its start; OnHideShopPanel plays the
			// same clip backward from its end to undo it.
			if (this.mainAnim != null && this.mainAnim[HideAnim] != null)
			{
				this.mainAnim[HideAnim].time = 0;
				this.mainAnim[HideAnim].speed = 1;
				this.mainAnim.Play(HideAnim);
			}
		}

		void OnHideShopPanel(object param)
		{
			if (this.mainAnim != null && this.mainAnim[HideAnim] != null)
			{
				this.mainAnim[HideAnim].time = this.mainAnim[HideAnim].length;
				this.mainAnim[HideAnim].speed = -1;
				this.mainAnim.Play(HideAnim);
			}
		}

		void ShowLightEffect()
		{
			if (this.mainAnim != null && this.mainAnim[LightEffectAnim] != null)
			{
				// The light effect is skipped while mainAnim is playing any clip, including the
				// hide animation.
				if (this.mainAnim.isPlaying)
				{
					return;
				}
				this.mainAnim.Play(LightEffectAnim);
			}
		}

        private void Awake()
        {
            // Awake runs before Start, so the copied references are in place when Start fetches
            // the action and wires the listeners.
            XDataBattleGoldDisplay mXDataBattleGoldDisplay = this.GetComponent<XDataBattleGoldDisplay>();
            if (mXDataBattleGoldDisplay != null)
            {
                this.enabled = mXDataBattleGoldDisplay.enabled;
                this.lbBattleGold = mXDataBattleGoldDisplay.lbBattleGold;
                this.mainAnim = mXDataBattleGoldDisplay.mainAnim;
                this.currentLooKCount = mXDataBattleGoldDisplay.currentLooKCount;
                this.changeLooKCount = mXDataBattleGoldDisplay.changeLooKCount;
                this.m_animation = mXDataBattleGoldDisplay.m_animation;
            }
        }
	}
}
