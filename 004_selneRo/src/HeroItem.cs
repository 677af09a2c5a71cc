/*
 * Hero selection cell for an NGUI list. Awake copies widget references from an XDataHeroItem on
 * the same object when one exists. UpdateHeroItem binds a StoreItem, checks ownership against the
 * user's usable heroes, grays the icon when the hero is not owned, requests the head texture and
 * shows the unchosen look. ClickHeroItem and SetHeroItemState then switch between the chosen and
 * unchosen looks.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using UnityEngine.Events;
using cybeZo;

public class HeroItem : MonoBehaviour
{
    public UITexture HeroIcon;
    public GameObject HightLightFrame;
    public UIWidget Frame;

    //指定颜色

    public Color UnChooseColor = new Color(1.0f / 255.0f * 120.0f, 1.0f / 255.0f * 120.0f, 1.0f / 255.0f * 120.0f, 1.0f / 255.0f * 120.0f);
    public Color ChoosedColor = new Color(1, 1, 1, 1);
    float fUnChoosedAlpha = 120.0f / 255.0f;
    float fChoosedAlpha = 1.0f;

    GameObject objRedPoint;

    GameObject[] mHeroStars;

    public StoreItem currentStoreItem
    {
        get;
        private set;
    }

    public int currentHeroID
    {
        get;
        private set;
    }

    //英雄未拥有时不可选择
    public bool IsOwn { get; private set; }


    void Awake()
    {
        // When present, its enabled state and references override those set in the inspector.
        XDataHeroItem item = GetComponent<XDataHeroItem>();

        if (item != null)
        {
            enabled = item.enabled;
            HeroIcon = item.HeroIcon;
            HightLightFrame = item.HightLightFrame;
            UnChooseColor = item.UnChooseColor;
            ChoosedColor = item.ChoosedColor;
            Frame = item.Frame;
            objRedPoint = item.RedPoint;
            mHeroStars = item.HeroStars;
        }
    }

    /// <summary>
    /// 更新英雄信息
    /// </summary>
    public void UpdateHeroItem(StoreItem item)
    {
        ResetHeroItem();

        // A null item only hides the highlight; currentStoreItem, currentHeroID and IsOwn keep
        // their previous values.
        if (item == null)
            return;

        currentStoreItem = item;
        currentHeroID = currentStoreItem.ItemID;

        IsOwn = _CheckIsOwn(item);

        _SetTextureIsGray(IsOwn);        
        
        if (HeroIcon != null)
        {
            // The texture arrives through a callback, which checks HeroIcon again because the
            // callback may run later.
            HeroPictureManager.Instance.GetHeroHeadTexture2(currentHeroID,
                (UnityEngine.Texture2D tex) => { if(HeroIcon!=null)HeroIcon.mainTexture = tex; });
            HeroIcon.color = UnChooseColor;
            HeroIcon.alpha = fUnChoosedAlpha;
            Frame.alpha = fUnChoosedAlpha;
        }
    }

    /// <summary>
    /// 重置英雄框的状态值
    /// </summary>
    public void ResetHeroItem()
    {
        if (HightLightFrame)
            NGUITools.SetActive(HightLightFrame,false);
    }

    public void ClickHeroItem(int heroId)
    {
        // The cell turns chosen only when heroId equals its own id; any other id shows the
        // unchosen look.
        bool chooseState = heroId == currentHeroID;
        SetHeroItemState(chooseState);
    }

    public void SetHeroItemState(bool bChoose)
    {
        if (HightLightFrame)
            NGUITools.SetActive(HightLightFrame, bChoose);
        
        if (HeroIcon)
        {
            HeroIcon.color = bChoose ? ChoosedColor : UnChooseColor;
            HeroIcon.alpha = bChoose ? fChoosedAlpha : fUnChoosedAlpha;
        }

        if(Frame)
        {
            Frame.alpha = bChoose ? fChoosedAlpha : fUnChoosedAlpha;
        }
    }

    public void SetWarnState(bool bActive)
    {
        if (objRedPoint != null)
        {
            objRedPoint.SetActive(bActive);
        }
    }

    /// <summary>
    /// 检测英雄是否拥有
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    bool _CheckIsOwn(StoreItem item)
    {
        // Owned means the hero id appears in UserData's CanUseHeroList.
        CharHeroData findItem = UserData.GetInstance().CanUseHeroList.Find((CharHeroData find) => { return find.hero_id == item.ItemID; });
        if (findItem != null) return true;

        return false;
    }

    void _SetTextureIsGray(bool bOwn)
    {
        if (HeroIcon)
            HeroIcon.Gray = !bOwn;
    }

}
