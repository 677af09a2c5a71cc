/*
 * Runs an NGUI panel that shows one weapon mode: its name, attribute level label and 3D model.
 * Below the model it shows either a description, for level 1 weapons, or main and sub attributes.
 * Awake copies references from XDataWeaponRebuildPanel, Initialize finds child nodes by fixed
 * paths and wires button and drag handlers, and Show(itemId) resets state, fills the info and
 * plays the entry animation. The rebuild button, when the data manager allows it, opens a row of
 * attribute slots: slot 0 holds the weapon's own attribute and later slots hold one upgrade
 * configuration each. Horizontal drags step currentAttributeIndex and play a transition clip named
 * after the two indices. The back key closes the attribute view first and the whole panel after
 * that.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.GameLogic.Store;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;


using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;
using galvaTra.Audio;
using selneRo.DataManager.HeroSkins;
using cybeZo;

namespace selneRo.Project.UIScript {
    public class WeaponRebuildPanel : NGUIBasePanel {
        public TweenAlpha twnAlpha; //进入动画
        public GameObject objWeaponRoot; //武器模型根结点
        public GameObject objRebuildButton; //重铸按钮
        public GameObject objRebuildButton2; //重铸按钮(买4级）
        public GameObject objAttributePanelCloseButton; // 属性面板关闭按钮
        public GameObject objTipButton; //?按钮
        public UILabel lbWeaponName;
        public UILabel lbWeaponAttributeLv;
        public GameObject objCloseButton;

        /// <summary>
        /// Slot 0 shows the current weapon attribute, and slot i (i from 1) shows
        /// weaponUpLvConFigurationsList[i - 1]; slots past the configuration count are hidden.
        /// </summary>
        XDataWeaponAttributePanel[] xdataAttributePanelScriptList;

        // 武器描述
        private UILabel Desc;

        // Model的Root
        private Transform mWeaponRoot;

        // 属性Root
        private Transform mWeaponAttrRoot;
        private GameObject mAttributePanelRoot;

        // 拖动Panel 辅助对象
        private DragPanelManager mWeaponAttrDragPanel;

        private WeaponShowAttrItem mWeaponMainAttr;
        private const string panelInAnimatin = "RebuildPanelInAnim"; //panel进入动画名
        private const string panelInRebuildAnimatin = "RebuildButtonInAnim"; //重铸功能进入动画名
        /// <summary>
        /// Prefix for slide clips named "to_from"; for example moving from index 1 to 2 uses
        /// "RebuildSelectAnim_2_1", and moving back from 2 to 1 plays the same clip in reverse.
        /// </summary>
        private const string RebuildSelect_Anim = "RebuildSelectAnim_";
        private List<WeaponAttributePanel> attributePanelScriptList = new List<WeaponAttributePanel>();
        List<WeaponUpLvConFiguration> weaponUpLvConFigurationsList = new List<WeaponUpLvConFiguration>();
        private Animation manimation;
        private int weaponModeId;
        private int weaponAttributeId;
        /// <summary>
        /// True while the attribute slots are open; Update uses it to decide whether the back key
        /// closes the slots or the panel.
        /// </summary>
        private bool isInRebuildStatue;
        /// <summary>
        /// One-based; switchAttributePanel keeps it between 1 and the number of upgrade
        /// configurations, and onClickRebuilButton2 reads the configuration at this index minus
        /// one.
        /// </summary>
        private int currentAttributeIndex; //当前属性面板的index
        private int weaponAttributeCount; //关联该武器的属性总数
        private int dragDistance;
        private int dragStarPosX;
        private int dragEndPosX;
        /// <summary>
        /// Horizontal mouse movement in pixels that a drag must exceed before the slots switch;
        /// drags of 10 pixels or less do nothing.
        /// </summary>
        private int effectiveDistance = 10; //判定拖动有有效果

        
        // 初始化类数据
        protected override void Awake() {
            // The references are copied before base.Awake runs, and they replace any values
            // assigned in the inspector.
            XDataWeaponRebuildPanel weaponXdata = GetComponent<XDataWeaponRebuildPanel>();

            if(weaponXdata != null) {
                enabled = weaponXdata.enabled;
                this.twnAlpha = weaponXdata.twnAlpha;
                this.objWeaponRoot = weaponXdata.objWeaponRoot;
                this.lbWeaponName = weaponXdata.lbWeaponName;
                this.objCloseButton = weaponXdata.objCloseButton;
                this.objRebuildButton = weaponXdata.objRebuildButton;
                this.objAttributePanelCloseButton = weaponXdata.objAttributePanelCloseButton;
                this.lbWeaponAttributeLv = weaponXdata.lbWeaponAttributeLv;
                xdataAttributePanelScriptList = weaponXdata.attributePanelList;
                objRebuildButton2 = weaponXdata.objRebuildButton2;
                objTipButton = weaponXdata.objTipButton;
            }

            base.Awake();
        }

        // 初始化数据
        protected override void Initialize() {
            base.Initialize();

            // These fixed hierarchy paths must exist in the prefab; a missing node makes Find
            // return null, and the GetComponent call on it then throws.
            Desc = _cachedTransform.Find("Animation/Content_1/Content/WeaponRoot/Desc").GetComponent<UILabel>();
            manimation = _cachedTransform.Find("Animation").GetComponent<Animation>();
            mAttributePanelRoot = _cachedTransform.Find("Animation/Content_2").gameObject;
            mWeaponRoot = _cachedTransform.Find("Animation/Content_1/Content/WeaponRoot/WeaponPos/Weapon");
            mWeaponAttrRoot = _cachedTransform.Find("Animation/Content_1/Content/WeaponRoot/Scroll View/BuffRoot");

            var weaponMainAttrTrans = _cachedTransform.Find("Animation/Content_1/Content/WeaponRoot/MainAttr");
            if (weaponMainAttrTrans != null) {
                mWeaponMainAttr = weaponMainAttrTrans.GetComponent<WeaponShowAttrItem>();
            }

            UIHelper.CheckComponent(twnAlpha);
            UIHelper.CheckComponent(objCloseButton);

            // Built once on the BuffRoot node; showWeaponInfo refills it with sub-attribute items
            // on every show.
            mWeaponAttrDragPanel = new DragPanelManager(mWeaponAttrRoot);

            initEvent();
        }

        private void initEvent() {
            UIEventListener.Get(objCloseButton).onClick = OnClickClose;
            UIEventListener.Get(objRebuildButton).onClick = onClickRebuilButton;
            UIEventListener.Get(objRebuildButton2).onClick = onClickRebuilButton2;
            UIEventListener.Get(objAttributePanelCloseButton).onClick = onClickAttributePanelCloseButton;
            UIEventListener.Get(objTipButton).onClick = onClickTip;

            // Each attribute slot must have a "BackGround" child, because drags that start there
            // switch slots.
            int cout = xdataAttributePanelScriptList.Count();
            for(int i = 0; i < cout; i++) {
                UIEventListener.Get(xdataAttributePanelScriptList[i].transform.Find("BackGround").gameObject).onDragStart = onDragStart;
                UIEventListener.Get(xdataAttributePanelScriptList[i].transform.Find("BackGround").gameObject).onDragEnd = onDragEnd;
            }
        }

        void Update() {
            // The back key is only handled while ThirdPtfMgr supports it for this instance; Show
            // registers the instance and Hide resets it.
            if(ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape)) {
                if(isInRebuildStatue) {
                    onClickAttributePanelCloseButton(null);
                }
                else {
                    OnClickClose(null);
                }
            }
        }


        // 显示新的武器信息
        public void Show(int itemId) {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

            base.Show();

            // Cleared so that a back key press right after opening closes the whole panel.
            isInRebuildStatue = false;

            twnAlpha.ResetToBeginning();
            twnAlpha.PlayForward();

            showWeaponInfo(itemId);
            showAnimation(panelInAnimatin, true);
        }

        private void showWeaponInfo(int modeID) {
            weaponModeId = modeID;
            WeaponData wdata = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(modeID);
            // A missing data row gives attribute id 0; both fields are stored before the null
            // check, so they follow the requested mode even when the method returns early.
            int attributeId = wdata != null ? wdata.AttributeId : 0;
            weaponAttributeId = attributeId;
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

            twnAlpha.ResetToBeginning();
            twnAlpha.PlayForward();

            objWeaponRoot.SetActive(true);

            if(wdata == null) {
                Debug.LogError("Can not get data : " + modeID);
                return;
            }

            if(lbWeaponName != null) {
                // Attribute level 5 and above draws the label with an outline, lower levels with a
                // shadow, and both use the row's OutLineColor.
                if(wdata.AttributeLv >= 5) {
                    lbWeaponAttributeLv.effectStyle = UILabel.Effect.Outline;
                    lbWeaponAttributeLv.effectColor = wdata.OutLineColor;
                }
                else {
                    lbWeaponAttributeLv.effectStyle = UILabel.Effect.Shadow;
                    lbWeaponAttributeLv.effectColor = wdata.OutLineColor;
                }
                lbWeaponAttributeLv.color = wdata.AttributeColor;

                lbWeaponAttributeLv.text = wdata.AttributeName;
                lbWeaponName.text = wdata.Name;
            }

            UIWeaponLoader.ShowWeaponModel(mWeaponRoot, wdata, UIWeaponLoader.UseParam.Param1);

            int heroId;
            WeaponShowParam weaponMainAttr = default(WeaponShowParam);
            List<WeaponShowParam> weaponSubAttr = new List<WeaponShowParam>();


            //根据使用的界面，获取武器列表
            if(TSingleton<GameStateManager>.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.CLOUD_STORE_DETAIL) {
                if(StoreCloudDetailPanel.showing) {
                    heroId = WeaponHelper.GetWeaponCanUseDefaultHeroID(modeID); //从SD中初始化
                }
                else {
                    heroId = StoreAvatarPanel.CurShowHeroRoleId;
                    if(heroId <= 0) {
                        heroId = WeaponHelper.GetWeaponCanUseDefaultHeroID(modeID); //从Avatar中初始化
                    }
                }
                WeaponHelper.GetWeaponMainAttr(attributeId, heroId, ref weaponMainAttr);
                weaponSubAttr = WeaponHelper.GetWeaponSubAttrList(attributeId, heroId);

            }
            else if(TSingleton<GameStateManager>.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.HERO_SELECT_PHASE) {
                if(TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroSystem>.GetInstance().IsActive) {
                    heroId = TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroModel>.GetInstance().GetSelectInfo().GetSelfInfo().SelectHeroID;
                }
                else {
                    heroId = TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetUserSelectHeroId();
                }

                WeaponHelper.GetWeaponMainAttr(attributeId, heroId, ref weaponMainAttr);
                weaponSubAttr = WeaponHelper.GetWeaponSubAttrList(attributeId, heroId);
            }
            else if(TSingleton<GameStateManager>.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.HEROMANAGEPAGE) {
                heroId = TSingleton<selneRo.GameLogic.GameHallLogic.HeroManagePage.HeroManagePageMgr>.GetInstance().CurShowHeroID;
                WeaponHelper.GetWeaponMainAttr(attributeId, heroId, ref weaponMainAttr);
                weaponSubAttr = WeaponHelper.GetWeaponSubAttrList(attributeId, heroId);
            }
            else if(TSingleton<GameStateManager>.GetInstance().CurrentState == selneRo.Project.Assets.Scripts.GameStates.GameState.SPEED_SELECT_PHASE) {
                heroId = StoreAvatarPanel.CurShowHeroRoleId;
                if(heroId == 0) {
                    // With zero or several usable heroes an error is logged and heroId stays 0,
                    // which is still passed to the attribute lookups below.
                    var heroList = WeaponHelper.GetWeaponCanUseHeroDataList(wdata.ID);
                    if(heroList.Count == 1) {
                        heroId = heroList[0].RoleID;
                    }
                    else {
                        Debug.LogError("武器对应角色不唯一");
                    }
                }
                WeaponHelper.GetWeaponMainAttr(attributeId, heroId, ref weaponMainAttr);
                weaponSubAttr = WeaponHelper.GetWeaponSubAttrList(attributeId, heroId);
            }
            else {
                heroId = WeaponHelper.GetWeaponCanUseDefaultHeroID(modeID);
                WeaponHelper.GetWeaponMainAttr(attributeId, heroId, ref weaponMainAttr);
                weaponSubAttr = WeaponHelper.GetWeaponSubAttrList(attributeId, heroId);
            }

            // Level 1 weapons hide both attribute areas and show the BattleProp description of the
            // same ID instead.
            if(wdata.AttributeLv == 1) {
                // 普通武器没有属性
                if(mWeaponMainAttr) {
                    NGUITools.SetActive(mWeaponMainAttr.gameObject, false);
                }

                if(mWeaponAttrRoot != null) {
                    NGUITools.SetActive(mWeaponAttrRoot.gameObject, false);
                }

                // 普通武器有描述
                if(Desc != null) {
                    NGUITools.SetActive(Desc.gameObject, true);
                }

                BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(wdata.ID);
                if(prop != null) {
                    Desc.text = prop.Description;
                }
            }
            else {
                // 武器属性
                if(mWeaponMainAttr) {
                    NGUITools.SetActive(mWeaponMainAttr.gameObject, true);
                    mWeaponMainAttr.UpdateItemInfo(weaponMainAttr);
                }

                if(Desc != null) {
                    NGUITools.SetActive(Desc.gameObject, false);
                }

                if(mWeaponAttrRoot != null) {
                    NGUITools.SetActive(mWeaponAttrRoot.gameObject, true);
                }

                // The sub-attribute list is rebuilt with the WeaponShowAttrItem item type and
                // scrolled back to its start, so an earlier weapon's scroll offset does not carry
                // over.
                mWeaponAttrDragPanel.UpdateItems("WeaponShowAttrItem", weaponSubAttr);
                mWeaponAttrDragPanel.ResetPanelPosition();
            }
        }

        private void showRebuildWeaponAttritutePanel() {
            mAttributePanelRoot.SetActive(true);
            // Upgrade configurations are re-read for the current mode on every open, and their
            // count decides how many slots are filled.
            weaponUpLvConFigurationsList = TSingleton<WeaponeDataManager>.GetInstance().GetUpLvConfigByWeaponModeId(weaponModeId);
            weaponAttributeCount = weaponUpLvConFigurationsList.Count;
            int count = xdataAttributePanelScriptList.Count();
            // Slot 0 shows the current mode with its own attribute id.
            if(count > 0) {
                WeaponAttributePanel weaponAttributePanel = xdataAttributePanelScriptList[0].gameObject.GetComponent<WeaponAttributePanel>();
                if(weaponAttributePanel != null) {
                    weaponAttributePanel.Show(weaponModeId, weaponAttributeId, true);
                }
            }
            for(int i = 1; i < count; i++) {
                WeaponAttributePanel weaponAttributePanel = xdataAttributePanelScriptList[i].gameObject.GetComponent<WeaponAttributePanel>();
                // For example, with 4 slots and 2 configurations, slots 1 and 2 get configurations
                // 0 and 1 and slot 3 is hidden.
                if(weaponAttributePanel != null && i < weaponAttributeCount + 1) {
                    int attributeId = weaponUpLvConFigurationsList[i - 1].WeaponAttributeId;
                    // The configuration's attribute id is passed as both the mode and the
                    // attribute argument.
                    weaponAttributePanel.Show(attributeId, attributeId, true);
                    attributePanelScriptList.Add(weaponAttributePanel);
                }
                else {  //隐藏没用到的
                    weaponAttributePanel.Hide();
                }

                //为了下方的代码能够拖动，修改了XData里的脚本结构
                UIDragScrollView[] uiDragScrollView = xdataAttributePanelScriptList[i].gameObject.GetComponentsInChildren<UIDragScrollView>();
                for(int j = 0; j < uiDragScrollView.Length; j++) {
                    UIEventListener.Get(uiDragScrollView[j].gameObject).onDragStart = onDragStart;
                    UIEventListener.Get(uiDragScrollView[j].gameObject).onDragEnd = onDragEnd;
                }
            }
        }

        private void switchAttributePanel(bool isForward) {
            // Drags are ignored while any clip plays, which keeps the index in step with the clip
            // that is showing.
            if(manimation.isPlaying) return;
            if(isForward) {
                // Forward stops at the configuration count; for example, with 3 configurations,
                // index 2 moves to 3 and plays "RebuildSelectAnim_3_2".
                if(currentAttributeIndex < weaponUpLvConFigurationsList.Count) {
                    TSingleton<AudioController>.GetInstance().PlayAudio(1101);
                    currentAttributeIndex++;
                    Debug.Log("当前选择属性index：" + currentAttributeIndex + "Animation=" + RebuildSelect_Anim + currentAttributeIndex + "_"
                        + (currentAttributeIndex - 1));
                    showAnimation(RebuildSelect_Anim + currentAttributeIndex + "_" + (currentAttributeIndex - 1), isForward);
                }
            }
            else {
                // Backward stops at 1; from 3 it moves to 2 and plays "RebuildSelectAnim_3_2" in
                // reverse.
                if(currentAttributeIndex > 1) {
                    TSingleton<AudioController>.GetInstance().PlayAudio(1102);
                    currentAttributeIndex--;
                    Debug.Log("当前选择属性index：" + currentAttributeIndex + "Animation=" + RebuildSelect_Anim + (currentAttributeIndex + 1) + "_"
                        + currentAttributeIndex);
                    showAnimation(RebuildSelect_Anim + (currentAttributeIndex + 1) + "_" + currentAttributeIndex, isForward);
                }
            }
        }

        // 应该在面板被自动remove时调用
        protected override void OnDestroy() {
            base.OnDestroy();
        }

        // 这个方法确保该脚本所在的GameObject被设置为disable
        public override bool Hide() {
            // Ends back key checking for this instance, reversing the registration made in Show.
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        private void showAnimation(string animationClip, bool bForward) {
            // Stopping first keeps a running clip from overlapping the new one.
            manimation.Stop();
            UIAnimationHelper.Instance.PlayAnimation(manimation, animationClip, bForward, 1f);
        }

        #region UI事件
        // 点击关闭按钮时响应
        private void OnClickClose(GameObject go) {
            Hide();

        }
        private void onClickTip(GameObject go) {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(3630), MessageTipType.Long);
        }
        private void onClickRebuilButton(GameObject go) {
            // Opens the slots only when the data manager allows an upgrade for this mode, starting
            // at index 1; otherwise it shows a message.
            if(TSingleton<WeaponeDataManager>.GetInstance().GetWeaponIsCanUpLvByModeId(weaponModeId)) {
                isInRebuildStatue = true;
                currentAttributeIndex = 1;
                showRebuildWeaponAttritutePanel();
                showAnimation(panelInRebuildAnimatin, true);
            }
            else {
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(3620), MessageTipType.Default);
            }
        }
        //点击直接购买4级
        private void onClickRebuilButton2(GameObject go) {
            // Buys the upgrade configuration that currentAttributeIndex selects, converting the
            // one-based index to a list index.
            PlayerUIManager.UIManager.Instance.GetPanel<WeaponRebuildBuyConfirmPanel>(UIPrefabManager.UIDefine["WeaponRebuildBuyConfirmPanel"], true).Show(weaponModeId, weaponUpLvConFigurationsList[currentAttributeIndex - 1].WeaponAttributeId);
        }
        private void onClickAttributePanelCloseButton(GameObject go) {
            // The entry clip is reversed only when the slots are open, so a second close plays
            // nothing.
            if(isInRebuildStatue) {
                showAnimation(panelInRebuildAnimatin, false);
            }
            isInRebuildStatue = false;
        }
        /// <summary>
        /// 拖动属性面板
        /// </summary>
        private void onDragEnd(GameObject go) {
            dragEndPosX = (int)Input.mousePosition.x;
            // A rightward drag (positive) steps back and a leftward drag steps forward; for
            // example, a start at 300 and an end at 250 gives -50, which steps forward.
            dragDistance = dragEndPosX - dragStarPosX;
            if(dragDistance > effectiveDistance) {
                switchAttributePanel(false);
            }
            else if(dragDistance < -effectiveDistance) {
                switchAttributePanel(true);
            }
        }

        private void onDragStart(GameObject go) {
            dragStarPosX = (int)Input.mousePosition.x;
        }
        #endregion
    }
}
