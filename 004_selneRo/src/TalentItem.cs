/*
 * Renders one talent slot: its icon, lock marker, highlight, selection frame and star widgets.
 * Awake copies references and alphas from an optional XDataTalentItem and finds the child effect
 * object tianfu_01. UpdateTalentItemInfo is the main entry point. When the id changes it hides the
 * activation effect, reloads TalentData and toggles the lock from IsOpen. In every case it then
 * reloads the icon, stores the state and applies it through _SetState, which sets visibility,
 * tint, gray mode and alpha per HeroTalentState.
 */
using UnityEngine;
using cybeZo;
using selneRo.DataManager.Talent;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.UIDataManager;

public class TalentItem : MonoBehaviour
{
    private GameObject HightLight;                          //高亮光效
    private GameObject ActivedFrame;                        //选择边框
    private UITexture TalentIcon;                           //天赋图标
    private GameObject Lock;                                //锁的标志
    private GameObject TalentStars;                         //天赋星级

    UIWidget[] starSprites;                                 //星星

    /// <summary>
    /// fActivedAlpha is never read from XData, so it stays 1; the other three are replaced in Awake
    /// when XDataTalentItem exists.
    /// </summary>
    private float fActivedAlpha = 1.0f;                     //已激活透明度
    private float fCannotActivedAlpha = 0.0f;               //不可激活透明度
    private float fFutureActivedAlpha = 0.0f;               //未来可激活透明度
    private float fLockAlpha = 0.0f;                        //解锁未激活透明度

    GameObject      objActiveEffect;
    #region Property
    /// <summary>
    /// 当前天赋ID
    /// </summary>
    public int talentID { get; private set; }

    /// <summary>
    /// 天赋状态
    /// </summary>
    public HeroTalentState CurrentTalentState { get; private set; }

    /// <summary>
    /// 天赋数据
    /// </summary>
    public TalentData CurrentTalentData { get; private set; }
    #endregion

    #region Property
    /// <summary>
    /// A 120/255 gray tint for slots that are not active or selected; CanActived also uses it, but
    /// without gray mode.
    /// </summary>
    private Color UnActivedColor = new Color(120 / 255f, 120 / 255f, 120 / 255f);
    private Color ActivedColor = Color.white;
    #endregion

    void Awake()
    {
        XDataTalentItem data = GetComponent<XDataTalentItem>();
        if (data != null)
        {
            //脚本是否可用
            this.enabled = data.enabled;

            HightLight = data.HightLight;
            ActivedFrame = data.ChooseFrame;
            TalentIcon = data.TalentIcon;
            TalentStars = data.TalentStars;
            Lock = data.Lock;


            fCannotActivedAlpha = data.CannotActivedAlpha;
            fFutureActivedAlpha = data.FutureActivedAlpha;
            fLockAlpha = data.LockAlpha;
        }

        _Init();
    }

    #region Logic

    void _Init()
    {
        _InitComponent();
    }

    void _InitComponent()
    {
        Transform trans = this.transform;
        // Each slot needs a child named tianfu_01; without it, Awake throws here.
        objActiveEffect = trans.Find("tianfu_01").gameObject;
        if (TalentStars != null)
            starSprites =  TalentStars.GetComponentsInChildren<UIWidget>();
    }

    /// <summary>
    /// 显示天赋ID的天赋信息
    /// </summary>
    /// <param name="talentId"></param>
    public void ShowTalentInfo(int talentId)
    {
        // Sets the id without reloading TalentData or the lock, so a later UpdateTalentItemInfo
        // with the same id skips that reload.
        talentID = talentId;
        //天赋图片资源加载,非异步
        if (TalentIcon)
        {
            TalentIcon.mainTexture = TalentPictureManager.Instance.GetTalentIconPicture(talentId);
        }
    }

    /// <summary>
    /// 设置天赋状态
    /// </summary>
    /// <param name="state"></param>
    public void SetTalentState(HeroTalentState state)
    {
        // Changes the visuals only; CurrentTalentState keeps its previous value.
        _SetState(state);
    }

    public void UpdateTalentItemInfo(int talentId)
    {
        // The single-argument form resets the slot to NormalState, which is how
        // TalentInfo.ShowTalentInfo places talents.
        UpdateTalentItemInfo(talentId, HeroTalentState.NormalState);
    }

    public void UpdateTalentItemInfo(int talentId, HeroTalentState state)
    {
        // Ids of 0 or below are ignored and the slot stays as it was.
        if (talentId <= 0)
        {
            return;
        }

        // Data, lock and effect are refreshed only on an id change, so a state-only update keeps a
        // playing activation effect visible.
        if (this.talentID != talentId)
        {
            if (objActiveEffect != null)
            {
                objActiveEffect.SetActive(false);
            }
            this.talentID = talentId;
            this.CurrentTalentData = TSingleton<TalentDataManager>.GetInstance().GetDataByTalentID(talentId);
            // Without TalentData the lock marker keeps its previous visibility.
            if (CurrentTalentData != null)
            {
                bool isOpen = CurrentTalentData.IsOpen;
                NGUITools.SetActive(Lock, !isOpen);
            }
        }

        _SetIcon(talentId);
        this.CurrentTalentState = state;
        _SetState(state);
    }

