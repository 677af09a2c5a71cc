/*
 * Shows a weapon's attribute card: name, attribute-level label, an optional 3D model, either the
 * main and sub attributes or a plain description, and background tints by level. Awake copies the
 * wired references from XDataWeaponAttributePanel before the base setup runs. Initialize finds the
 * description label, the model anchor and the main attribute item, and builds the drag panel over
 * mWeaponAttrRoot. Show then calls ShowWeaponInfo, which looks up weapon data by modeId and the
 * level by attributeId, and picks the hero whose attributes are shown from the current game state.
 * Level 1 replaces the attribute lists with description text, and every level recolours the four
 * background groups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class WeaponAttributePanel : NGUIBasePanel
    {
        public GameObject objWeaponRoot = null;
        public UILabel lbWeaponName = null;

        public UITexture[] backGround;
        public UITexture[] backGroundFrame;
        public UITexture[] confirmBackGroundFrame;
        public UISprite[] confirmPanelBackGround;

		public UILabel lbWeaponAttributeLv;

		private UILabel Desc;
		/// <summary>
		/// modeId selects the weapon data and model; attributeId sets the level and the attribute
		/// lists; the flag dims the sub-attribute type labels after display.
		/// </summary>
		public void Show(int modeId, int attributeId, bool IsNeedReductionSubAttributeEffect = false)
		{
            base.Show();
            
			ShowWeaponInfo(modeId,attributeId, IsNeedReductionSubAttributeEffect);
		}

		/// <summary>
		/// Copied from XData in Awake; when false the model root is hidden and no model is loaded.
		/// </summary>
		private bool isShowWeaponMode = false;
		private Transform mWeaponRoot;

		private Transform mWeaponAttrRoot;
		private DragPanelManager mWeaponAttrDragPanel;

		private WeaponShowAttrItem mWeaponMainAttr;


		void ShowWeaponInfo(int modeId, int attributeId, bool IsNeedReductionSubAttributeEffect)        
		{
			// A missing weapon entry stops the display here, leaving the labels and lists as they
			// were.
			DataManager.WeaponData.WeaponData weaponData =  cybeZo.TSingleton<DataManager.WeaponData.WeaponeDataManager>.GetInstance().GetDataByID(modeId);

			if(weaponData == null)
			{
				Debug.LogError("Can not get data : " + modeId);
				return;
			}
			int weaponAttrLv = cybeZo.TSingleton<DataManager.WeaponData.WeaponeDataManager>.GetInstance().GetWeaponAttributeLv(attributeId);

			if(lbWeaponName != null)
			{
				// Levels 5 and up get an outline effect and lower levels a shadow; both take their
				// colour from the same level lookup.
				if(weaponAttrLv >= 5)
				{
					lbWeaponAttributeLv.effectStyle = UILabel.Effect.Outline;
					lbWeaponAttributeLv.effectColor = DataManager.WeaponData.WeaponeDataManager.GetOutLineColorByAttributeLv(weaponAttrLv);
				}
				else
				{
					lbWeaponAttributeLv.effectStyle = UILabel.Effect.Shadow;
					lbWeaponAttributeLv.effectColor = DataManager.WeaponData.WeaponeDataManager.GetOutLineColorByAttributeLv(weaponAttrLv);
				}
				lbWeaponAttributeLv.color = DataManager.WeaponData.WeaponeDataManager.GetAttributeColorByAttributeLv(weaponAttrLv);
				lbWeaponAttributeLv.text = DataManager.WeaponData.WeaponeDataManager.GetAttributeNameByAttributeLv(weaponAttrLv);
				lbWeaponName.text = weaponData.Name;

			
			}


			if(isShowWeaponMode)            
			{           
				objWeaponRoot.SetActive(true);
				UIWeaponLoader.ShowWeaponModel(mWeaponRoot, weaponData, UIWeaponLoader.UseParam.Param1);
			}
			else
			{
				objWeaponRoot.SetActive(false);
			}


			// heroID decides whose main and sub attributes are computed; each game-state branch
			// finds it differently, and all of them then call the same two helpers.
			int heroID = 0;
			DataManager.WeaponData.WeaponShowParam mainAttr = new DataManager.WeaponData.WeaponShowParam();
			List<DataManager.WeaponData.WeaponShowParam> subAttrList = new List<DataManager.WeaponData.WeaponShowParam>();
			if(GameStateManager.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.HeroAvatar)
			{
				// In the avatar store, the cloud detail view uses the weapon's default hero;
				// otherwise the hero on display is used, with the default as fallback when that ID
				// is 0 or less.
				if (StoreCloudDetailPanel.showing)
				{
					heroID = DataManager.WeaponData.WeaponHelper.GetWeaponCanUseDefaultHeroID(attributeId);
				}
				else
				{
					heroID = StoreAvatarPanel.CurShowHeroRoleId;
					if (heroID <= 0) { heroID = DataManager.WeaponData.WeaponHelper.GetWeaponCanUseDefaultHeroID(attributeId); }
				}
				
				DataManager.WeaponData.WeaponHelper.GetWeaponMainAttr(attributeId, heroID, ref mainAttr);
				subAttrList = DataManager.WeaponData.WeaponHelper.GetWeaponSubAttrList(attributeId, heroID);
			}
			else if(GameStateManager.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.BattleSelectHero)
			{
				// During hero selection the hero comes from the ban-select model when that system
				// is active, and otherwise from the ordinary selection manager.
				if (selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroSystem.GetInstance().IsActive)
				{
					heroID = selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroModel.GetInstance().GetSelectInfo().GetSelfInfo().SelectHeroID;
				}
				else
				{
					heroID = selneRo.GameLogic.GameHallLogic.SelectHero.SelectHeroSystem.GetInstance().PlayerSelectMgr.GetUserSelectHeroId();
				}

				DataManager.WeaponData.WeaponHelper.GetWeaponMainAttr(attributeId, heroID, ref mainAttr);
				subAttrList = DataManager.WeaponData.WeaponHelper.GetWeaponSubAttrList(attributeId, heroID);
			}
			else if(GameStateManager.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.HeroManagePage)
			{
				heroID = selneRo.GameLogic.GameHallLogic.HeroManagePage.HeroManagePageMgr.GetInstance().CurShowHeroID;
				
				DataManager.WeaponData.WeaponHelper.GetWeaponMainAttr(attributeId, heroID, ref mainAttr);
				subAttrList = DataManager.WeaponData.WeaponHelper.GetWeaponSubAttrList(attributeId, heroID);
			}
			else if(GameStateManager.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.StoreWeapon)
			{
				heroID = StoreAvatarPanel.CurShowHeroRoleId;
				
				// With no hero shown in the weapon store, the weapon's usable heroes are looked
				// up; only a single match is taken, and with zero or several matches the error is
				// logged and heroID stays 0.
				if(heroID == 0)
				{
					List<evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData> heroDataList = DataManager.WeaponData.WeaponHelper.GetWeaponCanUseHeroDataList(weaponData.ID);
					
					if(heroDataList.Count == 1)
					{
						heroID = heroDataList[0].RoleID;
					}
					else
					{
						Debug.LogError("武器对应角色不唯一");
					}
				}
				
				DataManager.WeaponData.WeaponHelper.GetWeaponMainAttr(attributeId, heroID, ref mainAttr);
				subAttrList = DataManager.WeaponData.WeaponHelper.GetWeaponSubAttrList(attributeId, heroID);
			}
			else
			{
				// Any other game state falls back to the weapon's default hero for this attribute.
				heroID = DataManager.WeaponData.WeaponHelper.GetWeaponCanUseDefaultHeroID(attributeId);
				
				DataManager.WeaponData.WeaponHelper.GetWeaponMainAttr(attributeId, heroID, ref mainAttr);
				subAttrList = DataManager.WeaponData.WeaponHelper.GetWeaponSubAttrList(attributeId, heroID);
			}


			// Level 1 shows the battle prop description instead of attributes; every other level
			// shows the main attribute item and the scrollable sub-attribute list.
			if(weaponAttrLv == 1)
			{
				if(mWeaponMainAttr)
				{
					NGUITools.SetActive(mWeaponMainAttr.gameObject, false);
				}
				if(mWeaponAttrRoot != null)
				{
					NGUITools.SetActive(mWeaponAttrRoot.gameObject, false);
				}

				if(Desc != null)
				{
					NGUITools.SetActive(Desc.gameObject, true);
				}

				// The description is looked up by weapon ID, not attribute ID; without a matching
				// entry the label keeps its old text.
				Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp data = cybeZo.TSingleton<Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(weaponData.ID);
				if(data != null)
				{
					Desc.text = data.Description;
				}

			}
			else
			{
				if(mWeaponMainAttr)
				{
					NGUITools.SetActive(mWeaponMainAttr.gameObject, true);
					mWeaponMainAttr.UpdateItemInfo(mainAttr);
				}

				if(Desc != null)
				{
					NGUITools.SetActive(Desc.gameObject, false);
				}

				if(mWeaponAttrRoot != null)
				{
					NGUITools.SetActive(mWeaponAttrRoot.gameObject, true);
				}
				// The list is refreshed and scrolled back to the start on every show, so the
				// previous weapon's scroll offset is not carried over.
				mWeaponAttrDragPanel.UpdateItems<DataManager.WeaponData.WeaponShowParam>("WeaponShowAttrItem", subAttrList);
				mWeaponAttrDragPanel.ResetPanelPosition();
			}


			// Each tint helper maps levels 1 to 6 to a fixed colour; any other level leaves new
			// Color() with all channels at 0, which is fully transparent black.
			initBackLvColor(weaponAttrLv);
			initConfirmPanelBackFrameLvColor(weaponAttrLv);
			initConfirmPanelBackLvColor(weaponAttrLv);
			initBackFrameLvColor(weaponAttrLv);

			// Runs after the sub-attribute list refresh above, so the dimming applies to the rows
			// as they now stand.
			if(IsNeedReductionSubAttributeEffect)
			{
				reductionSubAttributeEffect();
			}



		}
		
		void reductionSubAttributeEffect()
		{
			// Sets the Type label of each child under mWeaponAttrRoot to half alpha; every child
			// must have a Type child carrying a UILabel.
			int tmpCount = mWeaponAttrRoot.childCount;
			for(int i = 0; i < tmpCount; ++i)
			{
				mWeaponAttrRoot.GetChild(i).Find("Type").GetComponent<UILabel>().alpha = 0.5f;
			}
		}


		void initBackLvColor(int lv)
		{
			// Components are written on a 0 to 255 scale and divided by 255, so level 3 gives
			// (147, 225, 178), about (0.58, 0.88, 0.70); levels 1 and 2 are plain white.
			Color color = new Color();
			switch (lv)
			{
			case 1:
				color.r = 255/255.0f;
				color.g = 255/255.0f;
				color.b = 255/255.0f;
				color.a = 255/255.0f;
				break;
			case 2:
				color.r = 255/255.0f;
				color.g = 255/255.0f;
				color.b = 255/255.0f;
				color.a = 255/255.0f;
				break;
			case 3://绿
				color.r = 147/255.0f;
				color.g = 225/255.0f;
				color.b = 178/255.0f;
				color.a = 255/255.0f;
				break;
			case 4://蓝
				color.r = 125/255.0f;
				color.g = 189/255.0f;
				color.b = 255/255.0f;
				color.a = 255/255.0f;
				break;
			case 5://紫
				color.r = 213/255.0f;
				color.g = 159/255.0f;
				color.b = 221/255.0f;
				color.a = 255/255.0f;
				break;
			case 6://橙
				color.r = 255/255.0f;
				color.g = 199/255.0f;
				color.b = 165/255.0f;
				color.a = 255/255.0f;
				break;
			}
			
			// With no array wired the tint is skipped; otherwise every element receives the same
			// colour.
			if(backGround == null)
			{
				return;
			}
			foreach(UITexture back in backGround)
			{
				back.color = color;
			}
		}

		void initBackFrameLvColor(int lv)
		{
			// The frame tint uses stronger colours than the background at the same level: level 6
			// gives (255, 149, 36) against the background's (255, 199, 165).
			Color color = new Color();
			switch (lv)
			{
			case 1:
				color.r = 255/255.0f;
				color.g = 255/255.0f;
				color.b = 255/255.0f;
				color.a = 255/255.0f;
				break;
			case 2:
				color.r = 255/255.0f;
				color.g = 255/255.0f;
				color.b = 255/255.0f;
				color.a = 255/255.0f;
				break;
			case 3://绿
				color.r = 75/255.0f;
				color.g = 225/255.0f;
				color.b = 145/255.0f;
				color.a = 255/255.0f;
				break;
			case 4://蓝
				color.r = 125/255.0f;
				color.g = 189/255.0f;
				color.b = 255/255.0f;
				color.a = 255/255.0f;
				break;
			case 5://紫
				color.r = 240/255.0f;
				color.g = 94/255.0f;
				color.b = 255/255.0f;
				color.a = 255/255.0f;
				break;
			case 6://橙
				color.r = 255/255.0f;
				color.g = 149/255.0f;
				color.b = 36/255.0f;
				color.a = 255/255.0f;
				break;
			}
			
			if(backGroundFrame == null)
			{
				return;
			}
			foreach(UITexture frontFrame in backGroundFrame)
			{
				frontFrame.color = color;
			}
		}

		void initConfirmPanelBackLvColor(int lv)
		{
			
			// The confirm panel background uses dark tones: levels 1 and 2 both give (32, 32, 32),
			// and level 4 gives (31, 50, 73).
			Color color = new Color();
			
			switch (lv)
			{
			case 1:
				color.r = 32/255.0f;
				color.g = 32/255.0f;
				color.b = 32/255.0f;
				color.a = 255/255.0f;
				break;
			case 2:
				color.r = 32/255.0f;
				color.g = 32/255.0f;
				color.b = 32/255.0f;
				color.a = 255/255.0f;
				break;
			case 3://绿
				color.r = 16/255.0f;
				color.g = 41/255.0f;
				color.b = 47/255.0f;
				color.a = 255/255.0f;
				break;
			case 4://蓝
				color.r = 31/255.0f;
				color.g = 50/255.0f;
				color.b = 73/255.0f;
				color.a = 255/255.0f;
				break;
			case 5://紫
				color.r = 62/255.0f;
				color.g = 25/255.0f;
				color.b = 70/255.0f;
				color.a = 255/255.0f;
				break;
			case 6://橙
				color.r = 56/255.0f;
				color.g = 32/255.0f;
				color.b = 0/255.0f;
				color.a = 255/255.0f;
				break;
			}

			if(confirmPanelBackGround == null)
			{
				return;
			}
			foreach(UISprite confirm in confirmPanelBackGround)
			{
				confirm.color = color;
			}
		}

		void initConfirmPanelBackFrameLvColor(int lv)
		{
			// The confirm frame is grey (84, 84, 84) for levels 1 and 2 and uses saturated colours
			// from level 3 upward, such as (255, 0, 240) for level 5.
			Color color = new Color();
			switch (lv)
			{
			case 1:
				color.r = 84/255.0f;
				color.g = 84/255.0f;
				color.b = 84/255.0f;
				color.a = 255/255.0f;
				break;
			case 2:
				color.r = 84/255.0f;
				color.g = 84/255.0f;
				color.b = 84/255.0f;
				color.a = 255/255.0f;
				break;
			case 3://绿
				color.r = 12/255.0f;
				color.g = 198/255.0f;
				color.b = 47/255.0f;
				color.a = 255/255.0f;
				break;
			case 4://蓝
				color.r = 58/255.0f;
				color.g = 160/255.0f;
				color.b = 246/255.0f;
				color.a = 255/255.0f;
				break;
			case 5://紫
				color.r = 255/255.0f;
				color.g = 0/255.0f;
				color.b = 240/255.0f;
				color.a = 255/255.0f;
				break;
			case 6://橙
				color.r = 255/255.0f;
				color.g = 126/255.0f;
				color.b = 0/255.0f;
				color.a = 255/255.0f;
				break;
			}

			if(confirmBackGroundFrame == null)
			{
				return;
			}
			foreach(UITexture confirmFrame in confirmBackGroundFrame)
			{
				confirmFrame.color = color;
			}


		}


        private void Update()
        {
        }

        public override bool Hide()
        {
            return base.Hide();
        }


        protected override void Initialize()
        {
			base.Initialize();

			// Desc is found by path and its component read directly, so the panel prefab needs a
			// Desc child carrying a UILabel.
			Desc = _cachedTransform.Find("Desc").GetComponent<UILabel>();

			mWeaponRoot = _cachedTransform.Find("WeaponPos/Weapon");
            var mainAttrRoot = _cachedTransform.Find("MainAttr");
            if (mainAttrRoot != null)
            {
                mWeaponMainAttr = mainAttrRoot.GetComponent<WeaponShowAttrItem>();
            }
            // Built from mWeaponAttrRoot, which Awake fills from XData before base.Awake;
            // ShowWeaponInfo fills the sub-attribute list through this manager.
            mWeaponAttrDragPanel = new DragPanelManager(mWeaponAttrRoot);
			InitEvent();
		}
        private void InitEvent()
        {

        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
		void OnClickClose(GameObject go)
        {
            Hide();
        }

		protected override void Awake()
		{
			// References are copied before base.Awake() so that any setup the base class performs
			// in Awake already sees them; without the XData component they keep their defaults.
			XDataWeaponAttributePanel UIRoot = GetComponent<XDataWeaponAttributePanel>();
			if (null != UIRoot)
			{
				this.enabled = UIRoot.enabled;
				this.objWeaponRoot = UIRoot.objWeaponRoot;
				this.lbWeaponName = UIRoot.lbWeaponName;
				this.isShowWeaponMode = UIRoot.isNeedShowWeaponMode;
				this.lbWeaponAttributeLv = UIRoot.lbWeaponAttributeLv;
				this.mWeaponAttrRoot = UIRoot.mWeaponAttrRoot;
				this.backGround = UIRoot.backGround;
				this.backGroundFrame = UIRoot.backGroundFrame;
				this.confirmPanelBackGround = UIRoot.confirmPanelBackGround;
				this.confirmBackGroundFrame = UIRoot.confirmBackGroundFrame;
			}
			base.Awake();
		}
    }
}
