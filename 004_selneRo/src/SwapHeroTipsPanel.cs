/*
 * Popup that asks the player to agree to or refuse a hero swap and shows both heroes' head
 * textures. Show decides which buttons appear from whether each callback is given, stores the
 * callbacks and starts a countdown of CDTime seconds. Agree runs the ok callback, while refuse,
 * the Escape back key and the countdown running out all run the cancel callback. Every path then
 * calls Reset and Hide, and Hide plays the out animation before the base panel hides.
 */
using UnityEngine;
using selneRo.Project.UIScript;

public class SwapHeroTipsPanel : NGUIBasePanel
{
    private UITexture applyHeroTexture;
    private UITexture dealHeroTexture;
    private GameObject objAgreeButton;
    private GameObject objRefuseButton;
    private Animation mAnimation;
    public delegate void OnClickHandler();
    /// <summary>
    /// Run on refuse, back key or countdown expiry; kept from a previous Show when a later Show
    /// passes null.
    /// </summary>
    private OnClickHandler mCancelCallBack;
    public OnClickHandler mOkCallBack;
    /// <summary>
    /// Seconds until the popup refuses on its own; 0 disables the countdown.
    /// </summary>
    private int cancelCDTime = 0;
    private float addTime = 0.0f;
    private const int intervalTime = 1;
    string animationInStr = "ChatAnimation";
    string animationOutStr = "ChatBackAnimation";

    private void Awake()
    {
        XDataSwapHeroTipsPanel xdata = this.GetComponent<XDataSwapHeroTipsPanel>();
        if (xdata != null)
        {
            this.enabled = xdata.enabled;
            this.applyHeroTexture = xdata.applyHeroTexture;
            this.dealHeroTexture = xdata.dealHeroTexture;
            this.objAgreeButton = xdata.objAgreeButton;
            this.objRefuseButton = xdata.objRefuseButton;
            this.mAnimation = xdata.mAnimation;
        }
        base.Awake();
        InitConponent();
    }

    private void InitConponent()
    {
        if (objRefuseButton)
        {
            UIEventListener.Get(objRefuseButton).onClick = RefuseButtonClick;
        }
        if (objAgreeButton)
        {
            UIEventListener.Get(objAgreeButton).onClick = AgreeButtonClick;
        }
    }

    public void Show(int applyHeroID,int dealHeroID,int CDTime, OnClickHandler okCallBack, OnClickHandler cancelCallBack)
    {
        base.Show();
        if (mAnimation)
            UIHelper.PlayAnimationForward(this.mAnimation, this.animationInStr);
        // A null callback hides its button; a non-null one stores the callback and shows the
        // button below.
        if (okCallBack == null && objAgreeButton)
        {
            objAgreeButton.SetActive(false);
        }
        if (cancelCallBack == null && objRefuseButton)
        {
            objRefuseButton.SetActive(false);
        }
        if (okCallBack != null)
        {
            mOkCallBack = okCallBack;
            objAgreeButton.SetActive(true);
        }
        if (cancelCallBack != null)
        {
            mCancelCallBack = cancelCallBack;
            objRefuseButton.SetActive(true);
        }
        this.cancelCDTime = CDTime;
        // Textures arrive through callbacks, which check the target UITexture before assigning.
        selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroHeadTexture2(applyHeroID, (tex) =>
            {
                if (this.applyHeroTexture != null)
                    this.applyHeroTexture.mainTexture = tex;
            });
        selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroHeadTexture2(dealHeroID, (tex) =>
        {
            if (this.dealHeroTexture != null)
                this.dealHeroTexture.mainTexture = tex;
        });
    }

    public override bool Hide()
    {
        if (mAnimation)
            UIHelper.PlayAnimationForward(this.mAnimation, this.animationOutStr);

        return base.Hide();
    }

    void Update()
    {
        // The back key counts as refusing, but only when the platform manager reports key-back
        // support for this instance.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            this.RefuseButtonClick(null);
        }
        if (cancelCDTime > 0)
        {
            addTime += Time.deltaTime;
            // Decrements once per second of accumulated time. With CDTime 3, the cancel callback
            // fires after about three seconds.
            if (addTime > intervalTime)
            {
                addTime = 0f;
                cancelCDTime--;
            }
            if (cancelCDTime <= 0)
            {
                if (mCancelCallBack != null)
                {
                    this.mCancelCallBack();
                }
                Reset();
                Hide();
            }
        }
    }

    private void AgreeButtonClick(GameObject go)
    {
        if (this.mOkCallBack != null)
        {
            this.mOkCallBack();
        }
        Reset();
        Hide();
    }

    private void RefuseButtonClick(GameObject go)
    {
        if (this.mCancelCallBack != null)
        {
            this.mCancelCallBack();
        }
        Reset();
        Hide();
    }

    private void Reset()
    {
        
    }
}
