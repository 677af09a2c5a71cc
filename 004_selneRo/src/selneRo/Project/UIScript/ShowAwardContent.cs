/*
 * Renders one award entry as NGUI widgets. Awake can replace every widget reference with those
 * held by an XDataShowAwardContent on the same GameObject. Show then looks up the prop by item ID,
 * switches each assigned group root on or off by whether the prop's class type belongs to it,
 * fills only the matching group, and finally sets the time-limit label. Hero, hero-chip and skin
 * textures arrive through HeroPictureManager callbacks, so they may appear after Show returns.
 * Each widget is null-checked before use, so a prefab only needs to wire the groups it shows.
 */
using UnityEngine;
using cybeZo;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;
using selneRo.DataManager.UIString;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Each group has a root GameObject that Show switches on or off, plus the icons and labels
    /// inside it. Show writes only to the group that matches the current prop. Widgets in the other
    /// groups keep whatever an earlier call wrote.
    /// </summary>
    public class ShowAwardContent : MonoBehaviour 
    {
        public UnityEngine.GameObject objItemRoot;
        public UISprite sprItemIcon;
        public UISprite sprItemLittleIcon;
        public UILabel lbItemCount;
        public UnityEngine.GameObject objRuneRoot;
        public UITexture texRuneIcon;
        public UITexture texRuneFrame;
        public UILabel lbRuneName;
        public UILabel lbRuneCount;

        /// <summary>
        /// When true, the rune name and the count go to separate labels, and the count label reads
        /// "x3". When false, only lbRuneCount is written, with the name and count joined, as in
        /// "Namex3".
        /// </summary>
        public bool SeparateRuneNameAndCount;

        public UnityEngine.GameObject objHeroRoot;
        public UITexture texHeroIcon;
        public UILabel lbHeroName;

        public UnityEngine.GameObject objPowerRoot;
        public UILabel lbPowerNum;

        public UnityEngine.GameObject objTalentRoot;
        public UITexture texHeroHead;
        public UILabel lbTalentName;
        public UILabel lbTalentNum;

        public UnityEngine.GameObject objShapeFrameRoot;
        public UITexture texHeadFrame;
        public UnityEngine.GameObject objFrameEffect;
        public UILabel lbShapeFrameName;

        public UnityEngine.GameObject objWeaponRoot;
        public UITexture texWeaponIcon;
        public UILabel lbWeaponName;

        public UnityEngine.GameObject objSkinRoot;
        public UITexture texSkinHeadIcon;
        public UILabel lbSkinName;

        public UnityEngine.GameObject objCardRoot;
        public UITexture sprCardIcon;
        public UILabel lbCardName;

        /// <summary>
        /// lbTimeLimit's GameObject is hidden unless the award has a time limit. month_labName gets
        /// a one-line summary only when Show is called with isMonthInfo set.
        /// </summary>
        public UILabel lbTimeLimit;
        public UILabel month_labName;
        public UILabel month_labTime;
        /// <summary>
        /// SD loads a hero head texture and HALF loads the default half-body skin. With any other
        /// value, Show leaves texHeroIcon unchanged.
        /// </summary>
        public XDataShowAwardContent.HeroIconShowType heroIconShowType = XDataShowAwardContent.HeroIconShowType.HALF;

        void Awake()
        {
            // When the companion component exists, every field below is overwritten with its
            // value, null ones included, so inspector wiring on this component is discarded. Show
            // must run after Awake for the copied references to be used.
            XDataShowAwardContent xData = GetComponent<XDataShowAwardContent>();
            if (xData != null)
            {
                // This component's enabled state mirrors the companion's.
                enabled = xData.enabled;
                objItemRoot = xData.objItemRoot;
                sprItemIcon = xData.sprItemIcon;
                sprItemLittleIcon = xData.sprItemLittleIcon;
                lbItemCount = xData.lbItemCount;

                objRuneRoot = xData.objRuneRoot;
                texRuneIcon = xData.texRuneIcon;
                texRuneFrame = xData.texRuneFrame;
                lbRuneName = xData.lbRuneName;
                lbRuneCount = xData.lbRuneCount;
                SeparateRuneNameAndCount = xData.SeparateRuneNameAndCount;

                objHeroRoot = xData.objHeroRoot;
                objPowerRoot = xData.objPowerRoot;
                lbPowerNum = xData.lbPowerNum;
                objTalentRoot = xData.objTalentRoot;
                texHeroHead = xData.texHeroHead;
                lbTalentName = xData.lbTalentName;
                lbTalentNum = xData.lbTalentNum;
                texHeroIcon = xData.texHeroIcon;

                lbHeroName = xData.lbHeroName;
                // The icon mode is copied too, so the companion decides between SD and HALF.
                heroIconShowType = xData.heroIconShowType;


                objShapeFrameRoot = xData.objShapeFrameRoot;
                texHeadFrame = xData.texHeadFrame;
                objFrameEffect = xData.objFrameEffect;
                lbShapeFrameName = xData.lbShapeFrameName;

                objWeaponRoot = xData.objWeaponRoot;
                texWeaponIcon = xData.texWeaponIcon;
                lbWeaponName = xData.lbWeaponName;

                objSkinRoot = xData.objSkinRoot;
                texSkinHeadIcon = xData.texSkinHeadIcon;
                lbSkinName = xData.lbSkinName;

                objCardRoot = xData.objCardRoot;
                sprCardIcon = xData.sprCardIcon;
                lbCardName = xData.lbCardName;

                lbTimeLimit = xData.lbTimeLimit;
                month_labName = xData.month_labName;
                month_labTime = xData.month_labTime;
            }
        }

        /// <summary>
        /// signed prefixes "+" to the currency count only, and showLittleIcon controls whether the
        /// small currency sprite is written. isMonthInfo makes each branch also write a summary
        /// into month_labName. Calling Show again on the same instance reuses the widgets, so stale
        /// content stays in groups that are now hidden.
        /// </summary>
        public void Show(AwardContentParam param, bool showLittleIcon, bool signed,bool isMonthInfo)
        {
            // If the ID is unknown, Show returns before touching anything, so roots, labels and
            // the time-limit label all keep their previous state.
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(param.ItemID);
            if (null == prop)
            {
                return;
            }
            // These six currency types share the item group. They are also the only types the two
            // icon helpers map, so on this path the helpers never fall into their error branch.
            bool isItemType = (prop.ClassType == PropClassType.Coin ||
                                prop.ClassType == PropClassType.Crystal ||
                                prop.ClassType == PropClassType.GodCoin ||
                                prop.ClassType == PropClassType.GodPower ||
                                prop.ClassType == PropClassType.NewCrystal ||
                                prop.ClassType == PropClassType.Resolve);

            // Each root is toggled on its own, and unassigned roots are skipped. A class type that
            // matches no group turns off every assigned root, and the if-chain below then fills
            // nothing.
            if (objItemRoot)
            {
                objItemRoot.SetActive(isItemType);
            }

            if (objRuneRoot)
            {
                objRuneRoot.SetActive(prop.ClassType == PropClassType.Inscription);
            }
            if (objHeroRoot)
            {
                objHeroRoot.SetActive(prop.ClassType == PropClassType.Hero);
            }
            if (objPowerRoot)
            {
                objPowerRoot.SetActive(prop.ClassType == PropClassType.PowerPoint);
            }
            if (objTalentRoot)
            {
                // The five chip-like types share one group: a head texture, a name and a "+count"
                // label.
                objTalentRoot.SetActive(prop.ClassType == PropClassType.HeroChip ||
                                       prop.ClassType == PropClassType.GODWEAPON_CHIP ||
                                       prop.ClassType == PropClassType.WEAPON_MAGICEQP ||
                                       prop.ClassType == PropClassType.JADE_DRAGON ||
                                       prop.ClassType == PropClassType.FASHION_CHIP);
            }
            if (objShapeFrameRoot)
            {
                objShapeFrameRoot.SetActive(prop.ClassType == PropClassType.FRAME);
            }
            if (objWeaponRoot)
            {
                objWeaponRoot.SetActive(prop.ClassType == PropClassType.Weapon);
            }
            if (objSkinRoot)
            {
                objSkinRoot.SetActive(prop.ClassType == PropClassType.SKIN);
            }
            if (objCardRoot)
            {
                // Cards and the other two card-like types share one group, which uses a texture
                // chosen by the prop's icon.
                objCardRoot.SetActive(prop.ClassType == PropClassType.Card ||
                                      prop.ClassType == PropClassType.GODWEAPON ||
                                      prop.ClassType == PropClassType.HEART_OF_ICE_CARD);
            }

            // The branch conditions match the SetActive conditions above, so only the group just
            // made visible has its widgets filled.
            if (isItemType)
            {
                if (sprItemIcon)
                {
                    sprItemIcon.spriteName = GetPriceTypeIcon(prop.ClassType);
                }
                // When showLittleIcon is false, the small sprite keeps whatever name it had
                // before. It is not cleared.
                if (showLittleIcon && sprItemLittleIcon)
                {
                    sprItemLittleIcon.spriteName = GetPriceTypeLittleIcon(prop.ClassType);
                }
                if (lbItemCount)
                {
                    // For ItemCount 500 this gives "+500" when signed and "500" when not.
                    lbItemCount.text = string.Format(signed ? "+{0}" : "{0}", param.ItemCount);
                }
                if(isMonthInfo && month_labName)
                {
                    // This produces, for example, "Name x500", with a space before the x.
                    month_labName.text = prop.Name + " x" + param.ItemCount;
                }
            }
            else if (prop.ClassType == PropClassType.Inscription)
            {
                if (texRuneIcon)
                {
                    // The rune texture depends only on prop.Icon. The frame texture below also
                    // depends on prop.SpellLevel.
                    texRuneIcon.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture(prop.Icon);
                }
                if (texRuneFrame != null)
                {
                    texRuneFrame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture(prop.Icon, prop.SpellLevel);
                }
                // month_labName is written only in the separate-label layout. In the combined
                // layout it is left unchanged even when isMonthInfo is set.
                if (SeparateRuneNameAndCount)
                {
                    if (lbRuneName)
                    {
                        lbRuneName.text = prop.Name;
                    }
                    if(isMonthInfo && month_labName)
                    {
                        month_labName.text = prop.Name + " x" + param.ItemCount;
                    }
                    if (lbRuneCount)
                    {
                        lbRuneCount.text = string.Format("x{0}", param.ItemCount);
                    }
                }
                else
                {
                    if (lbRuneCount)
                    {
                        // The name and count are joined without a space. For a count of 3 this
                        // gives "Namex3".
                        lbRuneCount.text = string.Format("{0}x{1}", prop.Name, param.ItemCount);
                    }
                }


            }
            else if (prop.ClassType == PropClassType.Hero)
            {
                // For hero awards, the item ID itself is used as the hero ID for both the picture
                // and the name lookups.
                int heroId = param.ItemID;
                if (texHeroIcon)
                {
                    if (heroIconShowType == XDataShowAwardContent.HeroIconShowType.SD)
                    {
                        // The texture comes back through a callback that may run later. Checking
                        // texHeroIcon again inside it uses Unity's destroyed-object test, so a
                        // widget destroyed in the meantime is not written to.
                        HeroPictureManager.Instance.GetHeroHeadTexture2(heroId, (Texture2D tex) => {
                            if (texHeroIcon)
                            {
                                texHeroIcon.mainTexture = tex;
                            }
                        });
                    }
                    else if (heroIconShowType == XDataShowAwardContent.HeroIconShowType.HALF)
                    {
                        HeroPictureManager.Instance.GetHeroDefaultHalfSkin(heroId,(Texture2D tex) =>
                        {
                            if (texHeroIcon)
                            {
                                texHeroIcon.mainTexture = tex;
                            }
                        });
                    }
                }
                // The name comes from dynamic character data. If no entry exists, both name labels
                // keep their previous text.
                DynamicCharactorData dynamicCharactorData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(heroId);
                if (null != dynamicCharactorData)
                {
                    if (lbHeroName)
                    {
                        lbHeroName.text = dynamicCharactorData.Name;
                    }
                    if(isMonthInfo && month_labName)
                    {
                        month_labName.text = dynamicCharactorData.Name;
                    }
                }
            }
            else if (prop.ClassType == PropClassType.PowerPoint)
            {
                if (lbPowerNum)
                {
                    // The power count always gets a "+" prefix, whatever the signed argument says.
                    lbPowerNum.text = string.Format("+{0}", param.ItemCount);
                }
                if(isMonthInfo && month_labName)
                {
                    month_labName.text = prop.Name + " x" + param.ItemCount;
                }
            }
            else if (prop.ClassType == PropClassType.HeroChip ||
                    prop.ClassType == PropClassType.GODWEAPON_CHIP||
                    prop.ClassType == PropClassType.WEAPON_MAGICEQP ||
                    prop.ClassType == PropClassType.JADE_DRAGON ||
                    prop.ClassType == PropClassType.FASHION_CHIP)
            {
                // A hero chip shows its hero's head, found through prop.UserHero and loaded
                // asynchronously. The request is made even when texHeroHead is unassigned, and the
                // callback then does nothing. The other chip types take a synchronous HEADITEM
                // texture named by EnumHelper.ChipIconName.
                if (prop.ClassType == PropClassType.HeroChip)
                {
                    HeroPictureManager.Instance.GetHeroHeadTexture2(prop.UserHero,(Texture2D tex) =>
                    {
                        if (texHeroHead)
                        {
                            texHeroHead.mainTexture = tex;
                        }
                    });
                }
                else
                {
                    if (texHeroHead)
                    {
                        texHeroHead.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.HEADITEM,EnumHelper.ChipIconName(prop.ClassType));
                    }
                }
                if (lbTalentName)
                {
                    lbTalentName.text = prop.Name;
                }
                if (lbTalentNum)
                {
                    // The chip count always gets a "+" prefix, for example "+10".
                    lbTalentNum.text = string.Format("+{0}", param.ItemCount);
                }
                if(isMonthInfo && month_labName)
                {
                    month_labName.text = prop.Name + " x" + param.ItemCount;
                }
            }
            else if (prop.ClassType == PropClassType.FRAME)
            {
                // After the name label is set, ShapeFrameDisplay receives the frame texture, the
                // effect root and the prop ID. That call is made even when these widgets are
                // unassigned.
                if (lbShapeFrameName)
                {
                    lbShapeFrameName.text = prop.Name;
                }
                //显示边框
                ShapeFrameDisplay.ShowFrameInfo(new ShapeFrameDisplay.Param() { texHeadFrame = texHeadFrame, objEffectRoot = objFrameEffect }, prop.ID);

                if(isMonthInfo && month_labName)
                {
                    month_labName.text = prop.Name;
                }
            }
            else if (prop.ClassType == PropClassType.Weapon)
            {
                // The weapon label is the name of the first hero able to use the weapon, followed
                // by UI string 3009. If the list is null or empty, or its first entry is null,
                // neither name label is written.
                int weaponId = param.ItemID;
                System.Collections.Generic.List<DynamicCharactorData> heroList = WeaponHelper.GetWeaponCanUseHeroDataList(weaponId);
                if (null != heroList && heroList.Count > 0 && heroList[0] != null)
                {
                    if (lbWeaponName)
                    {
                        lbWeaponName.text = heroList[0].Name + TSingleton<UIStringDataManager>.GetInstance().GetString(3009);
                    }
                    if(isMonthInfo && month_labName)
                    {
                        month_labName.text = heroList[0].Name + TSingleton<UIStringDataManager>.GetInstance().GetString(3009);
                    }
                }
                // The weapon texture is fetched by weapon ID even when texWeaponIcon is
                // unassigned. Only the assignment is guarded.
                Texture2D weaponTex = TextureResMgr.Instance.GetWeaponTex(weaponId);
                if (texWeaponIcon)
                {
                    texWeaponIcon.mainTexture = weaponTex;
                }
            }
            else if(prop.ClassType == PropClassType.SKIN)
            {
                int skinId = param.ItemID;
                // If the skin ID has no data, nothing is shown for it: no name, no texture request
                // and no month summary.
                HeroSkinsData skinData = TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(skinId);
                if (null != skinData)
                {
                    if (lbSkinName)
                    {
                        lbSkinName.text = skinData.Name;
                    }
                    // The skin head is requested by skin ID, and the callback checks the widget
                    // again because the texture may arrive later.
                    HeroPictureManager.Instance.GetHeroSkinHead(skinId,
                        (Texture2D tex) =>
                        {
                            if (texSkinHeadIcon)
                            {
                                texSkinHeadIcon.mainTexture = tex;
                            }
                        });
                    if(isMonthInfo && month_labName)
                    {
                        month_labName.text = skinData.Name;
                    }
                }
            }
            else if(prop.ClassType == PropClassType.Card ||
                prop.ClassType == PropClassType.GODWEAPON ||
                prop.ClassType == PropClassType.HEART_OF_ICE_CARD)
            {
                if (lbCardName)
                {
                    lbCardName.text = prop.Name;
                }
                if (sprCardIcon)
                {
                    // The card texture is looked up in the CARD set by the prop's icon name. The
                    // GODWEAPON and HEART_OF_ICE_CARD types use the same lookup.
                    sprCardIcon.mainTexture = TextureResMgr.Instance.GetTexture(TextureResType.CARD, prop.Icon);
                }
                if(isMonthInfo && month_labName)
                {
                    month_labName.text = prop.Name;
                }
            }
            // This step runs for every class type that reached the if-chain, after it finishes.
            // The label's GameObject is shown or hidden by HasTimeLimit. Its text is written only
            // when a limit exists, so a hidden label keeps old text.
            if (lbTimeLimit)
            {
                lbTimeLimit.cachedGameObject.SetActive(param.HasTimeLimit);
                if (param.HasTimeLimit)
                {
                    lbTimeLimit.text = param.TimeLimit;
                }
            }
        }

        /// <summary>
        /// Maps one of the six currency types to its large sprite name; each name ends in "_2". Any
        /// other type logs UI string 349 as an error and returns an empty string.
        /// </summary>
        public static string GetPriceTypeIcon(PropClassType priceType)
        {
            if (priceType == PropClassType.Coin)
            {
                return "Icon_coin_2";
            }
            else if (priceType == PropClassType.Crystal)
            {
                return "Icon_crystal_2";
            }
            else if (priceType == PropClassType.GodCoin)
            {
                return "Icon_GodCoin_2";
            }
            else if (priceType == PropClassType.GodPower)
            {
                return "Icon_GodPower_2";
            }
            else if (priceType == PropClassType.NewCrystal)
            {
                return "Icon_NewCrystal_2";
            }
            else if (priceType == PropClassType.Resolve)
            {
                return "Icon_Resolve_2";
            }
            else
            {
                // After logging, control falls through to the shared return of string.Empty.
                Debug.LogError(UIHelper.getString(349));
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives the small-icon counterpart of GetPriceTypeIcon: the same six types map to the same
        /// names without the "_2" suffix, for example Coin gives "Icon_coin". Other types get the
        /// same error log and empty result.
        /// </summary>
        public static string GetPriceTypeLittleIcon(PropClassType priceType)
        {
            if (priceType == PropClassType.Coin)
            {
                return "Icon_coin";
            }
            else if (priceType == PropClassType.Crystal)
            {
                return "Icon_crystal";
            }
            else if (priceType == PropClassType.GodCoin)
            {
                return "Icon_GodCoin";
            }
            else if (priceType == PropClassType.GodPower)
            {
                return "Icon_GodPower";
            }
            else if (priceType == PropClassType.NewCrystal)
            {
                return "Icon_NewCrystal";
            }
            else if (priceType == PropClassType.Resolve)
            {
                return "Icon_Resolve";
            }
            else
            {
                // The error is logged here, then the method returns an empty sprite name below.
                Debug.LogError(UIHelper.getString(349));
            }
            return string.Empty;
        }
    }
}
