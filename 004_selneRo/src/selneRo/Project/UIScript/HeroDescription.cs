/*
 * Shows the selected hero's picture, head icon, skill icons and either the hero's text or one
 * skill's text and level table, following whichever selection source its page supplies. Awake may
 * first copy every reference from an XDataHeroDescription component on the same object, then
 * registers the tutorial key-up listener, wires the icon buttons and subscribes to the source
 * chosen by usePage. Selection handlers store mCurShowHeroID and mCurSkinID; the click handler and
 * display methods later read both. SetShowState picks which sub-roots are visible. OnDestroy
 * settles a pending tutorial step and unsubscribes through the same usePage switch.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.GameLogic.UILogic;
using selneRo.DataManager.HeroSkins;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using cybeZo;
using evvaRa.Skill;
using selneRo.DataManager.UIString;
using selneRo.DataManager.Others;
using selneRo.GameLogic.UILogic.GameHallLogic;

namespace selneRo.Project.UIScript
{
    public class HeroDescription :MonoBehaviour
    {
        /// <summary>
        /// Read by SetPageType and RemoveEvent to choose which selection source is subscribed and
        /// unsubscribed; a value outside the three known pages subscribes none.
        /// </summary>
        public UsePageDes usePage;

        public GameObject objHeroInfoRoot;
        public GameObject objSkillInfoRoot;
        public GameObject objHeroDescRoot;

        public UITexture texHeroPicture;
        public UITexture texHeroHead;
        public UITexture texPassiveSkillIcon;
        public List<UITexture> texSkillIconList = new List<UITexture>();

        /// <summary>
        /// Each button's GameObject name selects the view in OnClickSkillIcon, and element 0 is the
        /// button the tutorial code reparents and clicks.
        /// </summary>
        public List<GameObject> objSkillIconButtonList = new List<GameObject>();

        public UILabel lbHeroName;
        public UILabel lbHeroDesc;
        public UILabel lbSkillName;
        public UILabel lbSkillDesc;


		//1
		public GameObject objMode1_Root;
		/// <summary>
		/// Filled when the shown skill's MaxLevel is 2 or 3, with two level columns under
		/// objMode1_Root.
		/// </summary>
		public UILabel lbMode1_EffectName;
		public UILabel lbMode1_Value1;
		public UILabel lbMode1_Value2;
		public UILabel lbMode1_Add1;
		public UILabel lbMode1_Add2;
		public UILabel lbMode1_Add1Name;
		public UILabel lbMode1_Add2Name;

        //2
		public GameObject objMode2_Root;
		/// <summary>
		/// Filled when the shown skill's MaxLevel is 4, with four level columns under
		/// objMode2_Root.
		/// </summary>
		public UILabel lbMode2_EffectName;
		public UILabel lbMode2_Value1;
		public UILabel lbMode2_Value2;
		public UILabel lbMode2_Value3;
		public UILabel lbMode2_Value4;
		public UILabel lbMode2_Add1;
		public UILabel lbMode2_Add2;
		public UILabel lbMode2_Add1Name;
		public UILabel lbMode2_Add2Name;

		/// <summary>
		/// Active only for non-passive skills; ShowSkillInfo reads its activeSelf to choose the
		/// description label, and both skill methods use it without a null check, so it must be
		/// assigned.
		/// </summary>
		public GameObject objLevelDescRoot;

        /// <summary>
        /// 0 means no hero; OnClickHeroChanged compares against this to skip a redraw when the same
        /// id arrives again.
        /// </summary>
        protected int mCurShowHeroID = 0;
        /// <summary>
        /// ShowHeroInfo takes the name and description from this skin's data.
        /// </summary>
        protected int mCurSkinID = 0;
        /// <summary>
        /// Receives the description when objLevelDescRoot is inactive, i.e. for the passive skill.
        /// </summary>
        private UILabel mSkillDesc_ResizeHeightLb = null;

        protected virtual void Awake()
        {
            // When the component is present, its values replace the inspector values here,
            // including enabled, before the later steps read the lists and usePage.
            XDataHeroDescription xd = this.GetComponent<XDataHeroDescription>();
            if (xd != null)
            {
                this.enabled = xd.enabled;
                usePage = xd.usePage;
                objHeroInfoRoot = xd.objHeroInfoRoot;
                objSkillInfoRoot = xd.objSkillInfoRoot;
                objHeroDescRoot = xd.objHeroDescRoot;
                texHeroPicture = xd.texHeroPicture;
                texHeroHead = xd.texHeroHead;
                texPassiveSkillIcon = xd.texPassiveSkillIcon;
                texSkillIconList = xd.texSkillIconList;
                objSkillIconButtonList = xd.objSkillIconButtonList;
                lbHeroName = xd.lbHeroName;
                lbHeroDesc = xd.lbHeroDesc;
                lbSkillName = xd.lbSkillName;
                lbSkillDesc = xd.lbSkillDesc;
                objMode1_Root = xd.objMode1_Root;
                lbMode1_EffectName = xd.lbMode1_EffectName;
                lbMode1_Value1 = xd.lbMode1_Value1;
                lbMode1_Value2 = xd.lbMode1_Value2;
                lbMode1_Add1 = xd.lbMode1_Add1;
                lbMode1_Add2 = xd.lbMode1_Add2;
                lbMode1_Add1Name = xd.lbMode1_Add1Name;
                lbMode1_Add2Name = xd.lbMode1_Add2Name;
                objMode2_Root = xd.objMode2_Root;
                lbMode2_EffectName = xd.lbMode2_EffectName;
                lbMode2_Value1 = xd.lbMode2_Value1;
                lbMode2_Value2 = xd.lbMode2_Value2;
                lbMode2_Value3 = xd.lbMode2_Value3;
                lbMode2_Value4 = xd.lbMode2_Value4;
                lbMode2_Add1 = xd.lbMode2_Add1;
                lbMode2_Add2 = xd.lbMode2_Add2;
                lbMode2_Add1Name = xd.lbMode2_Add1Name;
                lbMode2_Add2Name = xd.lbMode2_Add2Name;
                objLevelDescRoot = xd.objLevelDescRoot;
                lbMode2_Add1Name = xd.lbMode2_Add1Name;
                lbMode2_Add1Name = xd.lbMode2_Add1Name;
            }


            // Registers only while the tutorial has not ended.
            addNewTeachEvent();
            
            // Must follow the copy above, since InitButtons iterates the copied button list and
            // SetPageType branches on the copied usePage.
            InitComponent();
            InitButtons();
            SetPageType();
        }

        private void InitComponent()
        {


			// The path is relative to this transform; every use of the label checks it first, so a
			// missing child only skips that label.
			mSkillDesc_ResizeHeightLb = UITools.GetUIComponent<UILabel>(transform, "HeroInfoRoot/SkillInfoRoot/SkillDesc_ResizeHeight");
		}

        private void InitButtons()
        {
            for (int i = 0; i < this.objSkillIconButtonList.Count; i++)
            {
                // Every button gets the same handler; only the clicked GameObject's name tells
                // them apart.
                UIEventListener.Get(this.objSkillIconButtonList[i]).onClick = OnClickSkillIcon;
            }
        }

        /// <summary>
        /// Each known page starts hidden and subscribes to its own source; any other usePage leaves
        /// visibility as it is and subscribes nothing.
        /// </summary>
        private void SetPageType()
        {
            if (this.usePage == UsePageDes.SelectHeroPage)
            {
                SetShowState(ShowState.None);
                InitSelectHeroEvent();
            }
            else if (this.usePage == UsePageDes.StoreAvatarPage)
            {
                SetShowState(ShowState.None);
                InitStoreAvatarEvent();
            }
            else if (this.usePage == UsePageDes.HeroManagePage)
            {
                SetShowState(ShowState.None);
                AddHeroMgrListener();
            }
        }

        private void RemoveEvent()
        {
            if (this.usePage == UsePageDes.SelectHeroPage)
            {
                RemoveSelectHeroEvent();
            }
            else if (this.usePage == UsePageDes.StoreAvatarPage)
            {
                removeNewTeachEvent();
                RemoveStoreAvatarEvent();
            }
            else if (this.usePage == UsePageDes.HeroManagePage)
            {
                removeNewTeachEvent();
                RemoveHeroMgrListener();
            }
        }




        private void OnDestroy()
        {
			// If the tutorial is waiting for a key-up when this panel goes away, the step is
			// marked finished, the step counter is set to 600 and NotifyNewComeTeachEvent is
			// raised with that step.
			if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
			{
				if (TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType == NewComerSystem.NewComerTeachEventType.KeyUp)
				{
					TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
					TSingleton<NewComerSystem>.GetInstance().CurStep = 600;
					TSingleton<NewComerSystem>.GetInstance().CurBigStepIsFinsh = true;
					// Built from default so every field other than CostTime and TeachStep keeps
					// its default value.
					TeachParam headTip = default(TeachParam);
					headTip.CostTime = 0;
					headTip.TeachStep = 600;
					TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NotifyNewComeTeachEvent, headTip);
				}
			}
			// Each known page branch of RemoveEvent also removes the tutorial listener added in
			// Awake.
			RemoveEvent();
        }

        private void InitSelectHeroEvent()
        {
            // CurClickHeroID reports (current, previous) hero ids; only the current one is used.
            TSingleton<SelectHeroSystem>.GetInstance().HeroSelection.CurClickHeroID.AddListener(OnClickHeroChanged);

            // The skin id arrives as an untyped object and is unboxed in OnSkinItemSelected.
            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.SelectHero_SelectSkin, OnSkinItemSelected);
        }

		private void RemoveSelectHeroEvent()
		{
			removeNewTeachEvent();
			TSingleton<SelectHeroSystem>.GetInstance().HeroSelection.CurClickHeroID.RemoveListener(OnClickHeroChanged);
			UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.SelectHero_SelectSkin, OnSkinItemSelected);

		}
        /// <summary>
        /// Example: after hero 5, clicking hero 12 stores 12 and shows its default skin picture and
        /// its icons; a second 12 returns at once; an id of 0 or less stores that id and hides the
        /// panel.
        /// </summary>
        private void OnClickHeroChanged(int cur, int last)
        {
            int heroId = cur;
            if (heroId == this.mCurShowHeroID)
                return;

            this.mCurShowHeroID = heroId;

            if (heroId <= 0)
            {
                SetShowState(ShowState.None);
            }
            else
            {
                SetShowState(ShowState.HeroPicture);
                // The default skin is stored so ShowHeroInfo later reads this skin's text.
                mCurSkinID = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroId);
                ShowHeroPicture(mCurSkinID);
                ShowHeroIcons(heroId);
            }

            // While the tutorial waits for a key-up, getButton moves the first icon button under
            // the tutorial panel.
            if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
            {
                if (TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType == NewComerSystem.NewComerTeachEventType.KeyUp)
                {
                    getButton();
                }

            }

        }

        private void OnSkinItemSelected(object param)
        {
            int skinId = 0;
            try
            {
                // A non-int payload throws on unboxing, including null; the exception is logged
                // and the view stays unchanged.
                skinId = (int)param;
            }
            catch(System.Exception e)
            {
                Debug.LogError(e);
                return;
            }
            OnShowSkinChanged(skinId);

        }

        /// <summary>
        /// Derives the hero from the skin, so a skin picked on the select or store page also
        /// updates the id used by skill clicks and the pre-sale check; unlike OnClickHeroChanged it
        /// redraws even for an unchanged id.
        /// </summary>
        private void OnShowSkinChanged(int curSkinId)
        {
            mCurSkinID = curSkinId;
            this.mCurShowHeroID = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroRoleIdBySkinId(mCurSkinID);

            if (this.mCurShowHeroID <= 0)
            {
                SetShowState(ShowState.None);
                return;
            }

            SetShowState(ShowState.HeroPicture);
            ShowHeroPicture(mCurSkinID);
            ShowHeroIcons(this.mCurShowHeroID);
        }

        private void InitStoreAvatarEvent()
        {
            // The handler receives (current, previous) skin ids and forwards only the current one.
            StoreSkinSelection.AddSelectionListener(OnStoreSkinSelected);
        }

        private void RemoveStoreAvatarEvent()
        {
            StoreSkinSelection.RemoveSelectionListener(OnStoreSkinSelected);
        }

        private void OnStoreSkinSelected(int cur, int last)
        {
            OnShowSkinChanged(cur);
        }
        /// <summary>
        /// 兵工厂英雄改变监听器
        /// </summary>
        private void AddHeroMgrListener()
        {
            TSingleton<HeroManagePageMgr>.GetInstance().onShowHeroIDChanged += OnShowHeroIDChanged;
        }

        /// <summary>
        /// 兵工厂英雄移除监听器
        /// </summary>
        private void RemoveHeroMgrListener()
        {
            TSingleton<HeroManagePageMgr>.GetInstance().onShowHeroIDChanged -= OnShowHeroIDChanged;
        }

        /// <summary>
        /// Empty here, so on the hero manage page a hero change alters nothing unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual void OnShowHeroIDChanged(int heroId)
        {
        }

        private void OnClickSkillIcon(GameObject go)
        {
            // For a pre-sale hero every button except HeroHead shows a message panel with UI
            // string 335 and does nothing else.
            if(go.name != "HeroHead" && IsPresell())
            {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).
                                        ShowMessage(UIStringHelper.GetUIStringInfo(335), MessageTipType.Default);
                return;
            }

            int showIconIndex = 0;
            // Example: name "2" parses and is in range, so skill info for icon 2 is shown; name
            // "4" parses but fails the range, is not "HeroHead", and falls to the picture view.
            if (int.TryParse(go.name, out showIconIndex) && showIconIndex >= 0 && showIconIndex < 4)
            {
                SetShowState(ShowState.SkillInfo);
                ShowSkillInfoByIndex(showIconIndex);
            }
            else if (go.name == "HeroHead")
            {
                SetShowState(ShowState.HeroHead);
                ShowHeroInfo(mCurShowHeroID);
            }
            else
            {
                SetShowState(ShowState.HeroPicture);
            }
        }

        private bool IsPresell()
        {
            // Looks up the store entry by hero id; a missing entry counts as not pre-sale.
            StoreItem storeItem = TSingleton<GameStoreDataManager>.GetInstance().GetData(mCurShowHeroID);
            if(storeItem != null)
            {
                if (storeItem.SellsType == StoreItem.SellType.HeroPreSell
                    || storeItem.SellsType == StoreItem.SellType.HeroPreSellDouble)

                    return true;
            }
            return false;
        }

        /// <summary>
        /// None only hides the outer root, leaving inner roots as they were; HeroPicture and
        /// HeroHead also clear ShineTaget highlights, SkillInfo does not. Null checks skip
        /// unassigned roots.
        /// </summary>
        protected void SetShowState(ShowState showState)
        {

            switch (showState)
            {
                case ShowState.None:
                    {
                        if (this.objHeroInfoRoot)
                            this.objHeroInfoRoot.SetActive(false);
                    }
                    break;
                case ShowState.HeroPicture:
                    {
                        if (this.objHeroInfoRoot)
                            this.objHeroInfoRoot.SetActive(true);
                        if (this.objHeroDescRoot)
                            this.objHeroDescRoot.SetActive(false);
                        if (this.objSkillInfoRoot)
                            this.objSkillInfoRoot.SetActive(false);
                        UIItemHighLight.ClearSelectedStateByType(UIHighLightType.ShineTaget);
                        break;
                    }
                case ShowState.HeroHead:
                    {
                        if (this.objHeroInfoRoot)
                            this.objHeroInfoRoot.SetActive(true);
                        if (this.objHeroDescRoot)
                            this.objHeroDescRoot.SetActive(true);
                        if (this.objSkillInfoRoot)
                            this.objSkillInfoRoot.SetActive(false);
                        UIItemHighLight.ClearSelectedStateByType(UIHighLightType.ShineTaget);
                        break;
                    }
                case ShowState.SkillInfo:
                    {
                        if (this.objHeroInfoRoot)
                            this.objHeroInfoRoot.SetActive(true);
                        if (this.objSkillInfoRoot)
                            this.objSkillInfoRoot.SetActive(true);
                        if (this.objHeroDescRoot)
                            this.objHeroDescRoot.SetActive(false);


                    }
                    break;
            }
        }

        protected void ShowHeroPicture(int skinId)
        {
            // A null picture texture leaves the old picture in place, while the head below is
            // assigned even when null. The implicit bool checks are false for destroyed objects,
            // so a callback arriving after destruction does nothing.
            HeroPictureManager.Instance.GetHeroSkinPicture(skinId, (Texture2D tex) =>
                 {
                     if (this.texHeroPicture && tex != null)
                         this.texHeroPicture.mainTexture = tex;
                 });

            HeroPictureManager.Instance.GetHeroSkinHead(skinId, (Texture2D tex) =>
                 {
                     if (this.texHeroHead)
                         this.texHeroHead.mainTexture = tex;
                 });
        }

        protected void ShowHeroIcons(int heroRoleID)
        {
            HeroShowDataManager.Instance.GetHeroPassiveSkillIcon(heroRoleID, (Texture2D tex) =>
                 {
                     if (this.texPassiveSkillIcon)
                         this.texPassiveSkillIcon.mainTexture = tex;
                 });

            for (int i = 0; i < texSkillIconList.Count; i++)
            {
                // Copying i gives each callback its own index; a closure over the for variable
                // would share one variable across iterations.
                int skillIndex = i;
                HeroShowDataManager.Instance.GetHeroSkillIcon(heroRoleID, skillIndex, (Texture2D tex) =>
                     {
                         if (this.texSkillIconList[skillIndex])
                             this.texSkillIconList[skillIndex].mainTexture = tex;
                     });
            }
        }

        protected virtual void ShowHeroInfo(int heroRoleID)
        {
            // The result is used without a null check, so mCurSkinID must resolve to skin data;
            // the heroRoleID argument is not read.
            HeroSkinsData item = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(mCurSkinID); 
            if(this.lbHeroName)
                this.lbHeroName.text = item.Name;
            if(this.lbHeroDesc)
                this.lbHeroDesc.text = item.Description;
        }

        /// <summary>
        /// Index 0 is the passive skill; index n above 0 is active skill n-1, e.g. icon 3 asks for
        /// skill index 2. If that lookup returns null, skillID stays 0.
        /// </summary>
        private void ShowSkillInfoByIndex(int iconIndex)
        {
            int skillID = 0;
            if (iconIndex == 0)
            {
                 skillID = HeroShowDataManager.Instance.GetHeroPassiveSkillID(this.mCurShowHeroID);
				 // Set before ShowSkillInfo because it decides from this root's activeSelf which
				 // label gets the text.
				 objLevelDescRoot.SetActive(false);
			}
            else if (iconIndex > 0)
            {
                int index = iconIndex - 1;
                evvaRa.Skill.SkillModel skillInfo = HeroShowDataManager.Instance.GetHeroSkillInfo(this.mCurShowHeroID, index);
                if(skillInfo != null)
                {
                    skillID = skillInfo.ID;
                }
				objLevelDescRoot.SetActive(true);
			}
            ShowSkillInfo(skillID);
        }

        private void ShowSkillInfo(int skillID)
        {
            // A null model leaves the name, description and level table showing whatever they held
            // before.
            SkillModel skillModel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillID, mCurShowHeroID);
            if (skillModel == null)
                return;

            if (this.lbSkillName)
                this.lbSkillName.text = skillModel.Name;

            if (objLevelDescRoot.activeSelf)
            {
                // Replace turns literal backslash-n sequences in the data into real line breaks;
                // only one of the two description labels stays active.
                if (this.lbSkillDesc)
                {
                    //ChangeLine
                    this.lbSkillDesc.text = skillModel.Desc.Replace("\\n", "\n");
                    this.lbSkillDesc.cachedGameObject.SetActive(true);
                }
                if (this.mSkillDesc_ResizeHeightLb)
                {
                    this.mSkillDesc_ResizeHeightLb.cachedGameObject.SetActive(false);
                }
                    
            }
            else
            {
                if (this.lbSkillDesc)
                {
                    this.lbSkillDesc.cachedGameObject.SetActive(false);
                }
                if (this.mSkillDesc_ResizeHeightLb)
                {
                    //ChangeLine
                    this.mSkillDesc_ResizeHeightLb.text = skillModel.Desc.Replace("\\n", "\n");
                    this.mSkillDesc_ResizeHeightLb.cachedGameObject.SetActive(true);
                }
                    
             }
			SkillDescHelper.DescParam desParam;
			// Every field starts empty, so a skill without description data yields blank level
			// labels.
			SkillDescHelper.GetDescParam(skillID, out desParam);

			// MaxLevel 2 or 3 uses the two-column layout and 4 the four-column layout; any other
			// value leaves both roots and their labels as last set.
			if (skillModel.MaxLevel == 2 || skillModel.MaxLevel == 3)
			{
				if (objMode1_Root)
				{
					objMode1_Root.SetActive(true);
				}
				if (objMode2_Root)
				{
					objMode2_Root.SetActive(false);
				}

				if (lbMode1_EffectName)
					lbMode1_EffectName.text = desParam.effectNames;

				if (lbMode1_Value1)
					lbMode1_Value1.text = desParam.lv1_Values;

				if (lbMode1_Value2)
					lbMode1_Value2.text = desParam.lv2_Values;

				if (lbMode1_Add1)
					lbMode1_Add1.text = desParam.add1_Values;

				if (lbMode1_Add2)
					lbMode1_Add2.text = desParam.add2_Values;

				if (lbMode1_Add1Name)
					lbMode1_Add1Name.text = desParam.add1_Name;

				if (lbMode1_Add2Name)
					lbMode1_Add2Name.text = desParam.add2_Name;
			}
			else if (skillModel.MaxLevel == 4)
			{
				if (objMode1_Root)
				{
					objMode1_Root.SetActive(false);
				}
				if (objMode2_Root)
				{
					objMode2_Root.SetActive(true);
				}

				if (lbMode2_EffectName)
					lbMode2_EffectName.text = desParam.effectNames;

				if (lbMode2_Value1)
					lbMode2_Value1.text = desParam.lv1_Values;

				if (lbMode2_Value2)
					lbMode2_Value2.text = desParam.lv2_Values;

				if (lbMode2_Value3)
					lbMode2_Value3.text = desParam.lv3_Values;

				if (lbMode2_Value4)
					lbMode2_Value4.text = desParam.lv4_Values;

				if (lbMode2_Add1)
					lbMode2_Add1.text = desParam.add1_Values;

				if (lbMode2_Add2)
					lbMode2_Add2.text = desParam.add2_Values;

				if (lbMode2_Add1Name)
					lbMode2_Add1Name.text = desParam.add1_Name;

				if (lbMode2_Add2Name)
					lbMode2_Add2Name.text = desParam.add2_Name;
			}
        }
		#region NewComerTeach
		private void addNewTeachEvent()
		{
			// Only while the tutorial has not ended; removeNewTeachEvent applies the same
			// condition.
			if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
			{
				TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.KeyUp, clickButton);
			}
		}
		private void removeNewTeachEvent()
		{
			if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
			{
				TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.KeyUp, clickButton);
			}
		}
		private void clickButton(System.Object obj)
		{
			// obj is taken to be the button that getButton moved; it is put back under its
			// recorded parent, toggled off and on, the panel's references are cleared, and the
			// first icon button's click is then run as if pressed.
			var ntp = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();

			(obj as GameObject).transform.parent = ntp.TargetButtonSourceParent;
			(obj as GameObject).SetActive(false);
			(obj as GameObject).SetActive(true);
			ntp.TargetButton = null;
			ntp.TargetButtonSourceParent = null;
			OnClickSkillIcon(this.objSkillIconButtonList[0]);

			// Marked after the simulated click so the view has already changed when the step
			// counts as done.
			TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
		}
		private void getButton()
		{
			// Does nothing without a tutorial panel; the original parent is recorded on the panel
			// before reparenting so clickButton can restore it.
			NewComerTeachPanel pnl = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
            if (pnl != null && TSingleton<NewComerSystem>.GetInstance().CurWaittingEventType == NewComerSystem.NewComerTeachEventType.KeyUp)
			{
                pnl.TargetButtonSourceParent = this.objSkillIconButtonList[0].transform.parent;
                this.objSkillIconButtonList[0].transform.parent = pnl.TargetButtonRoot.transform;
                pnl.TargetButton = this.objSkillIconButtonList[0].gameObject;
			}
		}
		#endregion
    }
}
