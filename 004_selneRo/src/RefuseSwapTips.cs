/*
 * Shows a title and message tip that hides itself after a five-second countdown, or sooner when
 * clicked or when Hide is called. Show restarts the countdown, and Update counts it down one whole
 * second at a time.
 */
using UnityEngine;

public class RefuseSwapTips : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel tipsLabel;
    private Animation mAnimation;
    private float addTime = 0.0f;
    private const int intervalTime = 1;
    /// <summary>
    /// Whole seconds left before the tip closes itself; 0 stops the countdown in Update.
    /// </summary>
    private int cancelCDTime = 5;
    string animationInStr = "ChatAnimation";
    string animationOutStr = "ChatBackAnimation";

    private void Awake()
    {
        XDataRefuseSwapTips xdata = GetComponent<XDataRefuseSwapTips>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            this.titleLabel = xdata.titleLabel;
            this.tipsLabel = xdata.tipsLabel;
            this.mAnimation = xdata.mAnimation;
        }
    }

    public void Show(string titleString, string tipsString)
    {
        if (mAnimation)
            UIHelper.PlayAnimationForward(this.mAnimation, this.animationInStr);
        gameObject.SetActive(true);

        if (this.titleLabel)
            titleLabel.text = titleString;

        if (this.tipsLabel)
            tipsLabel.text = tipsString;

        // Restarts the countdown each time the tip is shown.
        this.cancelCDTime = 5;
    }

    /// <summary>
    /// Also called by Update when the countdown ends; setting the count to zero stops further
    /// ticks.
    /// </summary>
    private void OnClick()
    {
        this.cancelCDTime = 0;
        gameObject.SetActive(false);
    }

    public void Hide()
    {
        this.cancelCDTime = 0;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (cancelCDTime > 0)
        {
            addTime += Time.deltaTime;
            // One tick per second of accumulated frame time. Starting from 5, the tip closes on
            // the fifth tick, after roughly five seconds.
            if (addTime > intervalTime)
            {
                addTime = 0f;
                cancelCDTime--;
            }

            if (cancelCDTime <= 0)
            {
                OnClick();
            }
        }
    }
}
