/*
 * Drives one hero card on the hero management page. Awake copies widget references from an
 * XDataHeroStarItem on the same object, then caches the Animation and the rarity widget's
 * UIWidgetSize. UpdateHeroStarItemInfo fills the card from a HeroStarInfo: it requests the skin
 * texture asynchronously, shows a single star for the level, toggles the week-free marker and sets
 * the rarity texture from the hero's store entry. SetItemLight greys or fades every child widget
 * through arrays built on first use. A click opens the hero management state on the Rune sub-page
 * for this hero.
 */
using System.Collections;

using UnityEngine;

using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.GameLogic.Others.WeekFree;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;

/// <summary>
/// 用于英雄管理页面英雄星级显示的Item
/// </summary>
public class HeroStarItem : MonoBehaviour
{

    /// <summary>
    /// Set by UpdateHeroStarItemInfo and read by OnClick to choose which hero the management page
    /// shows.
    /// </summary>
    public int CurrentHeroID { get; private set; }

    public int CurrentHeroStarLevel { get; private set; }

    // 英雄图片
    private UITexture HeroIcon;
    // 新手引导需要_Hero1的星星，所以把数组加进来了
    private GameObject[] HeroStars;
    // 周免英雄状态显示
    private GameObject objWeekFreeState;
    // 英雄稀有度等级标记
    private UITexture texRareLevel;

    private int iEffectAudionID;

    /// <summary>
    /// OnEnable and _DelayPlayAnimation both look up the clip by this name, so the card's Animation
    /// needs a clip with it.
    /// </summary>
    private string strEffectAnimation = "HeroStarAnimation";

    // 英雄选中时当前item上纹理光感值
    private float fCurrentItemLight = 0.0f;

    // UI资源变灰变白信息
    private UITexture[] texArray;
    /// <summary>
    /// Like texArray, filled on the first SetItemLight call and then reused, so widgets added to
    /// the card later are not tinted.
    /// </summary>
    private UISprite[] sprArray;
    private UILabel[] lbArray;

    ///<summary>
    ///适应屏幕
    /// </summary>
    private UIWidgetSize mSize = null;

    private Animation mAnimation;

    void Awake()
    {
        // Without the XData component the widget fields keep their defaults and only _Init runs.
        XDataHeroStarItem xdata = GetComponent<XDataHeroStarItem>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            HeroIcon = xdata.HeroIcon;
            objWeekFreeState = xdata.objWeekFreeState;
            texRareLevel = xdata.texRareLevel;
            HeroStars = xdata.HeroStars;
            iEffectAudionID = xdata.EffectAudionID;
        }

