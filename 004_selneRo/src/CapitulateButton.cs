/*
 * Drives the surrender button and its 120-second cooldown display. The button turns opaque once
 * CapitulateSystem reports it active, which is checked on enable and on the EUI_ACTIVE_CAPITULATE
 * event. A click sends the surrender proposal and records a local cooldown start. A nonzero server
 * CDTime starts a cooldown set back by the time already elapsed. ShowCDTime derives the remaining
 * seconds from mEnterCDTime and starts TimeCountDown, which ticks the fill and the label down to
 * zero and then restores the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;

public class CapitulateButton : MonoBehaviour
{
    public const float CDTIME = 120.0f;
    float mUnusedAlpha;
    GameObject mCapitulateBtnCDTime;
    UISprite mCDSprite;
    UILabel mCDLabel;
    /// <summary>
    /// Holds the Time.time-based moment the cooldown counts from; the remaining time is CDTIME
    /// minus the time elapsed since then.
    /// </summary>
    float mEnterCDTime = 0.0f;
    /// <summary>
    /// Holds the remaining cooldown seconds; 0 means no cooldown is running, which OnEnable and the
    /// event handler check before reading the server value.
    /// </summary>
    float mCDTime = 0.0f;
    UIWidget mWidget;
    DetailInfoTipPanel mDetailTipPanel;
    UILabel mTitleLb;

    public bool isActived { get; private set; }
    public bool isCD { get; private set; }

    void Awake()
    {
        XDataCapitulateButton xDataCapitulateButton = this.GetComponent<XDataCapitulateButton>();
        if (xDataCapitulateButton != null)
        {
            this.enabled = xDataCapitulateButton.enabled;
            mUnusedAlpha = xDataCapitulateButton.unusedAlpha;
            mCapitulateBtnCDTime = xDataCapitulateButton.CapitulateButtonCDTime;
        }

        Init();
    }

    void OnEnable()
    {
        CheckButtonState();
        isCD = TSingleton<CapitulateSystem>.GetInstance().isCD;
        if (isCD)
            ShowCDTime();
        else if (mCDTime == 0)
        {
            byte cd = TSingleton<CapitulateSystem>.GetInstance().CDTime;
            if (cd > 0)
            {
                // Places the start CDTIME - cd seconds before the server notice time. Example: cd
                // 100 puts it 20 seconds earlier, so ShowCDTime shows 100 if Time.time equals that
                // notice time.
                mEnterCDTime = TSingleton<CapitulateSystem>.GetInstance().GetServerNoticeTime - (CDTIME - cd);
                isCD = true;
                ShowCDTime();
            }
        }
        else if (mCDTime > 0)
        {
            ShowCDTime();
        } 
    }

    void OnDisable()
    {
        if (isCD && mEnterCDTime == 0)
            mEnterCDTime = mCDTime - CDTIME + Time.time;
    }

    void OnDestroy()
    {
        TSingleton<CapitulateSystem>.GetInstance().Dispose();
        RemoveListener();
    }

    void Init()
    {
        isActived = false;
        isCD = false;
        InitComponent();
        InitListener();
    }

    void InitComponent()
    {
        Transform objT = this.transform;
        Transform buttionT = objT.Find("Icon_GiveUp");
        mWidget = objT.GetComponent<UIWidget>();
        // The button starts at the configured unused alpha until CheckButtonState finds it active.
        mWidget.alpha = mUnusedAlpha;
        
        if (mCapitulateBtnCDTime != null)
        {
            Transform labelT = mCapitulateBtnCDTime.transform;
            mCDLabel = labelT.Find("Label").GetComponent<UILabel>();
            mCDSprite = labelT.Find("Frame").GetComponent<UISprite>();
        }

        mTitleLb = UITools.GetUIComponent<UILabel>(objT, "Label");
        if (mTitleLb)
            mTitleLb.text = UITools.HasRobotPartner() ? UIStringHelper.GetUIStringInfo(776) : UIStringHelper.GetUIStringInfo(1061);
    }

    void InitListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.EUI_ACTIVE_CAPITULATE, OnNotifyActiveCapitulate);
    }

    void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.EUI_ACTIVE_CAPITULATE, OnNotifyActiveCapitulate);
    }

    void CheckButtonState()
    {
        isActived = TSingleton<CapitulateSystem>.GetInstance().isActived;
        if (isActived && mWidget != null)
        {
            mWidget.cachedGameObject.SetActive(true);
            mWidget.alpha = 1.0f;
        }
    }

    void OnNotifyActiveCapitulate(object param)
    {
        CheckButtonState();
        if (mCDTime == 0)
        {
            byte cd = TSingleton<CapitulateSystem>.GetInstance().CDTime;
            if (cd > 0)
            {
                mEnterCDTime = TSingleton<CapitulateSystem>.GetInstance().GetServerNoticeTime - (CDTIME - cd);
                isCD = true;
                ShowCDTime();
            }
        }
    }

    void OnClick()
    {
        if (isActived && !isCD)
        {
            TSingleton<CapitulateSystem>.GetInstance().ReqProposeCapitulate();
            // Records the local cooldown start in Time.time.
            mEnterCDTime = Time.time;
            if (mDetailTipPanel == null)
            {
                mDetailTipPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>();
            }
            if (mDetailTipPanel != null)
            {
                mDetailTipPanel.Hide();
            }
        }
    }

    void ShowCDTime()
    {
        if (isCD)
        {
            // Example: an mEnterCDTime 30 seconds ago gives 120 - 30 = 90 seconds left, a fill of
            // 0.75 and the label "90".
            mCDTime = CDTIME - (Time.time - mEnterCDTime);
        }

        if (mCDTime > 0)
        {
            if (mCapitulateBtnCDTime != null)
                mCapitulateBtnCDTime.SetActive(true);
            // The button is made nearly transparent rather than deactivated, so its object stays
            // active beneath the countdown overlay.
            if (mWidget != null)
                mWidget.alpha = 0.01f;
            if (mCDSprite != null)
                mCDSprite.fillAmount = mCDTime / CDTIME;
            if (mCDLabel != null)
                mCDLabel.text = ((int)mCDTime).ToString();
            if (this.gameObject.activeSelf)
            {
                // Stopping the coroutine first means only one countdown runs when ShowCDTime is
                // called again.
                StopCoroutine("TimeCountDown");
                StartCoroutine("TimeCountDown");
            }
            isCD = true;
        }
        else
        {
            if (mCapitulateBtnCDTime != null)
                mCapitulateBtnCDTime.SetActive(false);
            if (mWidget != null)
                mWidget.alpha = 1.0f;
            isCD = false;
            mCDTime = 0;
        }
    }

    IEnumerator TimeCountDown()
    {
        float fillTime = 0;
        while (mCDTime > 0)
        {
            yield return new WaitForSeconds(0.1f);
            fillTime += 0.1f;
            if (mCDSprite != null)
                mCDSprite.fillAmount -= 0.1f / 120.0f;
            if (fillTime >= 1.0f)
            {
                mCDTime--;
                if (mCDLabel != null)
                    mCDLabel.text = ((int)mCDTime).ToString();
                fillTime = 0;
            }
        }

        // Performs the same restore as the else branch of ShowCDTime.
        if (mCDTime <= 0)
        {
            if (mCapitulateBtnCDTime != null)
                mCapitulateBtnCDTime.SetActive(false);
            if (mWidget != null)
                mWidget.alpha = 1.0f;
            isCD = false;
            mCDTime = 0;
        }
    }

    public string ToTimeString(int time)
    {
        // Example: 3725 seconds gives hour 1, minute 2 and second 5, formatted as "62:05" with the
        // hours folded into minutes; 125 seconds gives "02:05".
        int hour = time / 3600;
        int minute = (time - hour * 3600) / 60;
        int second = time - hour * 3600 - minute * 60;

        string data = string.Empty;

        if (hour > 0)
            data = string.Format("{0}:{1}", hour * 60 + minute, second.ToString("D2"));
        else
            data = string.Format("{0}:{1}", minute.ToString("D2"), second.ToString("D2"));
        return data;
    }
}
