/*
 * A purchase prompt panel that shows a message, a price and a button caption, runs a
 * caller-supplied action when the buy button is clicked, and closes on buy, on the return button,
 * or on Escape. Escape only counts while ThirdPtfMgr reports back-key support for this instance.
 * Show registers the panel with ThirdPtfMgr for back-key checks and Hide unregisters it, so each
 * Show should be paired with a Hide. Hiding plays the hide animation first and runs the base hide
 * only when it ends. Child widgets are looked up once, by fixed paths, during Initialize.
 */
using UnityEngine;
using System.Collections;

public class BuyPromptPanel : NGUIBasePanel
{
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The callback replaces any earlier one, and any label that was not found in InitComponent is
    /// skipped.
    /// </summary>
    public void Show(string msg, int price, string button, UnityEngine.Events.UnityAction callback)
    {
        Show();
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), name);

        mOnClickCallback = callback;
        if (mContentLabel)
        {
            mContentLabel.text = msg;
        }
        if (mPriceLabel)
        {
            mPriceLabel.text = price.ToString();
        }
        if (mButtonLabel)
        {
            mButtonLabel.text = button;
        }
    }

    void Update()
    {
        // Polled every frame, so Escape behaves like the return button only while this instance is
        // registered for back-key support.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
    }

    /// <summary>
    /// Always returns true, although the real base hide comes later from the coroutine, which only
    /// starts while the object is active.
    /// </summary>
    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), name);

        if (this.gameObject.activeSelf)
        {
            StartCoroutine("PlayHideAnimation");
        }
        return true;
    }

    /// <summary>
    /// If the animation is already playing, the panel hides at once with no hide animation;
    /// otherwise it plays mHideAnim, waits for that clip's length, and then calls the base hide.
    /// </summary>
    IEnumerator PlayHideAnimation()
    {
        if (mAnimation != null)
        {
            if (mAnimation.isPlaying)
            {
                base.Hide();
            }
            else
            {
                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, mHideAnim);
                float length = mAnimation.animation[mHideAnim].length;
                yield return new WaitForSeconds(length);
                base.Hide();
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        InitComponent();
    }

    /// <summary>
    /// Each lookup is optional, so a missing child leaves its field null or its click unbound, and
    /// Show and the click handlers check for that.
    /// </summary>
    void InitComponent()
    {
        Transform trans = this.transform;

        Transform anim = trans.Find("Animation");
        if (anim)
        {
            mAnimation = anim.animation;
        }

        Transform tran = trans.Find("Animation/Content/Label3");
        if (tran)
        {
            mContentLabel = tran.GetComponent<UILabel>();
        }

        tran = trans.Find("Animation/Content/Button");
        if (tran)
        {
            UIEventListener.Get(tran.gameObject).onClick = OnClickBuy;
        }

        tran = trans.Find("Animation/Content/TopRight/Button_Return");
        if (tran)
        {
            UIEventListener.Get(tran.gameObject).onClick = OnClickReturn;
        }
        
        tran = trans.Find("Animation/Content/Button/Num");
        if (tran)
        {
            mPriceLabel = tran.GetComponent<UILabel>();
        }

        tran = trans.Find("Animation/Content/Button/Label");
        if (tran)
        {
            mButtonLabel = tran.GetComponent<UILabel>();
        }
    }

    void OnClickReturn(GameObject go)
    {
        Hide();
    }

    void OnClickBuy(GameObject go)
    {
        // The callback runs before Hide, so the panel is still shown while the purchase action
        // executes.
        if (mOnClickCallback != null)
        {
            mOnClickCallback();
        }

        Hide();
    }

    UILabel mContentLabel;
    UILabel mPriceLabel;
    UILabel mButtonLabel;

    UnityEngine.Events.UnityAction mOnClickCallback;

    Animation mAnimation;
    string mShowAnim = "PromptAnimation";
    string mHideAnim = "PromptBackAnimation";
}