        _Init();
    }

    // Use this for initialization
    void _Init()
    {
        _InitComponent();
    }

    void _InitComponent()
    {
        Transform trans = transform;

        mAnimation = trans.animation;

        if (texRareLevel != null)
        {
            // mSize stays null when there is no rarity texture, and UpdateHeroStarItemInfo then
            // skips the resize.
            mSize = texRareLevel.cachedTransform.GetComponent<UIWidgetSize>();
        }
    }

    public void UpdateHeroStarItemInfo(HeroStarInfo info)
    {
        if (info == null)
            return;

        CurrentHeroID = info.HeroID;

        // The texture arrives through a callback that may run later. HeroIcon is checked inside it
        // because OnDestroy clears that field, so a texture that arrives after destruction is
        // dropped.
        HeroPictureManager.Instance.GetHeroSkinLoadingBody_HeroID(CurrentHeroID, tex =>
        {
            if (HeroIcon)
            {
                HeroIcon.mainTexture = tex;
            }
        });

        CurrentHeroStarLevel = info.StarLevel;
        _SetHeroStarLevel(CurrentHeroStarLevel);
        if (objWeekFreeState)
        {
            objWeekFreeState.SetActive(cybeZo.TSingleton<WeekFreeHeroManager>.GetInstance().IsWeekFreeHero(CurrentHeroID));
        }

        // When the hero has no store entry, the rarity texture keeps whatever it showed before.
        StoreItem storeData = cybeZo.TSingleton<GameStoreDataManager>.GetInstance().GetStoreItemByTmplID(StoreItem.BelongingType.BT_HERO, info.HeroID);
        if (storeData != null && texRareLevel != null)
        {
            texRareLevel.mainTexture = TextureResMgr.Instance.GetStoreRareLevelTex(RareLevelTextureType.RLT_HERO, storeData.RareLevel);
        }

        if (mSize != null)
        {
            // Resize after the rarity texture is swapped, because the new texture may have a
            // different size.
            mSize.AdjustSize();
        }
    }

    public void SetItemDepth(int depth)
    {
        if (HeroIcon)
        {
            HeroIcon.depth = depth;
        }
    }

    /// <summary>
    /// 英雄item光感缩放处理
    /// </summary>
    /// <param name="lightValue">光感值</param>
    public void SetItemLight(float lightValue)
    {
        // Repeated values are skipped. The field starts at 0, so a first call with 0 changes
        // nothing and the widget arrays are not built yet.
        if (lightValue != fCurrentItemLight)
        {
            fCurrentItemLight = lightValue;

            _SetUITextureLight(lightValue);
            _SetUISpriteLight(lightValue);
            _SetUILabelLight(lightValue);
        }
    }

    /// <summary>
    /// 设置Item上纹理光感值
    /// </summary>
    /// <param name="lightValue"></param>
    private void _SetUITextureLight(float lightValue)
    {
        if (texArray == null)
        {
            texArray = transform.GetComponentsInChildren<UITexture>();
        }

        // Values above 1 are ignored. For example, 1.2 is still stored in fCurrentItemLight but
        // leaves every colour unchanged.
        if ((texArray != null) && (lightValue <= 1.0f))
        {
            for (int i = 0, length = texArray.Length; i < length; i++)
            {
                // The three-argument Color has alpha 1, so textures are only darkened and never
                // made transparent.
                texArray[i].color = new Color(lightValue, lightValue, lightValue);
            }
        }
    }

    /// <summary>
    /// 设置Item上精灵光感值
    /// </summary>
    /// <param name="lightValue"></param>
    private void _SetUISpriteLight(float lightValue)
    {
        if (sprArray == null)
        {
            sprArray = transform.GetComponentsInChildren<UISprite>();
        }

        if ((sprArray != null) && (lightValue <= 1.0f))
        {
            for (int i = 0, length = sprArray.Length; i < length; i++)
            {
                // The week-free marker keeps its own colour so it stays visible on a dimmed card.
                if (sprArray[i].cachedGameObject != objWeekFreeState)
                {
                    sprArray[i].color = new Color(lightValue, lightValue, lightValue);
                }
            }
        }
    }

    /// <summary>
    /// 设置Item上文本光感值
    /// </summary>
    /// <param name="lightValue"></param>
    private void _SetUILabelLight(float lightValue)
    {
        if (lbArray == null)
        {
            lbArray = transform.GetComponentsInChildren<UILabel>();
        }

        if ((lbArray != null) && (lightValue <= 1.0f))
        {
            for (int i = 0, length = lbArray.Length; i < length; i++)
            {
                // Labels fade by alpha instead of being darkened.
                lbArray[i].alpha = lightValue;
            }
        }
    }

    public void PlayEffectAnimation(float delayTime)
    {
        StartCoroutine("_DelayPlayAnimation", delayTime);
    }

    IEnumerator _DelayPlayAnimation(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // After the delay, the clip and its sound effect start together.
        UIAnimationHelper.Instance.PlayAnimation(mAnimation, strEffectAnimation, true);
        AudioController.GetInstance().PlayAudio(iEffectAudionID);
    }

    /// <summary>
    /// 当前Hero选中状态
    /// </summary>
    public void ResetHeroState()
    {

    }

    private void OnClick()
    {
        // Set the hero first so the page has it once the game state and the Rune sub-state are
        // entered.
        HeroManagePageMgr.GetInstance().SetShowHero(CurrentHeroID);
        GameStateManager.GetInstance().ChangeState(GameStateDefine.HeroManagePageState);
        HeroManagePageStateMgr.GetInstance().ChangeState(HeroManagePageState.Rune);
    }

    private void _SetHeroStarLevel(int level)
    {
        // HeroStars must be set, from XData, before any update.
        int starCount = HeroStars.Length;
        // A level above the star count leaves the stars as they were, and a level of 0 or less
        // hides them all.
        if (level > starCount)
            return;

        for (int i = 0; i < starCount; i++)
        {
            // Only the star at index level-1 is active. For example, with 3 stars and level 2 only
            // HeroStars[1] shows.
            HeroStars[i].SetActive((i == (level - 1)) ? true : false);
        }
    }

    private void OnEnable()
    {
        // Starting the clip at 99% of its length makes it jump almost to its last frame, so the
        // card shows its end pose without a visible replay.
        mAnimation[strEffectAnimation].normalizedTime = 0.99f;
        mAnimation.Play(strEffectAnimation);
    }

    void OnDestroy()
    {
        // Clearing the icon makes a texture callback still pending from UpdateHeroStarItemInfo
        // skip its assignment.
        HeroIcon = null;
        texRareLevel = null;
    }
}
