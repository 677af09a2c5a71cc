/*
 * Hero management screen: it shows the current hero's picture, name, rarity and star level, lets
 * the player swipe between heroes, and switches sub-pages with the left buttons. Awake copies the
 * scene references from XDataHeroManagePanel and then runs Initialize, which wires the return
 * button, the left buttons and the drag area, and subscribes to HeroManagePageStateMgr to move the
 * highlight. The hero shown is HeroManagePageMgr's CurShowHeroID. Show and a swipe both load that
 * hero's level data before calling ShowHero. Escape acts as the return button while ThirdPtfMgr
 * reports back-key support for this instance, which Show registers and Hide resets.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Timers;
using ProtoTable;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using galvaTra.Audio;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.DataManager.HeroSkins;

namespace selneRo.Project.UIScript
{
	/// <summary>
	/// 英雄管理界面
	/// </summary>
	public class HeroManagePanel : NGUIBasePanel
	{
		/// <summary>
		/// Checked every frame. Releasing Escape leads to the same place as the return button.
		/// </summary>
		void Update()
		{
			if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
			{
				if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
				{
					OnClickReturn(null);
				}
			}
		}

		public override void Show()
		{
			// Registers this instance for back-key checks so Update responds to Escape. Hide
			// undoes this.
			ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
			base.Show();
			// Level data for the current hero is loaded before ShowHero draws it.
			cybeZo.TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID, false);
			ShowHero(cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID);
		}

		public override bool Hide()
		{
			ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
			return base.Hide();
		}

        // 显示整个右部面板
        public void ShowRightPanel()
        {
            // objRightPanel is taken from the data component in Awake.
            objRightPanel.SetActive(true);
        }

        // 隐藏整个右部面板
        public void HideRightPanel()
        {
            objRightPanel.SetActive(false);
        }

        /// <summary>
        /// References are copied before base.Awake and Initialize, so InitComponent and
        /// InitButtonEvent see them.
        /// </summary>
        protected override void Awake()
        {
            // 主菜单面板中的
            var script = GetComponent<XDataHeroManagePanel>();
            if (script != null)
            {
                this.enabled = script.enabled;
                this.texHeroPicture = script.texHeroPicture;
                this.lbHeroName = script.lbHeroName;
                this.texRareLevel = script.texRareLevel;
                this.objStarNum = script.objStarNum;

                // Rebuilt with one entry per data highlight, keeping null slots, so entry i still
                // lines up with page state i + 1 in SetHighlight.
                highlights.Clear();
                for (int i = 0; i < script.highlights.Count; i++)
                {
                    CommonHighLight light = null;
                    if (null != script.highlights[i])
                    {
                        light = script.highlights[i].GetComponent<CommonHighLight>();
                    }
                    highlights.Add(light);
                }

                this.leftButtons = script.leftButtons;
                this.objRightPanel = script.objRightPanel;
            }

			base.Awake();

			// Initialize is run from Awake here, after base.Awake.
			Initialize();
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitComponent();

            InitButtonEvent();

            InitEvent();
        }

        private void InitComponent()
        {
			if (texRareLevel != null)
			{
				// Looked up once and used by ShowHero to resize the rarity texture after it is
				// swapped.
				mLvSize = texRareLevel.cachedGameObject.GetComponent<UIWidgetSize>();
			}
        }

        private void InitButtonEvent()
        {
			//返回按钮
			var tempTransform = _cachedTransform.Find("Anchor_TopRight/Button_Return");
            // The return button and Escape share OnClickReturn, which always changes to the game
            // hall.
            UIEventListener.Get(tempTransform.gameObject).onClick = OnClickReturn;

			if(leftButtons != null)
			{
				for (int i = 0; i < leftButtons.Count; i++)
				{
					if (leftButtons[i])
					{
						// All left buttons share one handler, which tells them apart by their
						// GameObject name.
						UIEventListener.Get(leftButtons[i]).onClick = OnClickLeftButtons;
					}
				}
			}

            // drag
            tempTransform = objRightPanel.transform.Find("HeroDesc");
            // Releasing a drag on the hero description swipes heroes. Without that child object
            // there is no swipe.
            if (tempTransform != null)
            {
                UITools.OnDragEndButton(tempTransform.gameObject, OnDragEndHero);
            }
        }

        private void InitEvent()
        {
            TSingleton<HeroManagePageStateMgr>.GetInstance().CurrentStateNotifier.AddListener(OnPageStateChanged);
        }

        private void RemoveEvent()
        {
            TSingleton<HeroManagePageStateMgr>.GetInstance().CurrentStateNotifier.RemoveListener(OnPageStateChanged);
        }
        
        protected override void OnDestroy()
        {
            // The state listener is removed before base teardown so the notifier no longer calls
            // into this panel.
            RemoveEvent();

            base.OnDestroy();
        }

        /// <summary>
        /// 返回游戏大厅
        /// </summary>
        /// <param name="go"></param>
        private void OnClickReturn(GameObject go)
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.GameHall);
        }

        /// <summary>
        /// 左按钮点击
        /// </summary>
        /// <param name="go"></param>
        private void OnClickLeftButtons(GameObject go)
        {
            int buttonIndex = 0;
            // The button's name must parse as an integer. A click on a button with any other name
            // is ignored.
            if (!int.TryParse(go.name, out buttonIndex))
            {
                return;
            }

            // The button index plus one gives the page state, so a button named "0" selects state
            // 1. SetHighlight subtracts one to undo the same mapping.
            HeroManagePageState state = (HeroManagePageState)(buttonIndex + 1);
            TSingleton<HeroManagePageStateMgr>.GetInstance().ChangeState(state);
        }

        // 滑动英雄
        private void OnDragEndHero(GameObject go, Vector2 delta)
        {
            // A leftward drag (negative x) moves to the next hero and a rightward drag to the
            // previous one. A drag with zero x does nothing.
            if (delta.x < 0)
            {
                ShowPreOrNextHero(cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID, false);
            }
            else if (delta.x > 0)
            {
                ShowPreOrNextHero(cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID, true);
            }
        }

        private void ShowPreOrNextHero(int curHeroId, bool bPre)
        {
            // HeroStarPanel is fetched lazily and cached. It decides which hero comes before or
            // after the current one.
            if(mStarPanel == null)
            {
                mStarPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<HeroStarPanel>();
            }
            if (mStarPanel != null)
            {
                int newheroID = mStarPanel.GetPreOrNextHero(curHeroId, bPre);
                // An ID of zero or less means there is no neighbour, so nothing changes and no
                // sound plays.
                if (newheroID > 0)
                {
                    // audio
                    if (bPre)
                    {
                        // Each direction plays its own fixed audio ID.
                        cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(2007);
                    }
                    else
                    {
                        cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(2008);
                    }

                    // The manager's current hero is updated first, so the level load and the
                    // redraw both read the new hero.
                    TSingleton<HeroManagePageMgr>.GetInstance().SetShowHero(newheroID);
                    cybeZo.TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID, false);
                    ShowHero(cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID);
                }
            }
        }

        private void ShowHero(int heroRoleId)
        {
            // With no display info the method returns early, and the previous hero's picture, name
            // and stars stay on screen.
            var data = cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().GetHeroDisplayInfo(heroRoleId);
            if (data == null)
            {
                return;
            }

            // The texture arrives through a callback, so the null check on texHeroPicture is made
            // when the callback runs.
            HeroPictureManager.Instance.GetHeroDefaultSkin(heroRoleId, delegate(Texture2D tex)
            {
                if (texHeroPicture != null)
                {
                    texHeroPicture.mainTexture = tex;
                }
            });

            if (lbHeroName)
            {
                lbHeroName.text = data.heroName;
            }

            if (texRareLevel)
            {
                texRareLevel.mainTexture = TextureResMgr.Instance.GetStoreRareLevelTex(RareLevelTextureType.Hero, data.rareLevel);
            }
            if(mLvSize != null)
            {
				// The rarity widget is resized after its texture changes.
				mLvSize.AdjustSize();
			}

            // The star count is 1-based, and only the matching object is shown. Three stars turn
            // on objStarNum[2] and hide the rest. A count of 0, or one above the array length,
            // hides them all.
            int starNum = data.starNum - 1;
            if(objStarNum != null)
            {
                for (int i = 0; i < objStarNum.Length; i++)
                {
                    if (null == objStarNum[i])
                    {
                        continue;
                    }
                    bool bShow = (starNum == i);
                    objStarNum[i].SetActive(bShow);
                }
            }

            // laod herospeak
            int heroSkinId = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroRoleId);
            // Plays the select voice of the hero's default skin. Any sound already playing is
            // stopped first, so voices do not overlap. Without skin data, no voice plays and the
            // current audio keeps going.
            HeroSkinsData skinsData = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(heroSkinId);
            if (skinsData != null)
            {
                cybeZo.TSingleton<AudioController>.GetInstance().StopAudioSound();
                cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio(skinsData.SelectVoice);
            }
        }

        // highlight页面切换
        private void OnPageStateChanged(HeroManagePageState cur, HeroManagePageState last)
        {
            // Only the new state matters here; the previous one is ignored.
            SetHighlight(cur);
        }

        private void SetHighlight(HeroManagePageState curPageState)
        {
            // HeroManagePageState -> index
            int index = (int)curPageState - 1;
            // States that map to a negative index, past the list, or onto a null slot are ignored.
            if (index >= 0 && highlights.Count > index && null != highlights[index])
            {
                highlights[index].IsSelected = true;
            }
        }

        public UITexture texHeroPicture;                            // 英雄照片
        public UILabel lbHeroName;                                  // 英雄名称
        public UITexture texRareLevel;                              // 稀有度
		/// <summary>
		/// Five slots by default, but Awake replaces the array with the data component's one when
		/// that component exists.
		/// </summary>
		public GameObject[] objStarNum = new GameObject[5];                           // 星级队列展示
        public GameObject objRightPanel;
        private HeroStarPanel mStarPanel;
        public List<CommonHighLight> highlights = new List<CommonHighLight>();          // 左部按钮选项（英雄详情，英雄皮肤，英雄技能）
        public List<GameObject> leftButtons = new List<GameObject>();

		/// <summary>
		/// Stays null when there is no rarity texture or it has no UIWidgetSize, in which case
		/// ShowHero skips the resize.
		/// </summary>
		UIWidgetSize mLvSize;
    }
}