    /// <summary>
    /// The effect is also hidden whenever the slot switches to a different talent.
    /// </summary>
    public void SetActiveEffect(bool bActive)
    {
        if (objActiveEffect != null)
        {
            objActiveEffect.SetActive(bActive);
        }
    }
    #endregion

    #region Display
    //设置天赋状态
    //天赋状态分为：未激活状态
    //               天赋可激活状态
    //               天赋未来可激活状态
    //               天赋未解锁状态
    /// <summary>
    /// 设置天赋图标状态
    /// </summary>
    void _SetIcon(int talentId)
    {
        //天赋图片资源加载,非异步
        if (TalentIcon)
        {
            TalentIcon.mainTexture = TalentPictureManager.Instance.GetTalentIconPicture(talentId);
        }
    }

    /// <summary>
    /// Applies one alpha to the icon and every star widget together.
    /// </summary>
    private void SetItemAlpha(float alpha)
    {
        if (TalentIcon != null)
        {
            TalentIcon.alpha = alpha;
        }

        if (starSprites != null)
        {
            for (int i = 0, count = starSprites.Length; i < count; i++)
            {
                starSprites[i].alpha = alpha;
            }
        }
    }
    /// <summary>
    /// 设置天赋状态
    /// </summary>
    /// <param name="state"></param>
    void _SetState(HeroTalentState state)
    {
        // Highlight shows only for BeSelectedState and CanActived, the frame only for Actived, and
        // stars hide only for NotMaxCondition. Selected, actived and can-actived use full alpha;
        // the rest use XData alphas. A state outside these branches leaves the slot unchanged.
        if (state == HeroTalentState.NormalState)
        {
            NGUITools.SetActive(HightLight, false);
            NGUITools.SetActive(ActivedFrame, false);
            NGUITools.SetActive(TalentStars, true);
            if (TalentIcon)
            {
                TalentIcon.color = UnActivedColor;
                TalentIcon.Gray = true;
            }
            SetItemAlpha(fCannotActivedAlpha);
        }
        else if (state == HeroTalentState.BeSelectedState)
        {
            NGUITools.SetActive(HightLight, true);
            NGUITools.SetActive(ActivedFrame, false);
            NGUITools.SetActive(TalentStars, true);
            if (TalentIcon)
            {
                TalentIcon.color = ActivedColor;
                TalentIcon.Gray = false;
            }
            SetItemAlpha(fActivedAlpha);
        }
        else if (state == HeroTalentState.Actived)
        {
            NGUITools.SetActive(HightLight, false);
            NGUITools.SetActive(ActivedFrame, true);
            NGUITools.SetActive(TalentStars, true);
            if (TalentIcon)
            {
                TalentIcon.color = ActivedColor;
                TalentIcon.Gray = false;
            }
            SetItemAlpha(fActivedAlpha);
        }
        else if (state == HeroTalentState.CanActived)
        {
            NGUITools.SetActive(HightLight, true);
            NGUITools.SetActive(ActivedFrame, false);
            NGUITools.SetActive(TalentStars, true);
            if (TalentIcon)
            {
                TalentIcon.color = UnActivedColor;
                TalentIcon.Gray = false;
            }
            SetItemAlpha(fActivedAlpha);
        }
        else if (state == HeroTalentState.NotMaxCondition)
        {
            NGUITools.SetActive(HightLight, false);
            NGUITools.SetActive(ActivedFrame, false);
            NGUITools.SetActive(TalentStars, false);
            if (TalentIcon)
            {
                TalentIcon.color = UnActivedColor;
                TalentIcon.Gray = true;
            }
            SetItemAlpha(fCannotActivedAlpha);
        }
        else if (state == HeroTalentState.NoCondition)
        {
            NGUITools.SetActive(HightLight, false);
            NGUITools.SetActive(ActivedFrame, false);
            NGUITools.SetActive(TalentStars, true);
            if (TalentIcon)
            {
                TalentIcon.color = UnActivedColor;
                TalentIcon.Gray = false;
            }
            SetItemAlpha(fFutureActivedAlpha);
        }
        else if(state == HeroTalentState.BeLocking)
        {
            NGUITools.SetActive(HightLight, false);
            NGUITools.SetActive(ActivedFrame, false);
            NGUITools.SetActive(TalentStars, true);
            if (TalentIcon)
            {
                TalentIcon.color = UnActivedColor;
                TalentIcon.Gray = false;
            }
            SetItemAlpha(fLockAlpha);
        }
    }
    #endregion
}
