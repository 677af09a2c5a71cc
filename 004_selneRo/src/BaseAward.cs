/*
 * Base class for award display slots, plus static helpers that put item art into NGUI widgets.
 * Awake reads the slot's size and type from an XDataBaseAward. Subclasses call it first in their
 * own Awake, so mSize and mType are set before they read their own data. The virtual display
 * methods do nothing here, and each subclass overrides only the ones it needs. The static helpers
 * fetch textures through HeroPictureManager, InscriptionImageManager, TextureResMgr and the data
 * managers, while GetItemType and IsMoney classify an id through BattlePropManager.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo;
using evvaRa;
using cybeZo;
using UnityEngine.Events;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using evvaRa.Charactor.ConcreteCharactor;
using selneRo.Project.UIScript;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.DataManager.HeroSkins;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.Prop;

/// <summary>
/// 
/// 
/// 类描述:各种奖励基类
/// 创建时间: 2015-1-12 下午5:20:33
/// </summary>

public class BaseAward : MonoBehaviour
{

    /// <summary>
    /// Size picks which art a subclass loads; for example, AwardWeapon sets its icon only for MID.
    /// </summary>
    protected AwardItemSize mSize;
    /// <summary>
    /// Compared by overrides such as the typed SetScale so they can ignore calls meant for another
    /// award type.
    /// </summary>
    protected AwardItemType mType;

    protected virtual void Awake()
    {
        XDataBaseAward pXData = this.GetComponent<XDataBaseAward>();
        if (null != pXData)
        {
            mSize = pXData.size;
            mType = pXData.type;
        }
    }

    public virtual void ShowItemInfo(int itemId, int itemCount)
    {
    }

    /// <summary>
    /// extraDesc is extra text; AwardWeapon appends it to its name label.
    /// </summary>
    public virtual void ShowItemInfo(int itemId, int itemCount, string extraDesc)
    {
    }

    public virtual void SetShow(bool bShowDesc)
    {
    }

    public virtual void SetBelong(bool bBelongDesc)
    {
    }

    public virtual void SetScale(Vector3 scale)
    {
    }

    public virtual void SetScale(AwardItemType type, Vector3 scale)
    {
    }

    public virtual void SetDescPosition(Vector3 pos)
    {
    }

    public virtual void SetLayer(int layer)
    {
    }

    /// <summary>
    /// 设置UITexture的贴图
    /// </summary>
    /// <param name="tex"></param>
    /// <param name="content"></param>
    public static void SetTextureContent(UITexture tex, Texture2D content)
    {
        // A null widget is skipped, but a null content texture is still assigned and clears the
        // image.
        if (tex != null)
        {
            tex.mainTexture = content;
        }
    }

    /// <summary>
    /// 设置UILabel的文字
    /// </summary>
    /// <param name="lb"></param>
    /// <param name="content"></param>
    public void SetLabelContent(UILabel lb, string content)
    {
        if (lb != null)
            lb.text = content;
    }

    public static void SetSpriteContent(UISprite sp, string spriteName)
    {
        if (sp)
        {
            sp.spriteName = spriteName;
        }
    }

    /// <summary>
    /// 设置英雄的头像
    /// </summary>
    /// <param name="Icon"></param>
    /// <param name="heroId"></param>
    public static void SetHeroHeadIcon(UITexture Icon, int heroId)
    {
        // The texture arrives through a callback, so the widget is filled whenever
        // HeroPictureManager delivers it, not necessarily before this method returns.
        HeroPictureManager.Instance.GetHeroHeadTexture2(heroId, (tex) =>
        {
            BaseAward.SetTextureContent(Icon, tex);
        });
    }

    /// <summary>
    /// 设置英雄的默认形象（半身像）
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="heroId"></param>
    public static void SetHeroDefaultSkin(UITexture icon, int heroId)
    {
        // The hero id is first mapped to its default skin id, and the half-body image is then
        // fetched for that skin.
        int skinId = TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroId);
        HeroPictureManager.Instance.GetHeroSkinHalfBody(skinId, (tex) =>
        {
            BaseAward.SetTextureContent(icon, tex);
        });
    }

    /// <summary>
    /// 设置符文宝石图标
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="iconName"></param>
    public static void SetGemIcon(UITexture icon, string iconName)
    {
        Texture2D tex = InscriptionImageManager.Instance.GetInscriptionTexture(iconName);
        BaseAward.SetTextureContent(icon, tex);
    }

    /// <summary>
    /// 设置符文宝石等级图片
    /// </summary>
    /// <param name="frame"></param>
    /// <param name="iconName"></param>
    /// <param name="level"></param>
    public static void SetGemFrame(UITexture frame, string iconName, int level)
    {
        Texture2D tex = InscriptionImageManager.Instance.GetInscriptionFrameTexture(iconName, level);
        BaseAward.SetTextureContent(frame, tex);
    }

    /// <summary>
    /// 设置玩家头像框贴图
    /// </summary>
    /// <param name="frame"></param>
    /// <param name="itemId"></param>
    public static void SetUserFrame(UITexture frame, int itemId)
    {
        Texture2D tex = TextureResMgr.Instance.GetShapeFrameTex(itemId);
        BaseAward.SetTextureContent(frame, tex);
    }

    /// <summary>
    /// 设置武器图标
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="itemId"></param>
    public static void SetWeaponIcon(UITexture icon, int itemId)
    {
        Texture2D tex = TextureResMgr.Instance.GetWeaponTex(itemId);
        BaseAward.SetTextureContent(icon, tex);
    }

    public static void SetHeroSkinHead(UITexture icon, int itemId)
    {
        HeroPictureManager.Instance.GetHeroSkinHead(itemId, (tex) =>
        {
            // The widget is checked when the callback runs, so a widget that is null or destroyed
            // by then is skipped.
            if (icon)
                icon.mainTexture = tex;
        });
    }

    public static void SetHeroSkinHalfBody(UITexture icon, int itemId)
    {
        HeroPictureManager.Instance.GetHeroSkinHalfBody(itemId, (tex) =>
        {
            if (icon)
                icon.mainTexture = tex;
        });
    }



    /// <summary>
    /// Any id that BattlePropManager does not know is classed as HERO, and GetAwardMidTexture then
    /// treats it as a hero id.
    /// </summary>
    public static PropClassType GetItemType(int itemId)
    {
        BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        if (prop != null)
        {
            return prop.ClassType;
        }
        else
        {
            return PropClassType.HERO;
        }
    }

    public static Texture2D GetAwardMidTexture(int itemId)
    {
        Texture2D texture = null;
        PropClassType type = GetItemType(itemId);
        switch (type)
        {
            case PropClassType.HERO:
                // For HERO and HEROSKIN the texture is set only inside the callback, so the
                // returned value holds it only if the callback has already run; otherwise null is
                // returned.
                HeroPictureManager.Instance.GetHeroHeadTexture2(itemId, (tex) =>
                {
                    texture = tex;
                });
                break;
            case PropClassType.HEROSKIN:
                HeroPictureManager.Instance.GetHeroSkinHead(itemId, (tex) =>
                {
                    texture = tex;
                });
                break;
            case PropClassType.PORTRAIT:
                texture = TextureResMgr.Instance.GetShapeFrameTex(itemId);
                break;
            case PropClassType.EQUIP:
                texture = TextureResMgr.Instance.GetWeaponTex(itemId);
                break;
            // Any other type, such as the money types, returns null.
            default:
                break;
        }
        return texture;
    }

    public static bool IsMoney(int itemId)
    {
        PropClassType type = GetItemType(itemId);
        // An unknown id counts as HERO in GetItemType, so it is never treated as money.
        return type == PropClassType.COIN ||
               type == PropClassType.CRYSTAL ||        //摩魂水晶
               type == PropClassType.DIAMOND;    //钻石
    }
}
