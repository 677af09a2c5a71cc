/*
 * Binds one cloud-store entry's widgets to a CloudItemInfo and offers static helpers that other
 * store views reuse to fill icons, names and award prefabs for an item id. Awake copies widget
 * references from the XDataStoreCloudItem component on the same object and wires the buy and
 * detail clicks; UpdateItemInfo must run after Awake, because it writes into those references.
 * UpdateItemInfo sets names through SetTypeInfo, fills purchase progress and price, picks a status
 * overlay in updateItemStatus, then shows at most one icon root based on the item's BattleProp
 * class type. The static sNameColor is shared by every instance and by SetTypeInfo callers. Clicks
 * go either to a confirm panel cached statically on StoreCloudPanel or to a callback that the
 * owning panel installs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using static selneRo.Project.Assets.Scripts.DataManager.UserData;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.Others.CloudSystem;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// One instance per visible cloud item; it holds widget references and the info it was last
    /// given.
    /// </summary>
    public class StoreCloudItem : MonoBehaviour
    {
        UITexture mItemIcon = null;
        UILabel mItemType = null;
        UILabel mItemName = null;
        UILabel mItemName2 = null;
        UISprite mProgressBar = null;
        UISprite mPriceIcon = null;
        UILabel mProgressLbl = null;
        UILabel mUnitPrice = null;
        GameObject mNotOpen = null;
        GameObject mOver = null;
        GameObject mPossess = null;
        GameObject mPriceObj = null;
        GameObject mHighLight = null;
        GameObject mWeaponRoot = null;
        UISlider mSlider = null;
        UILabel mOverLbl = null;
        GameObject mRoot = null;

        /// <summary>
        /// Shared by all instances and by the static SetTypeInfo. Each Awake overwrites it with its
        /// own name label's colour. SetTypeInfo puts hero, skin and weapon names back to this
        /// colour after decorate or inscription entries have recoloured the reused label.
        /// </summary>
        private static Color sNameColor;

        /// <summary>
        /// Last data passed to UpdateItemInfo. GetData, the click handlers and updateItemStatus all
        /// read it, so it stays null until the first update.
        /// </summary>
        CloudItemInfo mInfo = null;
        /// <summary>
        /// Installed by the owning panel through SetDetailCallback and invoked with this item on a
        /// detail click.
        /// </summary>
        StoreCloudPanel.DetailCallbackFunc mDetailCallback;

        void Awake()
        {
            // All widget references come from this sibling data component; without it none are
            // assigned and no click handlers are attached.
            XDataStoreCloudItem storeCloud = GetComponent<XDataStoreCloudItem>();
            if (storeCloud != null)
            {
                // Mirrors the data component's enabled flag onto this behaviour.
                base.enabled = storeCloud.enabled;
                this.mItemIcon = storeCloud.ItemIcon;
                this.mItemType = storeCloud.ItemType;
                this.mItemName = storeCloud.ItemName;
                this.mItemName2 = storeCloud.ItemName2;
                this.mProgressBar = storeCloud.ProgressBar;
                mProgressLbl = storeCloud.ProgressLbl;
                mUnitPrice = storeCloud.UnitPrice;
                mNotOpen = storeCloud.NotOpen;
                mOver = storeCloud.Over;
                mPossess = storeCloud.Possess;
                mPriceObj = storeCloud.PriceObj;
                mPriceIcon = storeCloud.PriceIcon;
                mHighLight = storeCloud.HighLight;
                mWeaponRoot = storeCloud.WeaponRoot;
                mRoot = storeCloud.GemRoot;
                // The slider is found by child name rather than taken from the data component, so
                // the prefab needs a child named ProgressBar that carries a UISlider.
                mSlider = gameObject.transform.Find("ProgressBar").GetComponent<UISlider>();
                // The sold-out or ended text is a label on the same object as the over overlay, so
                // updateItemStatus can set its text and toggle it together.
                mOverLbl = mOver.GetComponent<UILabel>();
                sNameColor = mItemName.color;

                if (null != mPriceObj)
                {
                    // Only the price object starts a purchase; it is visible only while the item
                    // is on sale.
                    UIEventListener.Get(mPriceObj).onClick = OnClickBuy;
                }

                // A click anywhere else on the item opens its details through the owner's
                // callback.
                UIEventListener.Get(gameObject).onClick = OnClickDetail;

            }

            Init();
        }

        void Init()
        {
            // Unity does not start coroutines on an inactive GameObject, so the start is skipped
            // for an inactive item.
            if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Refreshes the whole item from a CloudItemInfo. force reaches only SetWeaponIcon, where
        /// it discards an already built weapon icon so a reused item can show a different weapon.
        /// </summary>
        public void UpdateItemInfo(object data, bool force=false)
        {
            CloudItemInfo cloudItemInfo = data as CloudItemInfo;
            mInfo = cloudItemInfo;
            // Icon size 2 requests the half-body hero or skin picture for mItemIcon.
            SetTypeInfo(cloudItemInfo.itemId, mItemIcon, mItemName, mItemName2, mItemType, 2);
            // Fill ratio is purchases so far over the configured maximum, e.g. 3 of 12 bought
            // gives 0.25; multiplying by 1f makes the division floating point even when both
            // counts are integers.
            mSlider.value = cloudItemInfo.hasBuyTimes * 1f / cloudItemInfo.cfgMaxBuyTimes;
            mProgressLbl.text = string.Format("{0} / {1}", cloudItemInfo.hasBuyTimes, cloudItemInfo.cfgMaxBuyTimes);
            // Appending string.Empty turns the numeric unit price into label text.
            mUnitPrice.text = cloudItemInfo.costUnit + string.Empty;
            // The raw cost type is cast to USERDATETYPE so the shared store helper can pick the
            // matching currency sprite.
            mPriceIcon.spriteName = StoreItem_UI.GetPriceTypeIcon((USERDATETYPE)cloudItemInfo.costType);
            updateItemStatus();
            // The class type decides both which icon builder runs and which of the three icon
            // roots stays visible; an id without BattleProp data leaves every root as it was.
            BattleProp bp = BattlePropManager.GetInstance().GetData(cloudItemInfo.itemId);
            if (null != bp)
            {
                switch (bp.ClassType)
                {
                    case PropClassType.E_CLASSTYPE_WEAPON:
                        {
                            SetWeaponIcon(cloudItemInfo.itemId, mWeaponRoot, force);
                        }
                        break;
                    case PropClassType.E_CLASSTYPE_DECORATE:
                        {
                            // Decorate items get the big award prefab, scaled by an ancestor
                            // ScaleTarget when one exists; inscriptions get the small gem prefab
                            // without scaling. Both go under mRoot, which AddAwardItem clears
                            // first.
                            AddAwardItem(mRoot, cloudItemInfo.itemId, 1, AwardItemSize.E_BIG, true);
                        }
                        break;
                    case PropClassType.E_CLASSTYPE_INSCRIPTION:
                        {
                            AddAwardItem(mRoot, cloudItemInfo.itemId, 1, AwardItemSize.E_GEM_SMALL);
                        }
                        break;
                }
                // Hero and skin items use the texture SetTypeInfo filled, weapons the prefab under
                // mWeaponRoot, decorate and inscription items the prefab under mRoot; any other
                // class type hides all three.
                mWeaponRoot.gameObject.SetActive(PropClassType.E_CLASSTYPE_WEAPON == bp.ClassType);
                mItemIcon.gameObject.SetActive(bp.ClassType == PropClassType.E_CLASSTYPE_HERO || PropClassType.E_CLASSTYPE_SKIN == bp.ClassType);
                mRoot.gameObject.SetActive(bp.ClassType == PropClassType.E_CLASSTYPE_DECORATE || PropClassType.E_CLASSTYPE_INSCRIPTION == bp.ClassType);
            }
        }

        /// <summary>
        /// Fills an icon texture, two name labels and an optional type label for an item id,
        /// branching on the BattleProp class type. iconsize selects the hero or skin picture: 1
        /// head, 2 half body, 3 full picture; any other value loads nothing. Pictures are delivered
        /// through callbacks that set texObj.mainTexture when invoked. typeLbl may be null, but
        /// nameLbl1 and nameLbl2 are always written. An unknown id, or a class other than the five
        /// handled, sets every written label to empty text.
        /// </summary>
        public static void SetTypeInfo(int item_id, UITexture texObj, UILabel nameLbl1, UILabel nameLbl2,UILabel typeLbl, int iconsize)
        {
            int item_id_ = item_id;
            string text_name_1 = string.Empty;
            string text_name_2 = string.Empty;
            string text_type = string.Empty;
            BattleProp bp = BattlePropManager.GetInstance().GetData(item_id_);
            Texture2D frameTex = null;
            if (null != bp)
            {
                PropClassType type = bp.ClassType;
                switch (type)
                {
                    case PropClassType.E_CLASSTYPE_HERO:
                        {
                            // Hero entries look up skin data by hero id; head and full-picture
                            // requests use the skin id from that data, while size 2 asks for the
                            // default half picture by hero id.
                            HeroSkinsData heroInfo = HeroSkinsDataManager.GetInstance().GetDataByHeroID(item_id_);
                            if (null != heroInfo)
                            {
                                switch (iconsize)
                                {
                                    case 1:
                                        HeroPictureManager.Instance.GetHeroSkinHead(heroInfo.ID, (tex) => { texObj.mainTexture = tex; });
                                        break;
                                    case 2:
                                        HeroPictureManager.Instance.GetHeroDefaultHalfSkin(item_id_, (tex) => { texObj.mainTexture = tex; });
                                        break;
                                    case 3:
                                        HeroPictureManager.Instance.GetHeroSkinPicture(heroInfo.ID, (tex) => { texObj.mainTexture = tex; });
                                        break;
                                }
                                
                                // Heroes show only their own name, so the second label is cleared.
                                text_name_1 = GetHeroName(item_id_, nameLbl1);
                                text_name_2 = string.Empty;
                            }

                            // The colour and type text are set even when no skin data was found
                            // for the hero.
                            nameLbl1.color = sNameColor;
                            text_type = UIHelper.getString(54);
                        }
                        break;
                    case PropClassType.E_CLASSTYPE_SKIN:
                        {
                            HeroSkinsData skinInfo = HeroSkinsDataManager.GetInstance().GetDataByID(item_id_);
                            if (null != skinInfo)
                            {
                                switch (iconsize)
                                {
                                    case 1:
                                        HeroPictureManager.Instance.GetHeroSkinHead(skinInfo.ID, (tex) => { texObj.mainTexture = tex; });
                                        break;
                                    case 2:
                                        HeroPictureManager.Instance.GetHeroSkinHalfBody(skinInfo.ID, (tex) => { texObj.mainTexture = tex; });
                                        break;
                                    case 3:
                                        HeroPictureManager.Instance.GetHeroSkinPicture(skinInfo.ID, (tex) => { texObj.mainTexture = tex; });
                                        break;
                                }
                                
                                // The skin name goes on the first label and the owning hero's name
                                // on the second, both checked against nameLbl1.
                                text_name_1 = UITools.CheckLanguageString(nameLbl1, skinInfo.Name);
                                text_name_2 = GetHeroName(skinInfo.HeroID, nameLbl1);
                            }

                            nameLbl1.color = sNameColor;
                            text_type = UIHelper.getString(147);
                        }
                        break;
                    case PropClassType.E_CLASSTYPE_DECORATE:
                        {
                        //头像框
                        frameTex = TextureResMgr.Instance.GetShapeFrameTex(item_id_);
                            texObj.mainTexture=frameTex;
                            

                        // Texture2 and Texture3 are siblings of texObj under the same parent and
                        // are reused across item types. Texture3 is shown only for decorate
                        // entries and Texture2 only for inscriptions, so each branch sets both.
                        Transform objText2 = texObj.parent.transform.FindChild("Texture2");
                        if (null != objText2)
                        {
                            objText2.gameObject.SetActive(false);
                        }

                        Transform objText3 = texObj.parent.transform.FindChild("Texture3");
                        if (null != objText3)
                        {
                            objText3.gameObject.SetActive(true);
                        }

                        
                        // Decorate names come straight from the BattleProp name, with no language
                        // check.
                        text_name_1 = bp.Name;
                        text_name_2 = string.Empty;
                        // Decorate names get their own fixed label colour; this is why the hero,
                        // skin and weapon branches reset the colour to sNameColor.
                        nameLbl1.color = new Color32(0x78, 0xdb, 0xe0, 0xff);
                        text_type = UIHelper.getString(3495);
                        }
                        break;
                    case PropClassType.E_CLASSTYPE_WEAPON:
                        {
                            texObj.mainTexture = TextureResMgr.Instance.GetWeaponTex(item_id_);
                            WeaponData weaponInfo = WeaponeDataManager.GetInstance().GetDataByID(item_id_);
                            if (null != weaponInfo)
                            {
                                text_name_1 = UITools.CheckLanguageString(nameLbl1, weaponInfo.Name);
                            }

                            // Weapons show the name of the default hero that can use them on the
                            // second label; this is the only branch that passes nameLbl2 to
                            // GetHeroName.
                            text_name_2 = GetHeroName(WeaponHelper.GetWeaponCanUseDefaultHeroID(item_id_), nameLbl2);

                            nameLbl1.color = sNameColor;

                            text_type = UIHelper.getString(148);
                        }
                        break;
                    case PropClassType.E_CLASSTYPE_INSCRIPTION:
                        {
                            // Inscription icon and frame textures are both keyed by bp.Icon; the
                            // frame texture also depends on the spell level.
                            texObj.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(bp.Icon);
                            Transform objText2 = texObj.parent.transform.FindChild("Texture2");
                            if (null != objText2)
                            {
                                UITexture texOBJ = texObj.parent.transform.FindChild("Texture2").GetComponent<UITexture>();
                                if (null != texOBJ)
                                {
                                    texOBJ.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(bp.Icon, bp.SpellLevel);
                                }
                                objText2.gameObject.SetActive(true);
                            }
                            Transform objText3 = texObj.parent.transform.FindChild("Texture3");
                            if (null != objText3)
                            {
                                objText3.gameObject.SetActive(false);
                            }

                            PropSubClass_Inscription gemType = (PropSubClass_Inscription)bp.SubClass;
                            // Name colour follows the inscription sub-class; the second name stays
                            // empty.
                            nameLbl1.color = StoreInscriptionItem_UI.getColorByGemType(gemType);
                            text_name_1 = string.Format("{0}", bp.Name);
                            text_type = UIHelper.getString(44);
                        }
                        break;
                }
            }
            
            // Labels are always overwritten, so an item that resolves to nothing clears any
            // earlier text.
            nameLbl1.text = text_name_1;
            nameLbl2.text = text_name_2;
            if (null != typeLbl)
            {
                typeLbl.text = text_type;
            }
            
        }

        /// <summary>
        /// Returns the hero's name from the dynamic character data, passed through
        /// CheckLanguageString with lbl. An unknown id logs an error and yields an empty string.
        /// </summary>
        static string GetHeroName(int heroid, UILabel lbl)
        {
            DynamicCharactorData data = DynamicCharactorDataMgr.GetInstance().GetData(heroid);
            if (null != data)
            {
                return UITools.CheckLanguageString(lbl, data.Name);
            }
            Debug.LogError("StoreCloudItem: Can not find HeroID : "+ heroid);
            return string.Empty;
        }

        /// <summary>
        /// Builds the big award prefab for a weapon under itemRoot at most once. Existing children
        /// make it return early unless force destroys them first, so repeated updates keep the
        /// current icon. Nothing happens when no prefab exists for the id or itemRoot is null.
        /// </summary>
        public static void SetWeaponIcon(int itemid, GameObject itemRoot, bool force = false)
        {
            GameObject targetPrefab = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.E_BIG, itemid);
            if (targetPrefab != null && itemRoot != null)
            {
                if (force)
                {
                    NGUITools.DestroyChildren(itemRoot.transform);
                }
                // Checked after the optional destroy, so a forced call always rebuilds and a plain
                // call only fills an empty root.
                if (itemRoot.transform.childCount > 0)
                    return;
                GameObject element = NGUITools.AddChild(itemRoot.gameObject, targetPrefab);
                if (element != null)
                {
                    element.SetActive(true);
                    BaseAward cloudAwardItem = element.GetComponent<BaseAward>();
                    if (cloudAwardItem != null)
                    {
                        cloudAwardItem.ShowItemInfo(itemid, 1);
                        cloudAwardItem.SetShow(false);
                        // Child layers are copied from the root so the new icon renders on the
                        // same layer as the root.
                        NGUITools.SetChildLayer(cloudAwardItem.transform, itemRoot.gameObject.layer);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a gem widget from an inscription BattleProp; a null bp leaves the widget
        /// untouched. Children named InscriptionIcon, Frame and Bg must exist, because each Find
        /// result is dereferenced directly.
        /// </summary>
        public static void SetGemIcon(BattleProp bp, GameObject gemRoot) {

            if (null != bp) {

                UITexture texObj = gemRoot.transform.Find("InscriptionIcon").GetComponent<UITexture>();
                UITexture texFrame = gemRoot.transform.Find("Frame").GetComponent<UITexture>();
                UISprite bg = gemRoot.transform.Find("Bg").GetComponent<UISprite>();
                PropSubClass_Inscription gemSubType = (PropSubClass_Inscription)bp.SubClass;
                if (null != bg)
                {
                    // Each inscription sub-class gets its own background tint; unknown sub-classes
                    // fall back to the attack colour.
                    switch (gemSubType)
                    {
                        case PropSubClass_Inscription.E_SUBCLASS_ATTACK:
                            bg.color = new Color32(0xec, 0x21, 0x21, 0x84);
                            break;
                        case PropSubClass_Inscription.E_SUBCLASS_DEFENSE:
                            bg.color = new Color32(0x18, 0x20, 0xb8, 0x84);
                            break;
                        case PropSubClass_Inscription.E_SUBCLASS_ASSIST:
                            bg.color = new Color32(0x16, 0xbc, 0x2c, 0x84);
                            break;
                        case PropSubClass_Inscription.E_SUBCLASS_LIFE:
                            bg.color = new Color32(0xe3, 0x08, 0xdd, 0x84);
                            break;
                        default:
                            bg.color = new Color32(0xec, 0x21, 0x21, 0x84);
                            break;
                    }
                }

                if (null != texObj)
                {
                    texObj.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(bp.Icon);
                }

                if (null != texFrame)
                {
                    texFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(bp.Icon,bp.SpellLevel);
                }
            }
        }

        /// <summary>
        /// Sets a decorate frame texture on decorateRoot and replaces the effect under its Effect
        /// child with the prefab named by bp.strMdl. A null bp requests frame id 0 and loads no new
        /// effect. decorateRoot must have a child named Effect.
        /// </summary>
        public static void SetDecorateIcon(BattleProp bp, GameObject decorateRoot)
        {
            UITexture texObj = decorateRoot.GetComponent<UITexture>();
            GameObject effectObj = decorateRoot.transform.Find("Effect").gameObject;
            if (null != texObj)
            {
               // The frame texture is looked up by the prop id, or by 0 when bp is null.
               Texture2D tex= TextureResMgr.Instance.GetShapeFrameTex(bp==null?0:bp.ID);
                    texObj.mainTexture = tex;                
            }            

            if (null != effectObj)
            {
                //clear effect 
                int i;
                Transform trans;
                for (i = 0; i < effectObj.transform.childCount; i++)
                {
                    trans = effectObj.transform.GetChild(i);
                    GameObject.DestroyImmediate(trans.gameObject);
                }

                //加载特效   
                GameObject r = bp==null? null :FS.LoadUI(string.Format("UIPrefab/Prefab/{0}", bp.strMdl));
                if (null != r)
                {
                    GameObject effect = GameObject.Instantiate(r) as GameObject;
                    if (null != effect)
                    {
                        Transform effectTrans = effect.transform;
                        // Assigning parent keeps the world transform, so local position and
                        // rotation are reset afterwards to put the effect at Effect's origin, and
                        // the prefab's own scale is copied back.
                        effectTrans.parent = effectObj.transform;
                        effectTrans.localPosition = Vector3.zero;
                        effectTrans.localRotation = Quaternion.identity;
                        
						effectTrans.localScale=r.transform.localScale ;

                        // The ParticleScaler on Effect is reset once the new effect is in place.
                        ParticleScaler particlescaler = effectObj.GetComponent<ParticleScaler>();
                        if (null != particlescaler)
                        {
                            particlescaler.ReSet();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as the five-argument overload with scaling turned off.
        /// </summary>
        public static void AddAwardItem(GameObject root, int itemId, int itemCount, AwardItemSize awardSize)
        {
            AddAwardItem(root, itemId, itemCount, awardSize, false);
        }

        /// <summary>
        /// Replaces everything under root with a fresh award prefab of the given size showing
        /// itemCount of itemId. Children are destroyed before the prefab lookup, so an id with no
        /// prefab still leaves root empty.
        /// </summary>
        public static void AddAwardItem(GameObject root, int itemId, int itemCount, AwardItemSize awardSize, bool bScale)
        {
            if (root != null)
            {
                UITools.DestroyImmediateChildren(root.transform);
            }
            GameObject targetPrefab = AwardManager.Instance.GetAwardPrefabByItemID(awardSize, itemId);
            if (targetPrefab != null && root != null)
            {
                GameObject element = NGUITools.AddChild(root.gameObject, targetPrefab);
                if (element != null)
                {
                    float scale = 1f;
                    // Scaling applies only when bScale is set and root's grandparent carries a
                    // ScaleTarget; missing ancestors make the chain false through Unity's
                    // object-to-bool conversion.
                    bool useScale = bScale && root.transform.parent && root.transform.parent.parent && root.transform.parent.parent.GetComponent<ScaleTarget>();
                    if (useScale)
                    {
                        // Uniform scale is the target's scale times root's local x scale, e.g. 0.8
                        // and 1.25 give 1.0.
                        scale = root.transform.parent.parent.GetComponent<ScaleTarget>().GetScale() * root.transform.localScale.x;
                    }
                    element.SetActive(true);
                    BaseAward cloudAwardItem = element.GetComponent<BaseAward>();
                    if (cloudAwardItem != null)
                    {
                        cloudAwardItem.ShowItemInfo(itemId, itemCount);
                        cloudAwardItem.SetShow(false);
                        if (useScale)
                        {
                            cloudAwardItem.SetScale(new Vector3(scale, scale, scale));
                        }
                        // The award takes the root's layer so the same camera draws it.
                        cloudAwardItem.SetLayer(root.layer);
                    }
                }
            }
        }

        /// <summary>
        /// Shows at most one of the four overlays (not open, possessed, price button, over) for
        /// mInfo's status; other status values leave the overlays as they were.
        /// </summary>
        void updateItemStatus()
        {
            CloudDefine.CloudStatus status = mInfo.GetStatus();
            switch (status)
            {
                case CloudDefine.CloudStatus.CLOUD_STATUS_NOT_OPEN:
                    mNotOpen.SetActive(true);
                    mPossess.SetActive(false);
                    mPriceObj.SetActive(false);
                    mOver.SetActive(false);
                    break;
                case CloudDefine.CloudStatus.CLOUD_STATUS_HAS_POSSESS:
                    mNotOpen.SetActive(false);
                    mPossess.SetActive(true);
                    mPriceObj.SetActive(false);
                    mOver.SetActive(false);
                    break;
                case CloudDefine.CloudStatus.CLOUD_STATUS_ON_SALE:
                    mNotOpen.SetActive(false);
                    mPossess.SetActive(false);
                    mPriceObj.SetActive(true);
                    mOver.SetActive(false);
                    break;
                case CloudDefine.CloudStatus.CLOUD_STATUS_SALE_OFF:
                case CloudDefine.CloudStatus.CLOUD_STATUS_SOLD_OUT:
                    mNotOpen.SetActive(false);
                    mPossess.SetActive(false);
                    mPriceObj.SetActive(false);
                    mOver.SetActive(true);
                    // Sale-off and sold-out share this branch. If everything is sold out, the text
                    // is 3504 when the current phase of this key has ended, else 3492. If not sold
                    // out, an ended phase shows 3504; otherwise the overlay is hidden again and no
                    // overlay remains visible.
                    bool bCurPhraseOver = TSingleton<CloudSystem>.GetInstance().IsPhraseOver(mInfo.keyId);
                    bool bSoldOut = TSingleton<CloudSystem>.GetInstance().AllSoldOut(mInfo.keyId, mInfo.itemId);
                    
                    if (bSoldOut)
                    {
                        mOverLbl.text = bCurPhraseOver ? UIHelper.getString(3504) : UIHelper.getString(3492);
                    }
                    else
                    {
                        if (bCurPhraseOver)
                        {
                            mOverLbl.text = UIHelper.getString(3504);
                        }
                        else {
                            mOver.SetActive(false);
                        }
                       
                    }
                    
                    break;
            }
        }

        public CloudItemInfo GetData()
        {
            return mInfo;
        }

        /// <summary>
        /// Buy click. The body runs only when MessageDisclaimerPanel.OnCheck invokes the delegate,
        /// and only for info whose keyId is above zero. The confirm panel is fetched once and
        /// cached in the static StoreCloudPanel field, so every item shares it.
        /// </summary>
        void OnClickBuy(GameObject go)
        {
            Debug.Log("================================StoreCloudItem.OnClickBuy()");
            MessageDisclaimerPanel.OnCheck(MessageDisclaimerPanel.PanelType.Cloud, delegate
            {
                if (mInfo != null && mInfo.keyId > 0)
                {
                    if (null == StoreCloudPanel.sBuyConfirmPanel)
                    {
                        StoreCloudPanel.sBuyConfirmPanel = UIManager.Instance.GetPanel<StoreBuyManyConfirmPanel>(UIPrefabManager.UIDefine[UIPrefabManager.UIType.StoreBuyManyConfirmPanel]);
                    }
                    StoreCloudPanel.sBuyConfirmPanel.Show(mInfo);
                }
                    

            });	
        }

        /// <summary>
        /// Passes this item to the owner's detail callback; it does nothing if no callback was set.
        /// </summary>
        void OnClickDetail(GameObject go)
        {
            Debug.Log("=================================StoreCloudItem.OnClickDetail()");
            if (mDetailCallback != null)
            {
                mDetailCallback(this);
            }
        }

        /// <summary>
        /// Toggles the highlight object, e.g. for the item whose details are showing.
        /// </summary>
        public void SetHighLight(bool isset)
        {
            mHighLight.SetActive(isset);
        }

        public void SetDetailCallback(StoreCloudPanel.DetailCallbackFunc func)
        {
            mDetailCallback = func;
        }
    }
}
