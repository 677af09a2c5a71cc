/*
 * Shows a purchase confirmation for one store item (hero, skin, weapon or frame decoration) or a
 * preview of a cloud prop (weapon, decoration or inscription), and sends the buy request when a
 * buy button is clicked. Awake copies scene references from an XDataStoreBuyConfirmPanel
 * component. Initialize finds the weapon widgets, wires the buttons and registers for buy results.
 * Show or ShowCloudInfo then turns on one content root for the item type and fills it. Show keeps
 * the StoreItem in _curStoreItem, which the buy buttons, the presell tag and the result handler
 * all read. A buy result that arrives while the panel is active hides it and opens a success or
 * error message, and Escape or the close button also hide it.
 */
namespace selneRo.Project.UIScript
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using selneRo.DataManager.HeroSkins;
    using selneRo.DataManager.WeaponData;
    using selneRo.GameLogic.GameHallLogic.HeroManagePage;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using selneRo.GameLogic.Others.ChargeSystem;
    using selneRo.GameLogic.UILogic;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
    using selneRo.Project.Assets.Scripts.DataManager.Error;
    using selneRo.Project.Assets.Scripts.DataManager.Stroe;
    using static selneRo.Project.Assets.Scripts.DataManager.UserData;
    using selneRo.Project.Assets.Scripts.GameLogic.Store;
    using selneRo.Project.Assets.Scripts.GameStates;
    using selneRo.Project.Assets.Scripts.Prop.GameProp;
    using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
    using selneRo.Project.Assets.Scripts.UIDataManager;
    using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;

    /// <summary>
    /// Gets panel showing and hiding from NGUIBasePanel. Its fields are filled in two ways: copied
    /// from the data component in Awake, or found by path in Initialize.
    /// </summary>
    public class StoreBuyConfirmPanel : NGUIBasePanel
    {
        /// <summary>
        /// Label under the weapon root. It is shown in place of the attribute views only for
        /// weapons whose AttributeLv is 1.
        /// </summary>
        private UILabel Desc;
        private Transform mWeaponRoot;
        private Transform mWeaponAttrRoot;
        /// <summary>
        /// Built over mWeaponAttrRoot in Initialize. ShowWeaponInfo fills it with one
        /// WeaponShowAttrItem per sub-attribute.
        /// </summary>
        private DragPanelManager mWeaponAttrDragPanel;
        /// <summary>
        /// Stays null when the MainAttr child is missing, and every use checks it first.
        /// </summary>
        private WeaponShowAttrItem mWeaponMainAttr;
        /// <summary>
        /// Fade tween that restarts from its beginning on every Show and ShowCloudInfo.
        /// </summary>
        public TweenAlpha twnAlpha;
        public GameObject objOneButtonRoot;
        public GameObject objTwoButtonRoot;
        public GameObject objHeroRoot;
        public GameObject objSkinRoot;
        public GameObject objWeaponRoot;
        public GameObject objGemRoot;
        public UILabel lbHeroName;
        public UILabel lbSkinHeroName;
        public UILabel lbSkinName;
        public UILabel lbWeaponName;
        public UITexture texHalfBody;
        public UITexture texWeaponIcon;
        public UISprite sprOneButtonPriceIcon;
        public UILabel lbOneButtonPrice;
        public UILabel lbTwoButtonPrice_Diamond;
        public UILabel lbTwoButtonPrice_Gold;
        public GameObject objCloseButton;
        public GameObject objBuyButton_0;
        public GameObject objBuyButton_1;
        public GameObject objBuyButton_2;
        public GameObject objDecorationRoot;
        public UILabel lbDecorationName;
        public GameObject objHeadFrameRoot;
        public GameObject objLoadingFrameRoot;
        public GameObject objTianTiFrameRoot;
        public UITexture texHeadFrame;
        public UITexture texLoadingFrame;
        public UITexture texTianTiFrame;
        public GameObject objEffectRoot;
        /// <summary>
        /// Passed to ShapeFrameDisplay.CurrentParam as the decoration description label.
        /// </summary>
        public UILabel description;
        /// <summary>The price display's logic, which its object's placeholder binds as that object wakes (after this Awake).</summary>
        public StoreItemPriceInfo priceDisplay { get { return this.mPriceDisplayObj == null ? null : this.mPriceDisplayObj.GetComponent<StoreItemPriceInfo>(); } }
        private GameObject mPriceDisplayObj;
        /// <summary>
        /// Set only by Show, from the store-item ID. It is null when that ID has no data, and then
        /// the buy buttons send nothing and buy results are ignored.
        /// </summary>
        private StoreItem _curStoreItem;
        /// <summary>
        /// Shown only for presell items by SetPresell, and hidden directly by ShowCloudInfo.
        /// </summary>
        private GameObject mPresellDescTag;
        private UILabel mOnsellTime;
        /// <summary>
        /// Label for the weapon's attribute level name, styled in ShowWeaponInfo.
        /// </summary>
        private UILabel WeaponLv;

        /// <summary>
        /// Copies each reference from the XDataStoreBuyConfirmPanel on the same object before
        /// base.Awake runs. Without that component, the public fields keep what they held and the
        /// private references stay null.
        /// </summary>
        protected override void Awake()
        {
            XDataStoreBuyConfirmPanel xData = base.GetComponent<XDataStoreBuyConfirmPanel>();
            if (xData != null)
            {
                // The panel's enabled flag follows the data component's flag.
                base.enabled = xData.enabled;
                this.twnAlpha = xData.twnAlpha;
                this.objOneButtonRoot = xData.objOneButtonRoot;
                this.objTwoButtonRoot = xData.objTwoButtonRoot;
                this.objHeroRoot = xData.objHeroRoot;
                this.objSkinRoot = xData.objSkinRoot;
                this.objWeaponRoot = xData.objWeaponRoot;
                this.objGemRoot = xData.objGemRoot;
                this.lbHeroName = xData.lbHeroName;
                this.lbSkinHeroName = xData.lbSkinHeroName;
                this.lbSkinName = xData.lbSkinName;
                this.lbWeaponName = xData.lbWeaponName;
                this.texHalfBody = xData.texHalfBody;
                this.texWeaponIcon = xData.texWeaponIcon;
                this.sprOneButtonPriceIcon = xData.sprOneButtonPriceIcon;
                this.lbOneButtonPrice = xData.lbOneButtonPrice;
                this.lbTwoButtonPrice_Diamond = xData.lbTwoButtonPrice_Diamond;
                this.lbTwoButtonPrice_Gold = xData.lbTwoButtonPrice_Gold;
                this.objCloseButton = xData.objCloseButton;
                this.objBuyButton_0 = xData.objBuyButton_0;
                this.objBuyButton_1 = xData.objBuyButton_1;
                this.objBuyButton_2 = xData.objBuyButton_2;
                this.objDecorationRoot = xData.objDecorationRoot;
                this.lbDecorationName = xData.lbDecorationName;
                this.objHeadFrameRoot = xData.objHeadFrameRoot;
                this.objLoadingFrameRoot = xData.objLoadingFrameRoot;
                this.objTianTiFrameRoot = xData.objTianTiFrameRoot;
                this.texHeadFrame = xData.texHeadFrame;
                this.texLoadingFrame = xData.texLoadingFrame;
                this.texTianTiFrame = xData.texTianTiFrame;
                this.objEffectRoot = xData.objEffectRoot;
                this.description = xData.description;
                // priceDisplay is read from the data component's object when used. Show and
                // ShowCloudInfo depend on its StoreItemPriceInfo.
                this.mPriceDisplayObj = xData.priceDisplay.gameObject;
                this.mPresellDescTag = xData.presellDescTag;
                this.mOnsellTime = xData.onsellTime;
                this.WeaponLv = xData.WeaponLv;
            }
            base.Awake();
        }

        /// <summary>
        /// Used as the confirm handler of the message shown after a decoration is bought. It
        /// switches to ShapeDisplayState first, then gets ChangeHeadPanel from the UI manager and
        /// shows it.
        /// </summary>
        private void ChangeToEquipDecoration()
        {
            GameStateManager.GetInstance().ChangeState(GameState.ShapeDisplayState);
            PlayerUIManager.UIManager.Instance.GetPanel<ChangeHeadPanel>(UIPrefabManager.UIDefine["ChangeHeadPanel"], true).Show();
        }

        /// <summary>
        /// Entry point for store purchases. itemType picks the content builder, itemId is the hero,
        /// skin, weapon or decoration ID that builder reads, and storeItemId is the store entry
        /// that buy requests use. An itemType outside the four cases leaves the content roots as
        /// they were but still shows the price.
        /// </summary>
        public void Show(StoreItem.BelongingType itemType, int itemId, int storeItemId)
        {
            // Registers this panel for back-key handling. Update checks this registration and Hide
            // resets it.
            ThirdPtfMgr.Instance.SetCheckKeyBack(base.GetInstanceID(), base.gameObject.name);
            base.Show();
            // Calling ResetToBeginning before PlayForward replays the fade from its first frame,
            // even if the panel is shown again while still visible.
            this.twnAlpha.ResetToBeginning();
            this.twnAlpha.PlayForward();
            // Loaded before the switch because ShowHeroInfo reads its sell type, and after it
            // SetPresell and the buy buttons read it.
            this._curStoreItem = GameStoreDataManager.GetInstance().GetData(storeItemId);
            switch (itemType)
            {
                case StoreItem.BelongingType.Hero:
                    this.ShowHeroInfo(itemId);
                    break;

                case StoreItem.BelongingType.Skin:
                    this.ShowSkinInfo(itemId);
                    break;

                case StoreItem.BelongingType.Weapon:
                    this.ShowWeaponInfo(itemId);
                    break;

                case StoreItem.BelongingType.Decoration:
                    this.ShowDecorationInfo(itemId);
                    break;
            }
            this.ShowPriceInfo(itemType, itemId);
            this.SetPresell();
            UITools.SetActive(this.priceDisplay.gameObject, true);
        }

        /// <summary>
        /// Preview-only variant with the same fade and back-key setup. Neither _curStoreItem nor
        /// the price display is filled, and the price and presell widgets are hidden, so the panel
        /// only shows the item. Item types outside the three cases leave the content roots
        /// unchanged.
        /// </summary>
        public void ShowCloudInfo(PropClassType itemType, int itemId)
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(base.GetInstanceID(), base.gameObject.name);
            base.Show();
            this.twnAlpha.ResetToBeginning();
            this.twnAlpha.PlayForward();
            switch (itemType)
            {
                case PropClassType.WEAPON:
                    this.ShowWeaponInfo(itemId);
                    break;

                case PropClassType.DECORATION:
                    this.ShowDecorationInfo(itemId);
                    break;

                case PropClassType.INSCRIPTION:
                    this.ShowInscriptionInfo(itemId);
                    break;
            }
            // SetPresell is not called here, so the presell tag is hidden directly.
            UITools.SetActive(this.mPresellDescTag, false);
            UITools.SetActive(this.priceDisplay.gameObject, false);
        }

        /// <summary>
        /// Shows the decoration root with the head-frame view and hides the half-body picture and
        /// the other frame roots. The optional roots are tested with Unity's object-to-bool check,
        /// so unassigned ones are skipped. The decoration's contents are filled by
        /// ShapeFrameDisplay.
        /// </summary>
        private void ShowDecorationInfo(int itemId)
        {
            this.objHeroRoot.SetActive(false);
            this.objSkinRoot.SetActive(false);
            this.objWeaponRoot.SetActive(false);
            this.objDecorationRoot.SetActive(true);
            this.objGemRoot.SetActive(false);
            if (this.texHalfBody)
            {
                this.texHalfBody.cachedGameObject.SetActive(false);
            }
            if (this.objHeadFrameRoot)
            {
                this.objHeadFrameRoot.SetActive(true);
            }
            if (this.objTianTiFrameRoot)
            {
                this.objTianTiFrameRoot.SetActive(false);
            }
            if (this.objLoadingFrameRoot)
            {
                this.objLoadingFrameRoot.SetActive(false);
            }
            // ShapeFrameDisplay takes its target widgets from the shared CurrentParam, so these
            // four must be set before ShowFrameInfo. They still point at this panel's widgets
            // afterwards.
            ShapeFrameDisplay.CurrentParam.lbDecorationName = this.lbDecorationName;
            ShapeFrameDisplay.CurrentParam.texHeadFrame = this.texHeadFrame;
            ShapeFrameDisplay.CurrentParam.objEffectRoot = this.objEffectRoot;
            ShapeFrameDisplay.CurrentParam.lbDecorationDesc = this.description;
            ShapeFrameDisplay.ShowFrameInfo(ShapeFrameDisplay.CurrentParam, itemId);
        }

        /// <summary>
        /// Shows the hero root and half-body picture, sets the name, and loads the picture of the
        /// hero's default skin. If the hero data is missing, it logs an error and leaves the name
        /// and texture from the previous showing.
        /// </summary>
        private void ShowHeroInfo(int itemId)
        {
            this.objHeroRoot.SetActive(true);
            this.objSkinRoot.SetActive(false);
            this.objWeaponRoot.SetActive(false);
            this.objDecorationRoot.SetActive(false);
            this.objGemRoot.SetActive(false);
            if (this.texHalfBody)
            {
                this.texHalfBody.cachedGameObject.SetActive(true);
            }
            DynamicCharactorData data = DynamicCharactorDataMgr.GetInstance().GetData(itemId);
            if (data == null)
            {
                Debug.LogError("Can not get hero data : " + itemId);
            }
            else
            {
                // A presell hero's name is left blank, and SetPresell later shows the presell tag
                // with the on-sale date.
                if ((this._curStoreItem != null) && (this._curStoreItem.SellsType == StoreItem.SellType.Presell))
                {
                    this.lbHeroName.text = string.Empty;
                }
                else
                {
                    this.lbHeroName.text = data.Name;
                }
                int heroDefaultSkinID = HeroSkinsDataManager.GetInstance().GetHeroDefaultSkinID(data.RoleID);
                // The texture is handed to a callback, and the check skips the assignment if
                // texHalfBody is gone or unassigned when it runs.
                HeroPictureManager.Instance.GetHeroSkinHalfBody(heroDefaultSkinID, delegate (Texture2D t) {
                    if (this.texHalfBody)
                    {
                        this.texHalfBody.mainTexture = t;
                    }
                });
            }
        }

        /// <summary>
        /// Shows the gem root and fills its children, found by the names InscriptionIcon, Frame,
        /// Bg, Num and AttrName; any missing child is skipped. Data comes from BattlePropManager by
        /// itemId, and if no prop is found the widgets keep their previous content.
        /// </summary>
        private void ShowInscriptionInfo(int itemId)
        {
            this.objHeroRoot.SetActive(false);
            this.objSkinRoot.SetActive(false);
            this.objWeaponRoot.SetActive(false);
            this.objDecorationRoot.SetActive(false);
            this.objGemRoot.SetActive(true);
            if (this.texHalfBody)
            {
                this.texHalfBody.cachedGameObject.SetActive(false);
            }
            if (this.objHeadFrameRoot)
            {
                this.objHeadFrameRoot.SetActive(true);
            }
            if (this.objTianTiFrameRoot)
            {
                this.objTianTiFrameRoot.SetActive(false);
            }
            if (this.objLoadingFrameRoot)
            {
                this.objLoadingFrameRoot.SetActive(false);
            }
            // Find returns null when no child matches the path, which leaves the matching widget
            // null below.
            Transform child = this.objGemRoot.transform.Find("InscriptionIcon");
            UITexture textureRight = ((child != null) && (null != child)) ? child.GetComponent<UITexture>() : null;
            child = this.objGemRoot.transform.Find("Frame");
            UITexture textureRightFrame = ((child != null) && (null != child)) ? child.GetComponent<UITexture>() : null;
            child = this.objGemRoot.transform.Find("Bg");
            UISprite spriteBg = ((child != null) && (null != child)) ? child.GetComponent<UISprite>() : null;
            child = this.objGemRoot.transform.Find("Num");
            UILabel labelRight = ((child != null) && (null != child)) ? child.GetComponent<UILabel>() : null;
            child = this.objGemRoot.transform.Find("AttrName");
            UILabel label = ((child != null) && (null != child)) ? child.GetComponent<UILabel>() : null;
            BattleProp prop = BattlePropManager.GetInstance().GetData(itemId);
            if (prop != null)
            {
                if ((null != spriteBg))
                {
                    // The background tint follows the prop's SubClass cast to
                    // PropSubClass_Inscription. Any value outside the four listed cases gets the
                    // same tint as Red.
                    switch ((PropSubClass_Inscription) prop.SubClass)
                    {
                        case PropSubClass_Inscription.Red:
                            spriteBg.color = new Color32(0xec, 0x21, 0x21, 0x84);
                            break;

                        case PropSubClass_Inscription.Blue:
                            spriteBg.color = new Color32(0x18, 0x20, 0xb8, 0x84);
                            break;

                        case PropSubClass_Inscription.Green:
                            spriteBg.color = new Color32(0x16, 0xbc, 0x2c, 0x84);
                            break;

                        case PropSubClass_Inscription.Purple:
                            spriteBg.color = new Color32(0xe3, 8, 0xdd, 0x84);
                            break;

                        default:
                            spriteBg.color = new Color32(0xec, 0x21, 0x21, 0x84);
                            break;
                    }
                }
                if (textureRight != null)
                {
                    textureRight.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(prop.Icon);
                }
                if (textureRightFrame != null)
                {
                    // The frame texture depends on both the icon and SpellLevel, while the icon
                    // texture depends on the icon alone.
                    textureRightFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(prop.Icon, prop.SpellLevel);
                }
                if (null != label)
                {
                    // The name color comes from StoreInscriptionItem_UI.getColorByGemType for the
                    // same SubClass, so the name color and the background tint both follow the one
                    // quality value.
                    PropSubClass_Inscription qualityType = (PropSubClass_Inscription) prop.SubClass;
                    label.color = StoreInscriptionItem_UI.getColorByGemType(qualityType);
                    label.text = string.Format("{0}", prop.Name);
                }
                if (labelRight != null)
                {
                    string attrDesc = prop.Description;
                    labelRight.text = string.Format("{0}", attrDesc);
                }
            }
        }

        /// <summary>
        /// Passes price display to StoreItemPriceInfo, and is skipped when the price object is
        /// missing or has no such component.
        /// </summary>
        private void ShowPriceInfo(StoreItem.BelongingType itemType, int itemId)
        {
            if (this.priceDisplay)
            {
                this.priceDisplay.ShowPriceInfo(itemType, itemId);
            }
        }

        /// <summary>
        /// Clears the back-key registration made in Show before the base hide, so Escape stops
        /// reaching this panel once it is hidden.
        /// </summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(base.GetInstanceID(), base.gameObject.name);
            return base.Hide();
        }

        /// <summary>
        /// Finds the weapon widgets by fixed paths under Animation/Content/WeaponRoot, where
        /// MainAttr is optional. InscriptionInfo is not involved here. InitEvent runs last, so the
        /// result callback is registered only after the widgets and buttons are set up.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Desc = base._cachedTransform.Find("Animation/Content/WeaponRoot/Desc").GetComponent<UILabel>();
            this.mWeaponRoot = base._cachedTransform.Find("Animation/Content/WeaponRoot/WeaponPos/Weapon");
            this.mWeaponAttrRoot = base._cachedTransform.Find("Animation/Content/WeaponRoot/BuffRoot");
            Transform mainAttr = base._cachedTransform.Find("Animation/Content/WeaponRoot/MainAttr");
            if (mainAttr != null)
            {
                this.mWeaponMainAttr = mainAttr.GetComponent<WeaponShowAttrItem>();
            }
            UIHelper.CheckComponent<TweenAlpha>(this.twnAlpha);
            UIHelper.CheckComponent<GameObject>(this.objOneButtonRoot);
            UIHelper.CheckComponent<GameObject>(this.objTwoButtonRoot);
            UIHelper.CheckComponent<GameObject>(this.objHeroRoot);
            UIHelper.CheckComponent<GameObject>(this.objSkinRoot);
            UIHelper.CheckComponent<UILabel>(this.lbHeroName);
            UIHelper.CheckComponent<UILabel>(this.lbSkinHeroName);
            UIHelper.CheckComponent<UILabel>(this.lbSkinName);
            UIHelper.CheckComponent<UITexture>(this.texHalfBody);
            UIHelper.CheckComponent<GameObject>(this.objCloseButton);
            // The drag panel is built over mWeaponAttrRoot as found above, and ShowWeaponInfo
            // fills it later.
            this.mWeaponAttrDragPanel = new DragPanelManager(this.mWeaponAttrRoot);
            // Assigning onClick replaces any delegate already on the listener, so each button
            // fires only its own handler.
            UIEventListener.Get(this.objBuyButton_0).onClick = new UIEventListener.VoidDelegate(this.OnClickBuyButton_0);
            UIEventListener.Get(this.objBuyButton_1).onClick = new UIEventListener.VoidDelegate(this.OnClickBuyButton_1);
            UIEventListener.Get(this.objBuyButton_2).onClick = new UIEventListener.VoidDelegate(this.OnClickBuyButton_2);
            UIEventListener.Get(this.objCloseButton).onClick = new UIEventListener.VoidDelegate(this.OnClickClose);
            this.InitEvent();
        }

        private void InitEvent()
        {
            // Every buy result from GameStoreStrategy reaches _OnNotifyBuyItemResult, including
            // results not started from this panel. That is why the handler checks the active state
            // and the item ID.
            GameStoreStrategy.AddBuyGameStoreItemResultCallback(new UnityAction<int, ErrorData, int>(this._OnNotifyBuyItemResult));
        }

        protected override void OnDestroy()
        {
            // A new delegate over the same instance method compares equal to the one added in
            // InitEvent, so this removes that registration before the panel is destroyed.
            GameStoreStrategy.RemvoeBuyGameStoreItemResultCallback(new UnityAction<int, ErrorData, int>(this._OnNotifyBuyItemResult));
            base.OnDestroy();
        }

        /// <summary>
        /// Single-price buy that needs a loaded store item with a positive ID, and always buys a
        /// count of 1. It pays with ItemPriceType_1 unless Price_1 is zero or less, in which case
        /// it pays with ItemPriceType_2. For example, Price_1 = 0 selects ItemPriceType_2, and
        /// Price_1 = 50 selects ItemPriceType_1.
        /// </summary>
        private void OnClickBuyButton_0(GameObject go)
        {
            if ((this._curStoreItem != null) && (this._curStoreItem.ID > 0))
            {
                USERDATETYPE btype = (this._curStoreItem.Price_1 <= 0) ? this._curStoreItem.ItemPriceType_2 : this._curStoreItem.ItemPriceType_1;
                GameStoreStrategy.RequestBuyGameStoreItem(this._curStoreItem.ID, 1, btype);
            }
        }

        /// <summary>
        /// In the two-price layout this button always pays with ItemPriceType_1 and
        /// OnClickBuyButton_2 with ItemPriceType_2. Neither one looks at the price values.
        /// </summary>
        private void OnClickBuyButton_1(GameObject go)
        {
            if ((this._curStoreItem != null) && (this._curStoreItem.ID > 0))
            {
                GameStoreStrategy.RequestBuyGameStoreItem(this._curStoreItem.ID, 1, this._curStoreItem.ItemPriceType_1);
            }
        }

        private void OnClickBuyButton_2(GameObject go)
        {
            if ((this._curStoreItem != null) && (this._curStoreItem.ID > 0))
            {
                GameStoreStrategy.RequestBuyGameStoreItem(this._curStoreItem.ID, 1, this._curStoreItem.ItemPriceType_2);
            }
        }

        /// <summary>
        /// Update also calls this for Escape and passes null, since the argument is unused.
        /// </summary>
        private void OnClickClose(GameObject go)
        {
            this.Hide();
        }

        /// <summary>
        /// Acts only while this panel is active in the hierarchy and has a store item, and it hides
        /// the panel first. On success for this item, a decoration gets a confirm message whose
        /// handler opens the frame screen, any other item except a hero gets a plain message, and a
        /// hero gets no message here. On failure, the quick-charge error code raises a charge event
        /// outside hero selection, and any other error shows its description.
        /// </summary>
        private void _OnNotifyBuyItemResult(int id, ErrorData errorData, int iCount)
        {
            if (base.gameObject.activeInHierarchy && (this._curStoreItem != null))
            {
                this.Hide();
                if (errorData == null)
                {
                    // A success result for a different item ID only hides the panel.
                    if (id == this._curStoreItem.ID)
                    {
                        // The decoration check reads the entry again by the result ID, while the
                        // hero check uses _curStoreItem. Both name the same entry, because id
                        // equals _curStoreItem.ID at this point.
                        StoreItem store = GameStoreDataManager.GetInstance().GetData(id);
                        if ((store != null) && (store.Beloning == StoreItem.BelongingType.Decoration))
                        {
                            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIHelper.getString(0x1aa), new BaseMessage.OnClickHandler(this.ChangeToEquipDecoration), MessageTipType.Default);
                        }
                        else if (this._curStoreItem.Beloning != StoreItem.BelongingType.Hero)
                        {
                            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(0x1ab), MessageTipType.Default);
                        }
                    }
                }
                else if ((errorData.ErrorCode == ChargeSystem.GetInstance().QuickJumpChargeErrorID) && (GameStateManager.GetInstance().CurrentState != GameState.SelectHeroState))
                {
                    UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.RequestQuickJumpCharge, errorData.ErrorDesc);
                }
                else
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(errorData.ErrorDesc, MessageTipType.Default);
                }
            }
        }

        /// <summary>
        /// Hides the presell tag, then shows it again only for a presell item. It writes the item's
        /// BeginTime as year, month and day with the format's literal date characters, and
        /// mOnsellTime is optional.
        /// </summary>
        private void SetPresell()
        {
            UITools.SetActive(this.mPresellDescTag, false);
            if ((this._curStoreItem != null) && (this._curStoreItem.SellsType == StoreItem.SellType.Presell))
            {
                UITools.SetActive(this.mPresellDescTag, true);
                if ((bool)this.mOnsellTime)
                {
                    this.mOnsellTime.text = this._curStoreItem.BeginTime.ToString("yyyy年MM月dd日");
                }
            }
        }

        /// <summary>
        /// Shows the skin root and half-body picture, names the hero that owns the skin and the
        /// skin itself, and loads that skin's half-body picture. Missing skin data logs an error
        /// and stops there. Missing hero data only logs, leaving the hero name label as it was.
        /// </summary>
        private void ShowSkinInfo(int itemId)
        {
            this.objHeroRoot.SetActive(false);
            this.objSkinRoot.SetActive(true);
            this.objWeaponRoot.SetActive(false);
            this.objDecorationRoot.SetActive(false);
            this.objGemRoot.SetActive(false);
            if (this.texHalfBody)
            {
                this.texHalfBody.cachedGameObject.SetActive(true);
            }
            HeroSkinsData skinData = HeroSkinsDataManager.GetInstance().GetDataByID(itemId);
            if (skinData == null)
            {
                Debug.LogError("Can not get skinData : " + itemId);
            }
            else
            {
                DynamicCharactorData data = DynamicCharactorDataMgr.GetInstance().GetData(skinData.HeroID);
                if (data != null)
                {
                    if (null != this.lbSkinHeroName)
                    {
                        this.lbSkinHeroName.text = data.Name;
                    }
                }
                else
                {
                    Debug.LogError("Can not get actorData : " + itemId);
                }
                if (null != this.lbSkinName)
                {
                    this.lbSkinName.text = skinData.Name;
                }
                // The picture is loaded by the skin ID itself, unlike ShowHeroInfo, which looks up
                // the default skin first.
                HeroPictureManager.Instance.GetHeroSkinHalfBody(itemId, delegate (Texture2D tex) {
                    if (null != this.texHalfBody)
                    {
                        this.texHalfBody.mainTexture = tex;
                    }
                });
            }
        }

        /// <summary>
        /// Shows the weapon root, styles the level label and loads the model into mWeaponRoot. It
        /// then picks a hero ID, chosen by the current game state, so the attributes can be
        /// computed for that hero. Level-1 weapons show a prop description, and other levels show
        /// the main attribute and a list of sub-attributes.
        /// </summary>
        private void ShowWeaponInfo(int itemId)
        {
            this.objHeroRoot.SetActive(false);
            this.objSkinRoot.SetActive(false);
            this.objWeaponRoot.SetActive(true);
            this.objDecorationRoot.SetActive(false);
            this.objGemRoot.SetActive(false);
            if (this.texHalfBody)
            {
                this.texHalfBody.cachedGameObject.SetActive(false);
            }
            WeaponData dataByID = WeaponeDataManager.GetInstance().GetDataByID(itemId);
            if (dataByID == null)
            {
                Debug.LogError("Can not get data : " + itemId);
            }
            else
            {
                if (null != this.lbWeaponName)
                {
                    // An AttributeLv of 5 or more uses an outline and lower levels use a shadow,
                    // both in OutLineColor. For example, level 5 gets Outline and level 4 gets
                    // Shadow.
                    if (dataByID.AttributeLv >= 5)
                    {
                        this.WeaponLv.effectStyle = UILabel.Effect.Outline;
                        this.WeaponLv.effectColor = dataByID.OutLineColor;
                    }
                    else
                    {
                        this.WeaponLv.effectStyle = UILabel.Effect.Shadow;
                        this.WeaponLv.effectColor = dataByID.OutLineColor;
                    }
                    this.WeaponLv.color = dataByID.AttributeColor;
                    this.WeaponLv.text = dataByID.AttributeName;
                    this.lbWeaponName.text = dataByID.Name;
                }
                UIWeaponLoader.ShowWeaponModel(this.mWeaponRoot, dataByID, UIWeaponLoader.UseParam.Param1);
                // Starts at 0, and every branch below sets it before the attributes are read.
                int weaponCanUseDefaultHeroID = 0;
                WeaponShowParam weaponMainAttrInfo = new WeaponShowParam();
                List<WeaponShowParam> weaponSubAttrList = new List<WeaponShowParam>();
                // In hero detail view, the store avatar's current hero is used. The weapon's
                // default usable hero is used instead when the cloud detail panel is showing or
                // that ID is 0 or less.
                if (GameStateManager.GetInstance().CurrentState == GameState.ShowHeroDetailInfoState)
                {
                    if (!StoreCloudDetailPanel.showing)
                    {
                        weaponCanUseDefaultHeroID = StoreAvatarPanel.CurShowHeroRoleId;
                        if (weaponCanUseDefaultHeroID <= 0)
                        {
                            weaponCanUseDefaultHeroID = WeaponHelper.GetWeaponCanUseDefaultHeroID(itemId);
                        }
                    }
                    else
                    {
                        weaponCanUseDefaultHeroID = WeaponHelper.GetWeaponCanUseDefaultHeroID(itemId);
                    }
                    WeaponHelper.GetWeaponMainAttr(dataByID.AttributeId, weaponCanUseDefaultHeroID, ref weaponMainAttrInfo);
                    weaponSubAttrList = WeaponHelper.GetWeaponSubAttrList(dataByID.AttributeId, weaponCanUseDefaultHeroID);
                }
                else
                {
                    List<DynamicCharactorData> usableHeroes;
                    // In hero selection, the ID comes from the ban-pick model when that system is
                    // active, and from the normal selection otherwise.
                    if (GameStateManager.GetInstance().CurrentState == GameState.SelectHeroState)
                    {
                        if (BanSelHeroSystem.GetInstance().IsActive)
                        {
                            weaponCanUseDefaultHeroID = BanSelHeroModel.GetInstance().GetSelectInfo().GetSelfInfo().SelectHeroID;
                        }
                        else
                        {
                            weaponCanUseDefaultHeroID = SelectHeroSystem.GetInstance().PlayerSelectMgr.GetUserSelectHeroId();
                        }
                        WeaponHelper.GetWeaponMainAttr(dataByID.AttributeId, weaponCanUseDefaultHeroID, ref weaponMainAttrInfo);
                        weaponSubAttrList = WeaponHelper.GetWeaponSubAttrList(dataByID.AttributeId, weaponCanUseDefaultHeroID);
                    }
                    else if (GameStateManager.GetInstance().CurrentState == GameState.HeroManageState)
                    {
                        weaponCanUseDefaultHeroID = HeroManagePageMgr.GetInstance().CurShowHeroID;
                        WeaponHelper.GetWeaponMainAttr(dataByID.AttributeId, weaponCanUseDefaultHeroID, ref weaponMainAttrInfo);
                        weaponSubAttrList = WeaponHelper.GetWeaponSubAttrList(dataByID.AttributeId, weaponCanUseDefaultHeroID);
                    }
                    else if (GameStateManager.GetInstance().CurrentState == GameState.StoreState)
                    {
                        // In the store, a CurShowHeroRoleId of 0 falls back to the weapon's usable
                        // heroes. With exactly one, its RoleID is used; with any other count an
                        // error is logged and the attributes are read for hero 0.
                        weaponCanUseDefaultHeroID = StoreAvatarPanel.CurShowHeroRoleId;
                        if (weaponCanUseDefaultHeroID == 0)
                        {
                            usableHeroes = WeaponHelper.GetWeaponCanUseHeroDataList(dataByID.ID);
                            if (usableHeroes.Count == 1)
                            {
                                weaponCanUseDefaultHeroID = usableHeroes[0].RoleID;
                            }
                            else
                            {
                                Debug.LogError("武器对应角色不唯一");
                            }
                        }
                        WeaponHelper.GetWeaponMainAttr(dataByID.AttributeId, weaponCanUseDefaultHeroID, ref weaponMainAttrInfo);
                        weaponSubAttrList = WeaponHelper.GetWeaponSubAttrList(dataByID.AttributeId, weaponCanUseDefaultHeroID);
                    }
                    else
                    {
                        // Any other state uses the weapon's default usable hero.
                        weaponCanUseDefaultHeroID = WeaponHelper.GetWeaponCanUseDefaultHeroID(itemId);
                        WeaponHelper.GetWeaponMainAttr(dataByID.AttributeId, weaponCanUseDefaultHeroID, ref weaponMainAttrInfo);
                        weaponSubAttrList = WeaponHelper.GetWeaponSubAttrList(dataByID.AttributeId, weaponCanUseDefaultHeroID);
                    }
                }
                // Level-1 weapons replace both attribute views with the description text of the
                // BattleProp that shares the weapon's ID.
                if (dataByID.AttributeLv == 1)
                {
                    if (this.mWeaponMainAttr)
                    {
                        NGUITools.SetActive(this.mWeaponMainAttr.gameObject, false);
                    }
                    if (this.mWeaponAttrRoot != null)
                    {
                        NGUITools.SetActive(this.mWeaponAttrRoot.gameObject, false);
                    }
                    if (this.Desc != null)
                    {
                        NGUITools.SetActive(this.Desc.gameObject, true);
                    }
                    BattleProp prop = BattlePropManager.GetInstance().GetData(dataByID.ID);
                    if (prop != null)
                    {
                        this.Desc.text = prop.Description;
                    }
                }
                else
                {
                    if (this.mWeaponMainAttr)
                    {
                        NGUITools.SetActive(this.mWeaponMainAttr.gameObject, true);
                        this.mWeaponMainAttr.UpdateItemInfo(weaponMainAttrInfo);
                    }
                    if (this.Desc != null)
                    {
                        NGUITools.SetActive(this.Desc.gameObject, false);
                    }
                    if (this.mWeaponAttrRoot != null)
                    {
                        NGUITools.SetActive(this.mWeaponAttrRoot.gameObject, true);
                    }
                    // Refills the list from weaponSubAttrList, then resets the panel position so a
                    // scroll offset left from the previous weapon does not carry over.
                    this.mWeaponAttrDragPanel.UpdateItems<WeaponShowParam>("WeaponShowAttrItem", weaponSubAttrList);
                    this.mWeaponAttrDragPanel.ResetPanelPosition();
                }
            }
        }

        /// <summary>
        /// Polls every frame. Releasing Escape while this panel has back-key support closes it the
        /// same way as the close button, and since Hide clears that support, Escape no longer
        /// reaches this panel after it closes.
        /// </summary>
        private void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(base.GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                this.OnClickClose(null);
            }
        }
    }
}
